/*
 * Loads DragonBones skeleton and texture-atlas data, builds two armatures under this transform,
 * plays "idle" on the second and sizes a transparent UI image to that armature data's bounding
 * box. Update then reads key presses: W and S cycle through names and fade registered armatures
 * into the chosen animation, Q and E step a shared time scale, F toggles horizontal flip, and Z
 * replaces skins with another armature data's "default" skin. Only armatures in unityArmatures
 * respond to keys, and BuildArmatureComponent adds only the second one.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
using UnityEngine.UI;
using DG.Tweening;


public class Performance : MonoBehaviour
{
    /// <summary>
    /// Both pairs are assigned in BuildArmatureComponent, replacing any values set in the
    /// Inspector.
    /// </summary>
    public DragonBonesData siknBoneData;
    public UnityTextureAtlasData siknTextureData;
    public DragonBonesData siknBoneData2;
    public UnityTextureAtlasData siknTextureData2;


    /// <summary>
    /// Index into names of the animation last faded in; W and S wrap it within 0 to names.Length -
    /// 1.
    /// </summary>
    private int curIndex =0;
    private bool flip;
    private string[] names = new string[]{ "idle", "hit" };
    /// <summary>
    /// 当前TimeScale
    /// </summary>
    private float curTimeScale = 1;
    /// <summary>
    /// Only the length of this array is read, to wrap _skinIndex through 0, 1, 2.
    /// </summary>
    private static readonly string[] SKINS = new string[] { "skin_a", "skin_b", "skin_c" };


    /// <summary>
    /// Armatures that react to the keys in Update; the first built armature is never added, so it
    /// ignores them.
    /// </summary>
    private List<UnityArmatureComponent> unityArmatures = new List<UnityArmatureComponent>();

    void Start()
    {
        // Starts from a 10 degree tilt about z; the tween then eases to 30 degrees about x over
        // 0.2 seconds, bringing z back to 0, with an elastic overshoot.
        transform.localRotation = Quaternion.Euler(0, 0, 10);
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DORotate(new Vector3(30, 0, 0), 0.2f).SetEase(DG.Tweening.Ease.OutElastic));
        Image image = GetComponent<Image>();
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();

        BuildArmatureComponent();

    }

    private void text()
    {

    }
    private void BuildArmatureComponent()
    {
        // Both pairs use identical names and paths, so both armatureNames[0] lookups below name
        // the same armature.
        siknBoneData = UnityFactory.factory.LoadDragonBonesData("l1_a_ske", "Animation/l1_a/l1_a_ske");
        siknTextureData = UnityFactory.factory.LoadTextureAtlasData("l1_a_tex", "Animation/l1_a/l1_a_tex");

        siknBoneData2 = UnityFactory.factory.LoadDragonBonesData("l1_a_ske", "Animation/l1_a/l1_a_ske");
        siknTextureData2 = UnityFactory.factory.LoadTextureAtlasData("l1_a_tex", "Animation/l1_a/l1_a_tex");



        var armature= UnityFactory.factory.BuildArmatureComponent(siknBoneData2.armatureNames[0]);
        var armature2 = UnityFactory.factory.BuildArmatureComponent(siknBoneData.armatureNames[0]);

        List<string> animationNames = armature2.animation.animationNames;
        // Contains matches substrings, so any name merely including "idle" is printed too.
        for (int i = 0; i < animationNames.Count; i++)
        {
            if (animationNames[i].Contains("idle"))
            {
                print(animationNames[i]);
            }
        }


        armature2.transform.SetParent(transform);
        armature.transform.SetParent(transform);

        

        // A play count of 0 loops the animation endlessly.
        armature2.animation.Play("idle", 0);

      

        // The armature data's bounding box sizes the helper image below.
        var width = UnityFactory.factory.GetArmatureData(siknBoneData.armatureNames[0]).aabb.width;
        var height= UnityFactory.factory.GetArmatureData(siknBoneData.armatureNames[0]).aabb.height;

        print("boneData.armatureNames[0]==" + siknBoneData.armatureNames[0] + "===" + width + "++++++++++"+ height);
        armature2.transform.localPosition =Vector3.zero;


        GameObject go = new GameObject("测试");
        Image img= go.AddComponent<Image>();
        img.transform.SetParent(transform);
        img.rectTransform.sizeDelta = new Vector2(width, height);
        // With the default centred pivot, raising by height / 2 puts the image's bottom edge at the
        // parent origin, so a height of 300 gives y = 150.
        img.transform.localPosition = new Vector3(0, height / 2, 0);
        // A default Color is (0,0,0,0), so the image is fully transparent while keeping its size.
        img.color = new Color();

       
        // Tweens the atlas material's colour to mid grey over one second, repeating endlessly and
        // reversing direction on each loop.
        siknTextureData.uiTexture.DOColor(new Color(0.5f, 0.5f, 0.5f, 1), 1).SetLoops(-1, LoopType.Yoyo);



        unityArmatures.Add(armature2);
        
    }
    
    private void Tex()
    {
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.W))
        {
            // With two names, W moves 0 to 1, then wraps 1 back to 0.
            if (curIndex < names.Length - 1)
                curIndex++;
            else
                curIndex = 0;
            for (int i = 0; i < unityArmatures.Count; i++)
            {
                unityArmatures[i].animation.FadeIn(names[curIndex]);
            }
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            print("翻转");
            
            for (int i = 0; i < unityArmatures.Count; i++)
            {
                // flip keeps the last flipX value so the next F press inverts it.
                flip = !flip;
                unityArmatures[i].armature.flipX = flip;
                
            }

        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            // S wraps the other way: from 0 it jumps to names.Length - 1, which is 1.
            if (curIndex > 0)
                curIndex--;
            else
                curIndex = names.Length - 1;
            for (int i = 0; i < unityArmatures.Count; i++)
            {
                unityArmatures[i].animation.FadeIn(names[curIndex]);
            }
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            print(curTimeScale);
            // Steps by 0.1; a value already at or above 2 is set to 2, so from 1 about ten presses
            // reach the cap.
            if (curTimeScale < 2)
                curTimeScale += 0.1f;
            else
                curTimeScale = 2;
            for (int i = 0; i < unityArmatures.Count; i++)
            {
                unityArmatures[i].animation.timeScale = curTimeScale;
            }
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            print(curTimeScale);
            // Mirror of Q with a floor of 0.5 instead of a cap.
            if (curTimeScale > 0.5f)
                curTimeScale -= 0.1f;
            else
                curTimeScale = 0.5f;
            for (int i = 0; i < unityArmatures.Count; i++)
            {
                unityArmatures[i].animation.timeScale = curTimeScale;
            }
        }

        if (Input.GetKeyDown(KeyCode.Z))
        {
            _skinIndex++;
            _skinIndex %= SKINS.Length;
            Dictionary<string, SkinData> skins = new Dictionary<string, SkinData>();
            // The skin comes from the armature at _skinIndex in the loaded data, not from the
            // armature being reskinned.
            skins = UnityFactory.factory.GetArmatureData(siknBoneData.armatureNames[_skinIndex]).skins;
            SkinData defaultSkin = skins["default"];
             
            List<string> exclude = new List<string>();
            for (int i = 0; i < unityArmatures.Count; i++)
            {
                UnityFactory.factory.ReplaceSkin(unityArmatures[i].armature, defaultSkin, false, exclude);
            }

        }
      
    }



  

    /// <summary>
    /// Advanced before use, so the first Z press reads index 1 and the third wraps to 0.
    /// </summary>
    int _skinIndex = 0;
}
