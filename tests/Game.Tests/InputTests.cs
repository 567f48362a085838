/*
 * Drives TouchManager with touch lists fed through the host's Input one frame at a time and
 * records every event in order. The tracked touches are also checked through its lookup methods,
 * including how a touch's start over UI is classified. CameraDragMover is then driven on a camera
 * tilted down 30 degrees at height 10. Drags, release glides, pinches, edge scrolling and scripted
 * look, scale and focus calls must all keep the view inside the border that SetCameraBorder sets.
 * Expected positions come from the pixel-to-world scale that HalfWidth and Unit express.
 */
using System;
using System.Collections.Generic;
using AlroZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// TouchManager/TouchTracer fed by the host's touches, CameraDragMover on a tilted orthographic camera.
public class InputTests : IDisposable
{
    /// <summary>
    /// Each listener appends the event name plus finger id, so a whole gesture can be compared as
    /// one ordered list.
    /// </summary>
    readonly List<string> events = new List<string>();
    readonly TouchManager manager;

    public InputTests()
    {
        Host.Reset();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The EventSystem is created first because the manager tracks no touch without an enabled
        // one, as the UI test shows at its end.
        manager = SingletonMonoBehaviour<TouchManager>.Instance;
        manager.OnTouchDown.AddListener(t => events.Add("Down" + t.Touch.fingerId));
        manager.OnTouchUpdate.AddListener(t => events.Add("Update" + t.Touch.fingerId));
        manager.OnTouchDragBegan.AddListener(t => events.Add("DragBegan" + t.Touch.fingerId));
        manager.OnTouchDragMove.AddListener(t => events.Add("DragMove" + t.Touch.fingerId));
        manager.OnTouchDragEnd.AddListener(t => events.Add("DragEnd" + t.Touch.fingerId));
        manager.OnTouchClick.AddListener(t => events.Add("Click" + t.Touch.fingerId));
        manager.OnTouchUp.AddListener(t => events.Add("Up" + t.Touch.fingerId));
    }

    public void Dispose() { Host.Reset(); }

    /// <summary>
    /// Phase defaults to Moved, so most calls only give a finger and a position.
    /// </summary>
    static Touch At(int finger, float x, float y, TouchPhase phase = TouchPhase.Moved)
    {
        return new Touch { fingerId = finger, position = new Vector2(x, y), phase = phase };
    }

    /// <summary>
    /// One call is one frame: the touch list is set, then a single host step lets the manager read
    /// it. An empty call is a frame with no fingers down.
    /// </summary>
    static void Frame(params Touch[] touches)
    {
        Input.SetTouches(touches);
        Host.Step();
    }

    // The scene's camera: orthographic, tilted 30 degrees down, at height 10; the map is x -20..20, y -100..100.
    static CameraDragMover Mover()
    {
        GameObject go = new GameObject("Main Camera");
        go.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
        go.AddComponent<Camera>().orthographic = true;
        CameraDragMover mover = go.AddComponent<CameraDragMover>();
        // Set before the first step so the component runs with it from the start.
        mover.FULL_LENGTH = 0.01f;
        Host.Step();
        // Position and border are set after a step has run, so every camera test starts at x 0 and
        // height 10 whatever that first frame did.
        go.transform.position = new Vector3(0f, 10f, 0f);
        mover.SetCameraBorder(new Vector3(-20f, -100f, 0f), new Vector3(20f, 100f, 0f));
        return mover;
    }

