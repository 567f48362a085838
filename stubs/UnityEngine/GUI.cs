// Stand-in for Unity's engine: immediate-mode GUI, recording what each frame's OnGUI drew.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public struct DrawnBox
        {
            public Rect position;
            public string text;
            public Color color;
        }

        public static Color color { get; set; } = Color.white;

        // Stand-in only: the boxes drawn in the last frame's OnGUI.
        public static readonly List<DrawnBox> drawnBoxes = new List<DrawnBox>();

        public static void Box(Rect position, string text)
        {
            drawnBoxes.Add(new DrawnBox { position = position, text = text, color = color });
        }

        internal static void BeginFrame()
        {
            drawnBoxes.Clear();
            color = Color.white;
        }
    }
}
