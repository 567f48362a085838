// Stand-in for the DragonBones Unity runtime: the data read from skeleton and texture atlas JSON.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public class Rectangle
    {
        public float x, y, width, height;
    }

    /// <summary>
    /// Only the display's name is kept here; DragonBones' DisplayData also carries its type, path
    /// and transform.
    /// </summary>
    public class DisplayData
    {
        public string name;
    }

    /// <summary>
    /// Only name, duration, play count and fade-in time are kept here; DragonBones' AnimationData
    /// also holds frame counts and timeline data.
    /// </summary>
    public class AnimationData
    {
        public string name;
        public float duration;
        public int playTimes;
        public float fadeInTime;
    }

    public class SkinData
    {
        public string name;
        // slot name -> the displays this skin gives it
        public readonly Dictionary<string, List<DisplayData>> displays = new Dictionary<string, List<DisplayData>>();
    }

    public class ArmatureData
    {
        public string name;
        public DragonBonesData parent;
        public readonly Rectangle aabb = new Rectangle();
        public readonly List<string> slotNames = new List<string>();
        public readonly Dictionary<string, SkinData> skins = new Dictionary<string, SkinData>();
        public SkinData defaultSkin;
        public readonly List<string> animationNames = new List<string>();
        public readonly Dictionary<string, AnimationData> animations = new Dictionary<string, AnimationData>();
    }

    public class DragonBonesData
    {
        public string name;
        public float frameRate;
        public readonly List<string> armatureNames = new List<string>();
        public readonly Dictionary<string, ArmatureData> armatures = new Dictionary<string, ArmatureData>();
    }

    public class UnityTextureAtlasData
    {
        public string name;
        public readonly List<string> textureNames = new List<string>();
        public Material texture;
        public Material uiTexture;
    }

    // The asset that bundles a skeleton JSON with its atlases (a ScriptableObject in the editor).
    public class UnityDragonBonesData : Object
    {
        [System.Serializable]
        public class TextureAtlas
        {
            public TextAsset textureAtlasJSON;
            public Texture2D texture;
            public Material material;
            public Material uiMaterial;
        }

        public string dataName;
        public TextAsset dragonBonesJSON;
        public TextureAtlas[] textureAtlas;
    }
}