    static GameObject UIObject<T>(string name, Transform parent, Vector2 position) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        ((RectTransform)go.transform).anchoredPosition = position;
        go.AddComponent<T>();
        return go;
    }

    // Half the view's width in world units at size 5 on a 1280x720 screen.
    const float HalfWidth = 5f * 1280f / 720f;
    /// <summary>
    /// World units per screen pixel at size 5. The half height of 5 units spans 360 of the 720
    /// pixels, so a 200-pixel drag moves the view 200 × 5/360 ≈ 2.78 units.
    /// </summary>
    const float Unit = 5f / 360f;

    [Fact]
    public void A_tap_gives_down_click_up()
    {
        Frame(At(0, 100, 100, TouchPhase.Began));
        Assert.NotNull(manager.GetTouchByFingerId(0));
        // The finger lifts 5 pixels from where it began, well under the drag threshold, so the
        // touch ends as a click rather than a drag.
        Frame(At(0, 105, 100, TouchPhase.Ended));
        Frame();

        // The Began frame raises only Down. The Ended frame raises Update and then Click. Up
        // closes the gesture, and the touch is gone once the empty frame has run.
        Assert.Equal(new[] { "Down0", "Update0", "Click0", "Up0" }, events);
        Assert.Null(manager.GetTouchByFingerId(0));
        Assert.Empty(manager.GetTouches());
    }

    [Fact]
    public void A_drag_begins_only_past_the_threshold()
    {
        // The drag threshold scales with screen density: one seventh of the dots per inch.
        float threshold = Screen.dpi / 7f;
        Frame(At(0, 100, 100, TouchPhase.Began));
        // One pixel short of the threshold keeps the touch a plain press.
        Frame(At(0, 100 + threshold - 1, 100));
        Assert.False(manager.GetTouchByFingerId(0).IsDrag);
        // Reaching exactly the threshold begins the drag, so the comparison includes equality.
        Frame(At(0, 100 + threshold, 100));
        Frame(At(0, 100 + threshold, 140));
        // Coming back to the start keeps the drag.
        Frame(At(0, 100, 100, TouchPhase.Ended));
        // MovedDistance sums the path, not the net offset. Here it is threshold across, 40 up,
        // then the straight way back, the hypotenuse of threshold and 40. The net offset would be
        // zero.
        Assert.Equal(threshold + 40f + new Vector2(threshold, 40f).magnitude, manager.GetTouchByFingerId(0).MovedDistance, 3);
        Frame();

        // Every frame after Began raises Update first. Drag events follow it, and the Ended frame
        // adds DragEnd instead of Click.
        Assert.Equal(new[] { "Down0", "Update0", "Update0", "DragBegan0", "Update0", "DragMove0", "Update0", "DragMove0", "DragEnd0", "Up0" }, events);
    }

    [Fact]
    public void Fingers_five_and_over_are_ignored()
    {
        // Only finger ids below 5 are tracked. Ids 5 and 7 raise no event and get no entry, even
        // in the same frame as a tracked finger.
        Frame(At(4, 100, 100, TouchPhase.Began), At(5, 200, 100, TouchPhase.Began), At(7, 300, 100, TouchPhase.Began));

        Assert.Equal(new[] { "Down4" }, events);
        Assert.Null(manager.GetTouchByFingerId(5));
        Assert.Single(manager.GetTouches());
    }

    [Fact]
    public void A_touch_start_on_UI_reads_the_EventSystem()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        // The button sits at the canvas centre, 640,360 on the 1280x720 screen. LandBackGround is
        // 400 pixels left of it, at 240,360.
        GameObject button = UIObject<Image>("Button", canvas.transform, Vector2.zero);
        button.AddComponent<Button>();
        GameObject land = UIObject<Image>("LandBackGround", canvas.transform, new Vector2(-400, 0));
        land.AddComponent<Button>();

        // Finger 0 presses the button (selected: counts off the map), finger 1 the map's background, finger 2 bare ground.
        Frame(At(0, 640, 360, TouchPhase.Began));
        Frame(At(0, 640, 360, TouchPhase.Stationary), At(1, 240, 360, TouchPhase.Began));
        Frame(At(0, 640, 360, TouchPhase.Stationary), At(1, 240, 360, TouchPhase.Stationary));
        // Selection is cleared before finger 2 starts. Finger 0 still stays in the false list, so
        // a touch's classification is taken when it begins, not re-read each frame.
        EventSystem.current.SetSelectedGameObject(null);
        Frame(At(0, 640, 360, TouchPhase.Stationary), At(1, 240, 360, TouchPhase.Stationary), At(2, 1000, 600, TouchPhase.Began));

        // GetTouches(false) holds touches that started on UI other than LandBackGround.
        // GetTouches(true) holds those on LandBackGround or on nothing. GetUITouches(true) holds
        // every touch that started over any UI.
        Assert.Equal(new[] { 0 }, manager.GetTouches(false).ConvertAll(t => t.Touch.fingerId));
        Assert.Equal(new[] { 1, 2 }, manager.GetTouches(true).ConvertAll(t => t.Touch.fingerId));
        Assert.Equal(new[] { 0, 1 }, manager.GetUITouches(true).ConvertAll(t => t.Touch.fingerId));

        // Without an enabled event system no touch is tracked.
        EventSystem.current.enabled = false;
        Frame(At(3, 100, 100, TouchPhase.Began));
        // Finger 3 begins while the event system is disabled and is never tracked, so
        // GetTouchByFingerId has nothing to return.
        Assert.Null(manager.GetTouchByFingerId(3));
    }

    [Fact]
    public void ForceUpdate_runs_one_pass_now_and_the_next_Update_skips_it()
    {
        Host.Step();
        Input.SetTouches(At(0, 100, 100, TouchPhase.Began));
        // The forced pass reads the touches set just before. A second call in the same frame adds
        // no event.
        manager.ForceUpdate();
        manager.ForceUpdate();
        Assert.Equal(new[] { "Down0" }, events);
        // The regular update of that frame is skipped, so the Began touch is not handled twice.
        Host.Step();
        Assert.Equal(new[] { "Down0" }, events);
        Frame(At(0, 100, 100, TouchPhase.Stationary));
        Assert.Equal(new[] { "Down0", "Update0" }, events);

        // Reset drops the tracked touch, so the Ended frame and the empty frame that follow raise
        // nothing and the count stays at 2.
        manager.Reset();
        Frame(At(0, 100, 100, TouchPhase.Ended));
        Frame();
        Assert.Equal(2, events.Count);
    }

    [Fact]
    public void A_drag_moves_the_camera_against_the_finger_and_stays_inside_the_border()
    {
        CameraDragMover mover = Mover();
        Transform cam = mover.transform;

        Frame(At(0, 640, 360, TouchPhase.Began));
        Frame(At(0, 740, 360));
        Frame(At(0, 840, 360, TouchPhase.Ended));
        // The finger moved 200 pixels right, so the camera moved 200 × Unit left, against the
        // finger. The height of 10 is untouched.
        Assert.Equal(-200f * Unit, cam.position.x, 3);
        Assert.Equal(10f, cam.position.y, 3);

        // Lifting throws the view on the way it went, until the border holds it.
        Frame();
        // The empty frame after release already carries the view further left than the drag itself
        // did.
        float glide = cam.position.x;
        Assert.True(glide < -200f * Unit);
        for (int i = 0; i < 60; i++) Host.Step();
        // After 60 more steps the glide is stopped where the view's left edge meets the border:
        // -20 + 8.89 ≈ -11.11.
        Assert.Equal(-20f + HalfWidth, cam.position.x, 3);

        // A new press stops the glide; dragging the other way is held at the right border.
        Frame(At(0, 640, 360, TouchPhase.Began));
        // The finger sweeps far left, so the camera is pushed right until its right edge sits on
        // the border at +20, that is 20 - 8.89 ≈ 11.11.
        for (int x = 540; x >= -3000; x -= 100) Frame(At(0, x, 360));
        Assert.Equal(20f - HalfWidth, cam.position.x, 3);
    }

    [Fact]
    public void Pinch_zoom_is_clamped_to_the_size_limits()
    {
        CameraDragMover mover = Mover();
        Frame(At(0, 540, 360, TouchPhase.Began), At(1, 740, 360, TouchPhase.Began));
        Frame(At(0, 440, 360), At(1, 840, 360));
        // The fingers move from 200 to 400 pixels apart, so size 5 becomes 5 × 200/400 = 2.5.
        // Their midpoint stays at 640, so x stays 0.
        Assert.Equal(2.5f, mover.OrthographicSize, 3);
        Assert.Equal(0f, mover.transform.position.x, 3);

        Frame(At(0, -2000, 360), At(1, 3000, 360));
        // A 5000-pixel spread would shrink the size far below the lower limit, so it is clamped to
        // MinCameraSize. A 10-pixel spread is clamped at the other end to MaxCameraSize.
        Assert.Equal(mover.MinCameraSize, mover.OrthographicSize);
        Frame(At(0, 635, 360), At(1, 645, 360));
        Assert.Equal(mover.MaxCameraSize, mover.OrthographicSize);
    }

    [Fact]
    public void Pinching_out_at_a_side_border_keeps_the_wider_view_inside_it()
    {
        CameraDragMover mover = Mover();
        mover.transform.position = new Vector3(-20f + HalfWidth, 10f, 0f);
        Frame(At(0, 540, 360, TouchPhase.Began), At(1, 740, 360, TouchPhase.Began));
        // The spread halves from 200 to 100, doubling the size to 10 and the half width to about
        // 17.78. The view is pushed right so its left edge stays on -20: -20 + 17.78 ≈ -2.22.
        Frame(At(0, 590, 360), At(1, 690, 360));
        Assert.Equal(10f, mover.OrthographicSize, 3);
        Assert.Equal(-20f + 2f * HalfWidth, mover.transform.position.x, 3);
    }

    [Fact]
    public void The_border_centres_the_view_when_it_is_wider_than_the_map()
    {
        CameraDragMover mover = Mover();
        // This map is 8 units wide but the view is about 17.78. The view can't fit, so it is
        // centred on the map's midpoint, (-5 + 3) / 2 = -1.
        mover.SetCameraBorder(new Vector3(-5f, -100f, 0f), new Vector3(3f, 100f, 0f));
        Host.Step();
        Assert.Equal(-1f, mover.transform.position.x, 3);

        Frame(At(0, 640, 360, TouchPhase.Began));
        Frame(At(0, 900, 360));
        // While the view is centred, a 260-pixel drag leaves it in place.
        Assert.Equal(-1f, mover.transform.position.x, 3);
    }

    [Fact]
    public void A_finger_near_an_edge_scrolls_with_a_ramping_speed()
    {
        CameraDragMover mover = Mover();
        // Edge scrolling is off unless enabled. The press at x 10 is inside the nearest band to
        // the left edge.
        mover.EnableBorderMove();
        Frame(At(0, 10, 360, TouchPhase.Began));
        // The first frame starts at BorderMoveStartSpeed, signed negative for the left edge, and
        // the Y speed stays zero at mid height.
        Assert.Equal(-mover.BorderMoveStartSpeed, mover.CurrentBorderMoveSpeedX);
        Assert.Equal(0f, mover.CurrentBorderMoveSpeedY);
        float x1 = mover.transform.position.x;
        Assert.True(x1 < 0f);

        Frame(At(0, 10, 360, TouchPhase.Stationary));
        Assert.True(mover.CurrentBorderMoveSpeedX < -mover.BorderMoveStartSpeed);
        for (int i = 0; i < 120; i++) Frame(At(0, 10, 360, TouchPhase.Stationary));
        // Held long enough, the speed ramps to the cap for the innermost band,
        // BorderMoveSpeedLevel[0].
        Assert.Equal(-mover.BorderMoveSpeedLevel[0], mover.CurrentBorderMoveSpeedX);
        float x2 = mover.transform.position.x;
        Frame(At(0, 10, 360, TouchPhase.Stationary));
        // At that cap one frame moves the view 400/60 pixels' worth of world units to the left.
        Assert.Equal(-400f / 60f * Unit, mover.transform.position.x - x2, 4);

        // Further in from the edge: the slower band's cap, and the far edge scrolls the other way.
        for (int i = 0; i < 10; i++) Frame(At(0, 60, 700, TouchPhase.Stationary));
        // At x 60 the finger is in a band further in, capped by BorderMoveSpeedLevel[2]. At y 700,
        // near the top, the Y speed turns positive.
        Assert.Equal(-mover.BorderMoveSpeedLevel[2], mover.CurrentBorderMoveSpeedX);
        Assert.True(mover.CurrentBorderMoveSpeedY > 0f);
    }

    [Fact]
    public void Look_at_scale_and_focus_put_the_target_under_the_view()
    {
        CameraDragMover mover = Mover();
        Transform cam = mover.transform;
        // A map wider than the view at the largest size, so the border leaves the view free to move.
        mover.SetCameraBorder(new Vector3(-40f, -100f, 0f), new Vector3(40f, 100f, 0f));

        mover.ScaleToOrthographicSize(2.5f);
        // Scaling is animated over frames. After ten steps it has settled on 2.5.
        for (int i = 0; i < 10; i++) Host.Step();
        Assert.Equal(2.5f, mover.OrthographicSize, 3);
        mover.ScaleToOrthographicSize(50f);
        for (int i = 0; i < 30; i++) Host.Step();
        // A request beyond the limit settles on MAX_CAM_SIZE instead of 50.
        Assert.Equal(CameraDragMover.MAX_CAM_SIZE, mover.OrthographicSize, 3);

        Vector3 look = new Vector3(4f, 0f, 20f);
        mover.LookAtPosition(look);
        Host.Step();
        // LookAtPosition applies at once. After one step the view is centred on the point, and the
        // camera keeps its height of 10.
        Assert.Equal(look, mover.CalculateCurrentLookPosition(look));
        Assert.Equal(10f, cam.position.y, 3);

        int finished = 0;
        Vector3 spot = new Vector3(-6f, 0f, 40f);
        mover.FocusPosition(spot, () => finished++);
        Host.Step();
        // FocusPosition moves over several frames, so one step is not enough. After forty more the
        // spot is centred and the callback has run exactly once.
        Assert.NotEqual(spot, mover.CalculateCurrentLookPosition(spot));
        for (int i = 0; i < 40; i++) Host.Step();
        Assert.Equal(spot, mover.CalculateCurrentLookPosition(spot));
        Assert.Equal(1, finished);

        // Following a transform: it moves, the view goes after it and a drag does nothing until it is gone.
        GameObject unit = new GameObject("Unit");
        unit.transform.position = new Vector3(2f, 0f, 30f);
        mover.FocusTransform(unit.transform);
        for (int i = 0; i < 10; i++) Host.Step();
        unit.transform.position = new Vector3(3f, 0f, 32f);
        Frame(At(0, 640, 360, TouchPhase.Began));
        Frame(At(0, 900, 360));
        // While a transform is followed the view tracks its new position, and the 260-pixel drag
        // has no effect.
        Assert.Equal(unit.transform.position, mover.CalculateCurrentLookPosition(unit.transform.position));
        UnityEngine.Object.Destroy(unit);
        Host.Step();
        // Destroy takes effect at the end of a frame, and a further step runs before the drag is
        // tried again.
        Host.Step();
        float x = cam.position.x;
        Frame(At(0, 1000, 360));
        // With no target left, a 100-pixel drag moves the camera at the pixel scale of the current
        // size: 100 × MAX_CAM_SIZE/360 to the left.
        Assert.Equal(x - 100f * CameraDragMover.MAX_CAM_SIZE / 360f, cam.position.x, 3);
    }
}
