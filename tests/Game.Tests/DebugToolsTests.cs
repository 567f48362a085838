/*
 * Checks two debug aids. ShowFps draws a single labelled box whose text and colour follow the
 * frame rate. SDKManager.Init activates its Reporter only while Constant.GameIsDebug is set, and
 * in debug it leaves a DataTrackingManager in the scene. Every test starts from Host.Reset, and
 * the static debug flag is put back in Dispose.
 */
using System;
using AlroZa;
using UnityEngine;
using Xunit;

// SDKManager (debug Reporter, tracking), SDKManagerHelper recording through ReplayCam, ShowFps.
public class DebugToolsTests : IDisposable
{
    /// <summary>
    /// Read when the test object is built, before any test flips it, so Dispose can restore the
    /// shared static.
    /// </summary>
    private readonly bool wasDebug = Constant.GameIsDebug;

    public DebugToolsTests()
    {
        Host.Reset();
    }

    public void Dispose()
    {
        Constant.GameIsDebug = wasDebug;
        Host.Reset();
    }

    [Fact]
    public void Fps_label_shows_the_rate_in_its_colour()
    {
        new GameObject("Fps").AddComponent<ShowFps>();
        foreach (var (rate, colour) in new[] { (60, Color.green), (40, Color.yellow), (20, Color.red) })
        {
            // Stepping rate frames of 1/rate seconds adds up to one second, so 40 steps of 0.025 s
            // should read FPS:40.00 in yellow.
            for (int i = 0; i < rate; i++) Host.Step(1f / rate);
            // Assert.Single also proves the label is drawn once per pass, not stacked.
            GUI.DrawnBox box = Assert.Single(GUI.drawnBoxes);
            Assert.Equal("FPS:" + rate.ToString("f2"), box.text);
            Assert.Equal(colour, box.color);
        }
    }

    [Fact]
    public void Debug_config_shows_the_Reporter_and_starts_tracking()
    {
        SDKManager sdk = SDKManager.Instance;
        sdk.Reporter = new GameObject("Reporter");
        sdk.Reporter.SetActive(false);
        Constant.GameIsDebug = false;
        // With the flag off, Init must leave the inactive Reporter as it was; the second Init then
        // switches it on.
        sdk.Init();
        Assert.False(sdk.Reporter.activeSelf);
        Constant.GameIsDebug = true;
        sdk.Init();
        Assert.True(sdk.Reporter.activeSelf);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<DataTrackingManager>());
    }
}
