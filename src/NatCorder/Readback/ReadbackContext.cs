using System;
using UnityEngine;

namespace NatCorder.Readback {

    /// <summary>
    /// Texture readback context
    /// </summary>
    public abstract class ReadbackContext : IDisposable {
        
        /// <summary>
        /// Get a recyclable texture
        /// </summary>
        /// <param name="width">texture width</param>
        /// <param name="height">texture height</param>
        /// <returns>recyclable frame texture of required width and height</returns>
        public abstract RenderTexture Allocate (int width, int height);

        /// <summary>
        /// Frame to pixel buffer
        /// </summary>
        /// <param name="frame">Frame texture to readback</param>
        /// <param name="handler">Delegate to be run after the readback is done</param>
        public abstract void Readback (RenderTexture frame, Action<IntPtr> handler);

        /// <summary>
        /// Comes from IDisposable, so a context fits a using block; this abstract class leaves
        /// freeing what Allocate and Readback hold to each implementation.
        /// </summary>
        public abstract void Dispose ();
    }
}
