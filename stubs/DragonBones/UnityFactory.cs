// Stand-in for the DragonBones Unity runtime: the parser and the factory that loads skeleton and atlas JSON and builds armatures.
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace DragonBones
{
    // Reads DragonBones JSON: armatures with their aabb, slots, skins and animations; atlases with their sub-textures.
    public class DataParser
    {
        public virtual DragonBonesData ParseDragonBonesData(string json, string name)
        {
            JsonData root = JsonMapper.ToObject(json);
            var data = new DragonBonesData { name = string.IsNullOrEmpty(name) ? Text(root, "name") : name, frameRate = Number(root, "frameRate", 24) };
            foreach (JsonData a in Items(root, "armature"))
            {
                var armature = new ArmatureData { name = Text(a, "name"), parent = data };
                float frameRate = Number(a, "frameRate", data.frameRate);
                if (a.ContainsKey("aabb"))
                {
                    JsonData box = a["aabb"];
                    armature.aabb.x = Number(box, "x", 0);
                    armature.aabb.y = Number(box, "y", 0);
                    armature.aabb.width = Number(box, "width", 0);
                    armature.aabb.height = Number(box, "height", 0);
                }
                foreach (JsonData slot in Items(a, "slot"))
                    armature.slotNames.Add(Text(slot, "name"));
                foreach (JsonData s in Items(a, "skin"))
                {
                    var skin = new SkinData { name = Text(s, "name") };
                    if (skin.name == "")
                        skin.name = "default";
                    foreach (JsonData slot in Items(s, "slot"))
                    {
                        var displays = new List<DisplayData>();
                        foreach (JsonData d in Items(slot, "display"))
                            displays.Add(new DisplayData { name = Text(d, "name") });
                        skin.displays[Text(slot, "name")] = displays;
                    }
                    armature.skins[skin.name] = skin;
                    if (armature.defaultSkin == null || skin.name == "default")
                        armature.defaultSkin = skin;
                }
                foreach (JsonData an in Items(a, "animation"))
                {
                    var animation = new AnimationData
                    {
                        name = Text(an, "name"),
                        duration = Number(an, "duration", 1) / frameRate,
                        playTimes = (int)Number(an, "playTimes", 1),
                        fadeInTime = Number(an, "fadeInTime", 0),
                    };
                    armature.animationNames.Add(animation.name);
                    armature.animations[animation.name] = animation;
                }
                data.armatureNames.Add(armature.name);
                data.armatures[armature.name] = armature;
            }
            return data;
        }

        public virtual UnityTextureAtlasData ParseTextureAtlasData(string json, string name)
        {
            JsonData root = JsonMapper.ToObject(json);
            var atlas = new UnityTextureAtlasData { name = string.IsNullOrEmpty(name) ? Text(root, "name") : name };
            foreach (JsonData t in Items(root, "SubTexture"))
                atlas.textureNames.Add(Text(t, "name"));
            return atlas;
        }

        static IEnumerable<JsonData> Items(JsonData o, string key)
        {
            if (o.ContainsKey(key) && o[key] != null && o[key].IsArray)
            {
                for (int i = 0; i < o[key].Count; i++)
                    yield return o[key][i];
            }
        }

        static string Text(JsonData o, string key)
        {
            return o.ContainsKey(key) && o[key] != null ? o[key].ToString() : "";
        }

        static float Number(JsonData o, string key, float fallback)
        {
            JsonData v = o.ContainsKey(key) ? o[key] : null;
            if (v == null) return fallback;
            if (v.IsInt) return (int)v;
            if (v.IsLong) return (long)v;
            if (v.IsDouble) return (float)(double)v;
            return fallback;
        }
    }

    // What soundEventManager hands out: nothing sounds in this stand-in.
    public class DragonBoneEventDispatcher
    {
    }

    public class UnityFactory
    {
        static UnityFactory s_Factory;

        public static UnityFactory factory { get { return s_Factory ?? (s_Factory = new UnityFactory()); } }

        readonly DataParser m_Parser;
        readonly Dictionary<string, DragonBonesData> m_DragonBonesData = new Dictionary<string, DragonBonesData>();
        readonly Dictionary<string, UnityTextureAtlasData> m_TextureAtlasData = new Dictionary<string, UnityTextureAtlasData>();
        readonly List<UnityDragonBonesData> m_CacheUnityDragonBonesData = new List<UnityDragonBonesData>();
        readonly DragonBoneEventDispatcher m_SoundEventManager = new DragonBoneEventDispatcher();

        public UnityFactory() : this(null) { }

        public UnityFactory(DataParser dataParser) { m_Parser = dataParser ?? new DataParser(); }

        public DragonBoneEventDispatcher soundEventManager { get { return m_SoundEventManager; } }

        // Data already loaded under the name is kept and returned (scale only sizes the drawing: the art is blank).
        public DragonBonesData LoadDragonBonesData(TextAsset dragonBoensFile, string name = null, float scale = 0.01f)
        {
            DragonBonesData data;
            if (!string.IsNullOrEmpty(name) && m_DragonBonesData.TryGetValue(name, out data))
                return data;
            if (dragonBoensFile == null)
                return null;
            data = m_Parser.ParseDragonBonesData(dragonBoensFile.text, name);
            DragonBonesData loaded;
            if (m_DragonBonesData.TryGetValue(data.name, out loaded))
                return loaded;
            m_DragonBonesData[data.name] = data;
            return data;
        }

        // name, the skeleton JSON's Resources path and, if given, its atlas JSON's path (loaded under the same name).
        public DragonBonesData LoadDragonBonesData(string name, string dragonBonesJSONPath, string textureAtlasJSONPath = null, float scale = 0.01f)
        {
            DragonBonesData data;
            if (!string.IsNullOrEmpty(name) && m_DragonBonesData.TryGetValue(name, out data))
                return data;
            data = LoadDragonBonesData(Resources.Load<TextAsset>(dragonBonesJSONPath), name, scale);
            if (data != null && !string.IsNullOrEmpty(textureAtlasJSONPath))
                LoadTextureAtlasData(data.name, textureAtlasJSONPath);
            return data;
        }

        // autoCreate makes the materials the atlas asset lacks.
        public UnityTextureAtlasData LoadTextureAtlasData(UnityDragonBonesData.TextureAtlas data, string name = null, float scale = 1f, bool autoCreate = false)
        {
            if (data == null || data.textureAtlasJSON == null)
                return null;
            UnityTextureAtlasData atlas = m_Parser.ParseTextureAtlasData(data.textureAtlasJSON.text, name);
            atlas.texture = data.material;
            atlas.uiTexture = data.uiMaterial;
            if (autoCreate && atlas.texture == null)
                atlas.texture = new Material(Shader.Find("Sprites/Default")) { mainTexture = data.texture };
            if (autoCreate && atlas.uiTexture == null)
                atlas.uiTexture = new Material(Shader.Find("UI/Default")) { mainTexture = data.texture };
            m_TextureAtlasData[atlas.name] = atlas;
            return atlas;
        }

        // name, the atlas JSON's Resources path and, if given, its image's path; the materials are made here.
        public UnityTextureAtlasData LoadTextureAtlasData(string name, string textureAtlasJSONPath, string texturePath = null, float scale = 1f, bool autoCreate = false)
        {
            var data = new UnityDragonBonesData.TextureAtlas
            {
                textureAtlasJSON = Resources.Load<TextAsset>(textureAtlasJSONPath),
                texture = string.IsNullOrEmpty(texturePath) ? null : Resources.Load<Texture2D>(texturePath),
            };
            return LoadTextureAtlasData(data, name, scale, true);
        }

        public DragonBonesData LoadData(UnityDragonBonesData dragonBonesData, bool isGlobal = false, float slotZOrder = 0f, float armatureZOrder = 0f)
        {
            if (dragonBonesData == null)
                return null;
            DragonBonesData data = LoadDragonBonesData(dragonBonesData.dragonBonesJSON, dragonBonesData.dataName);
            if (dragonBonesData.textureAtlas != null)
            {
                foreach (var atlas in dragonBonesData.textureAtlas)
                    LoadTextureAtlasData(atlas, dragonBonesData.dataName, 1f, true);
            }
            return data;
        }

        public UnityDragonBonesData GetCacheUnityDragonBonesData(string cachedTextAssetName)
        {
            return m_CacheUnityDragonBonesData.Find(d => d.dataName == cachedTextAssetName);
        }

        public void AddCacheUnityDragonBonesData(UnityDragonBonesData unityData)
        {
            if (unityData != null && !m_CacheUnityDragonBonesData.Contains(unityData))
                m_CacheUnityDragonBonesData.Add(unityData);
        }

        public void Clear(bool disposeData = true)
        {
            // disposeData is ignored here: the data are only dropped from the two maps, while the
            // DragonBones runtime returns them to its pools when disposeData is true.
            m_DragonBonesData.Clear();
            m_TextureAtlasData.Clear();
        }

        // Looks in the named data, or in every loaded data when no name is given.
        public ArmatureData GetArmatureData(string name, string dragonBonesName = "")
        {
            ArmatureData armature;
            foreach (var data in m_DragonBonesData.Values)
            {
                if ((string.IsNullOrEmpty(dragonBonesName) || data.name == dragonBonesName) && data.armatures.TryGetValue(name ?? "", out armature))
                    return armature;
            }
            return null;
        }

        // skinName picks one of the armature's skins (its default skin when empty); the art is blank, so the
        // atlas name and inheritAnimation change nothing here.
        public UnityArmatureComponent BuildArmatureComponent(string armatureName, string dragonBonesName = "", string skinName = "", string textureAtlasName = "", GameObject display = null, bool inheritAnimation = false)
        {
            ArmatureData data = GetArmatureData(armatureName, dragonBonesName);
            if (data == null)
            {
                Debug.LogWarning("No armature data: " + armatureName + ", " + dragonBonesName);
                return null;
            }
            GameObject go = display != null ? display : new GameObject(armatureName);
            UnityArmatureComponent component = go.GetComponent<UnityArmatureComponent>();
            if (component == null)
                component = go.AddComponent<UnityArmatureComponent>();
            component.armature = new Armature(data);
            SkinData skin;
            if (string.IsNullOrEmpty(skinName) || !data.skins.TryGetValue(skinName, out skin))
                skin = data.defaultSkin;
            if (skin != null)
                ReplaceSkin(component.armature, skin, true);
            return component;
        }

        // Each slot (but the excluded) takes the skin's displays for it; with isOverride, slots the skin lacks are emptied.
        public bool ReplaceSkin(Armature armature, SkinData skin, bool isOverride = false, List<string> exclude = null)
        {
            if (armature == null || skin == null)
                return false;
            foreach (var slot in armature.slots)
            {
                if (exclude != null && exclude.Contains(slot.name))
                    continue;
                List<DisplayData> displays;
                if (skin.displays.TryGetValue(slot.name, out displays))
                    slot.displayList = new List<DisplayData>(displays);
                else if (isOverride)
                    slot.displayList = new List<DisplayData>();
                else
                    continue;
                slot.displayIndex = slot.displayList.Count > 0 ? 0 : -1;
            }
            return true;
        }

        public void ReplaceDisplay(Slot slot, DisplayData data, int index = -1)
        {
            if (index < 0)
                index = slot.displayIndex < 0 ? 0 : slot.displayIndex;
            while (slot.displayList.Count <= index)
                slot.displayList.Add(null);
            slot.displayList[index] = data;
            if (slot.displayIndex < 0)
                slot.displayIndex = index;
        }

        // Puts the display of that name from the armature's default skin into the slot; texture and material are blank art.
        public void ReplaceSlotDisplay(string dragonBonesName, string armatureName, string slotName, string displayName, Slot slot, Texture2D mainTexture, Material material = null, bool isFlipWidth = false, int index = -1)
        {
            ArmatureData armature = GetArmatureData(armatureName, dragonBonesName);
            List<DisplayData> displays;
            if (slot == null || armature == null || armature.defaultSkin == null || !armature.defaultSkin.displays.TryGetValue(slotName ?? "", out displays))
                return;
            DisplayData display = displays.Find(d => d.name == displayName);
            if (display != null)
                ReplaceDisplay(slot, display, index);
        }

        // A GameObject for a sub-texture of the named atlas (or of any loaded atlas); null when no atlas has it.
        public GameObject GetTextureDisplay(string textureName, string textureAtlasName = null)
        {
            foreach (var atlas in m_TextureAtlasData.Values)
            {
                if ((string.IsNullOrEmpty(textureAtlasName) || atlas.name == textureAtlasName) && atlas.textureNames.Contains(textureName))
                    return new GameObject(textureName);
            }
            return null;
        }

        // Redraws the armature with the atlases' current textures: the art is blank, so there is nothing to redraw.
        public void RefreshAllTextureAtlas(UnityArmatureComponent unityArmature)
        {
        }
    }
}
