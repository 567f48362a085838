/*
 * Checks the DragonBones animation code against the repository's real Assets folder.
 * Application.dataPath is pointed at that folder so UnityFactory loads the l1_a skeleton and atlas
 * from it, and Dispose restores the path. StartPerformance adds a Performance component and steps
 * one frame so it builds its armature as its first child. Press then holds a key for one frame and
 * releases it on the next, which the keyboard handling sees as a single press. The remaining tests
 * call LuaDefinition's tween and loop helpers directly and step time past their durations.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using AlroZa;
using DG.Tweening;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using XLua;
using Xunit;

// Performance keys, PlayOnShow, UnityFactory through its wrap; LuaDefinition's tween helpers.
public class AnimationTests : IDisposable
{
    private readonly string dataPath = Application.dataPath;

    public AnimationTests()
    {
        Host.Reset();
        Application.dataPath = AssetsFolder();
    }

    // The repository's Assets folder, found from this file's place (tests/Game.Tests/).
    private static string AssetsFolder([CallerFilePath] string file = "")
    {
        // CallerFilePath fills in this source file's path at compile time, and two levels up from
        // tests/Game.Tests is the repository root; repo/tests/Game.Tests/AnimationTests.cs gives
        // repo/Assets.
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "..", "Assets"));
    }

    public void Dispose()
    {
        Host.Reset();
        Application.dataPath = dataPath;
    }

    private static void Press(KeyCode key)
    {
        // Down on one frame and up on the next, so a check for a key just pressed fires once per
        // Press.
        Input.SetKey(key, true);
        Host.Step();
        Input.SetKey(key, false);
        Host.Step();
    }

    // Performance's armature that the keys drive (the first one parented to it).
    private static UnityArmatureComponent StartPerformance(out Performance performance)
    {
        performance = new GameObject("performance").AddComponent<Performance>();
        // One frame lets Performance set itself up; the armature it drives is its first child.
        Host.Step();
        return performance.transform.GetChild(0).GetComponent<UnityArmatureComponent>();
    }

    [Fact]
    public void Performance_keys_drive_the_armature()
    {
        UnityArmatureComponent armature = StartPerformance(out Performance performance);
        Assert.Equal("idle", armature.animation.lastAnimationName);
        Assert.Equal(new[] { "idle", "hit" }, armature.animation.animationNames);
        RectTransform image = (RectTransform)performance.transform.Find("测试");
        // The child image found by name is 200 by 300 and sits 150 up, compared to three decimals.
        Assert.Equal(new Vector2(200, 300), image.sizeDelta);
        Assert.Equal(150, image.localPosition.y, 3);

        // W toggles between hit and idle, S plays hit, and E lowers the time scale by 0.1, here
        // from 1 to 0.9.
        Press(KeyCode.W);
        Assert.Equal("hit", armature.animation.lastAnimationName);
        Press(KeyCode.W);
        Assert.Equal("idle", armature.animation.lastAnimationName);
        Press(KeyCode.S);
        Assert.Equal("hit", armature.animation.lastAnimationName);
        Press(KeyCode.E);
        Assert.Equal(0.9f, armature.animation.timeScale, 4);

        Press(KeyCode.F);
        // F flips the armature, and a second F flips it back.
        Assert.True(armature.armature.flipX);
        Press(KeyCode.F);
        Assert.False(armature.armature.flipX);

        Assert.Equal("l1_a_body", armature.armature.GetSlot("body").display.name);
        // Each Z moves the body slot to its next display: l1_a_body, then l1_a_b_body, then
        // l1_a_c_body.
        Press(KeyCode.Z);
        Assert.Equal("l1_a_b_body", armature.armature.GetSlot("body").display.name);
        Press(KeyCode.Z);
        Assert.Equal("l1_a_c_body", armature.armature.GetSlot("body").display.name);
    }

    [Fact]
    public void PlayOnShow_plays_one_of_its_animations()
    {
        UnityArmatureComponent armature = StartPerformance(out Performance performance);
        var go = new GameObject("show");
        // The object starts inactive so the armature can be assigned before PlayOnShow reacts to
        // being shown.
        go.SetActive(false);
        PlayOnShow show = go.AddComponent<PlayOnShow>();
        show.armature = armature;
        go.SetActive(true);
        Assert.Contains(show.animationName, new[] { "idle", "hit" });
        Assert.Equal(show.animationName, armature.animation.lastAnimationName);
    }

    [Fact]
    public void Lua_builds_an_armature_through_the_factory_wrap()
    {
        using (var env = new LuaEnv())
        {
            // The factory needs both the skeleton data and the texture atlas before it can build
            // l1_a_c; a display name missing from the atlas gives nil, which reaches C# as null.
            object[] result = env.DoString(@"
                local factory = CS.DragonBones.UnityFactory.factory
                local data = factory:LoadDragonBonesData('l1_a_ske', 'Animation/l1_a/l1_a_ske')
                factory:LoadTextureAtlasData('l1_a_tex', 'Animation/l1_a/l1_a_tex')
                local armature = factory:BuildArmatureComponent('l1_a_c', 'l1_a_ske')
                armature.animation:Play('hit', 2)
                return armature, factory:GetTextureDisplay('l1_a_b_body', 'l1_a_tex'), factory:GetTextureDisplay('none')");
            var armature = (UnityArmatureComponent)result[0];
            Assert.Equal("l1_a_c", armature.armature.name);
            Assert.Equal("hit", armature.animation.lastAnimationName);
            Assert.Equal("l1_a_b_body", ((GameObject)result[1]).name);
            Assert.Null(result[2]);
        }
    }

    // LuaDefinition's tween helpers as Lua calls them: NumberChange shows each floor, DOColor/DOFade reach their targets.
    [Fact]
    public void LuaDefinition_tweens_reach_their_end_values()
    {
        Text text = new GameObject("number").AddComponent<Text>();
        Image image = new GameObject("image").AddComponent<Image>();
        var material = new Material(Shader.Find("UI/Default"));
        // NumberChange counts from 10 by 5 over one second; stepping 1.1 seconds passes every
        // duration, so each tween sits at its end value.
        LuaDefinition.NumberChange(text, 10, 5, 1f);
        LuaDefinition.DOTweenModuleUIDOColor(image, Color.red, 1f);
        LuaDefinition.ShortcutExtensionsDOFade(material, 0.25f, 1f);
        Host.Step(1.1f);
        Assert.Equal("15", text.text);
        Assert.Equal(Color.red, image.color);
        // DOFade changes only the alpha of the material's white colour.
        Assert.Equal(new Color(1, 1, 1, 0.25f), material.color);

        // Counting from 0 by -0.5, the shown value is floored, so -0.5 appears as "-1".
        LuaDefinition.NumberChange(text, 0, -0.5f, 0.2f);
        LuaDefinition.DOTweenModuleUIDOFade(image, 0, 0.2f);
        Host.Step(0.3f);
        Assert.Equal("-1", text.text);
        // The fade keeps the red set earlier and only brings alpha to 0.
        Assert.Equal(new Color(1, 0, 0, 0), image.color);
    }

    [Fact]
    public void Time_scale_stays_within_half_and_two()
    {
        UnityArmatureComponent armature = StartPerformance(out Performance performance);
        // Each Q raises the scale by 0.1, giving 1.1 after the first press; fifteen presses would
        // pass 2, and the scale stops there.
        for (int i = 0; i < 15; i++)
        {
            Press(KeyCode.Q);
            Assert.InRange(armature.animation.timeScale, 1.09f, 2.0001f);
        }
        Assert.Equal(2f, armature.animation.timeScale);
        // Twenty E presses go down from 2 in steps of 0.1, 1.9 first, and stop at 0.5, which is
        // reached after fifteen.
        for (int i = 0; i < 20; i++)
        {
            Press(KeyCode.E);
            Assert.InRange(armature.animation.timeScale, 0.4999f, 1.91f);
        }
        Assert.Equal(0.5f, armature.animation.timeScale);
    }

    [Fact]
    public void GetLoopType_falls_back_to_Incremental()
    {
        // Only 0 and 1 map to their own loop types; any other value, negative ones too, gives
        // Incremental.
        Assert.Equal(LoopType.Restart, LuaDefinition.GetLoopType(0));
        Assert.Equal(LoopType.Yoyo, LuaDefinition.GetLoopType(1));
        Assert.Equal(LoopType.Incremental, LuaDefinition.GetLoopType(7));
        Assert.Equal(LoopType.Incremental, LuaDefinition.GetLoopType(-1));
    }
}
