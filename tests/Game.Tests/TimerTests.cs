/*
 * Checks the timing services against a host whose steps advance time by a chosen amount.
 * DelayManager creates Timers that fire after a delay in scaled or unscaled time, and
 * CommonUtils.DelayExcute wraps this. UpdateManager passes frame, pause and focus events to
 * handlers registered from C# and Lua. IEnumeratorManager.LoadFile reads files and URLs through
 * coroutines and moves the loading bar. The host is reset before and after each test, so
 * singletons and timers start empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AlroZa;
using UnityEngine;
using XLua;
using Xunit;

// DelayManager/Timer/DelayExcute, UpdateManager's dispatch, IEnumeratorManager.LoadFile.
public class TimerTests : IDisposable
{
    // Frames of 1/8 s: times add up exactly.
    const float Frame = 0.125f;

    public TimerTests() { Host.Reset(); }

    public void Dispose() { Host.Reset(); }

    static void Steps(int frames)
    {
        // Each step adds 0.125 s, a power of two, so sums such as 4 × 0.125 = 0.5 compare exactly
        // as floats.
        for (int i = 0; i < frames; i++) Host.Step(Frame);
    }

    [Fact]
    public void DelayExcute_fires_once_at_its_time()
    {
        List<float> fired = new List<float>();
        // After 3 frames (0.375 s) nothing has fired. After 5 more frames (1 s) it has fired once,
        // with Time.time at 0.5, on the frame its time was reached.
        Assert.NotNull(CommonUtils.DelayExcute(0.5f, () => fired.Add(Time.time)));
        Steps(3);
        Assert.Empty(fired);
        Steps(5);
        Assert.Equal(new[] { 0.5f }, fired);

        // No delay: at once, with no timer.
        Assert.Null(CommonUtils.DelayExcute(0f, () => fired.Add(-1f)));
        Assert.Equal(new[] { 0.5f, -1f }, fired);
    }

    [Fact]
    public void Timer_Destory_calls_once()
    {
        int fired = 0;
        // Destory runs the action at once, and only on its first call. The started timer then
        // never fires during the two frames.
        Timer timer = DelayManager.Instance.Create(() => fired++);
        timer.Start(Frame);
        timer.Destory();
        timer.Destory();
        Steps(2);
        Assert.Equal(1, fired);

        // Passing true to Create lets the timer accept Start again after Destory. Across the first
        // step, the Destory and the restarted run, the count ends at 2.
        Timer late = DelayManager.Instance.Create(() => fired++, true);
        late.Start(Frame);
        Steps(1);
        late.Destory();
        late.Start(Frame);
        Steps(2);
        Assert.Equal(2, fired);
    }

    [Fact]
    public void Timer_Stop_Reset_and_unscaled_time()
    {
        // With timeScale at 0, scaled time stands still. In 3 frames (0.375 s ≥ 0.25 s) only the
        // timer made with the unscaled flag fires. The third Create argument makes stopped
        // unscaled too, but Stop keeps it from firing.
        Time.timeScale = 0f;
        List<string> fired = new List<string>();
        CommonUtils.DelayExcute(0.25f, () => fired.Add("scaled"));
        CommonUtils.DelayExcute(0.25f, () => fired.Add("unscaled"), true);
        Timer stopped = DelayManager.Instance.Create(() => fired.Add("stopped"), false, true);
        stopped.Start(0.25f);
        stopped.Stop();
        Steps(3);
        Assert.Equal(new[] { "unscaled" }, fired);

        // Start after Stop arms the timer again with the new delay, and it fires after one frame.
        stopped.Start(Frame);
        Steps(1);
        Assert.Equal(new[] { "unscaled", "stopped" }, fired);

        // Reset drops the scaled timer without calling it.
        Time.timeScale = 1f;
        // The scaled DelayExcute timer, still pending from the frozen time, would fire within 3
        // frames now that time runs. Reset removes it, so the count stays at 2.
        DelayManager.Instance.Reset();
        Steps(3);
        Assert.Equal(2, fired.Count);
    }

    /// <summary>
    /// Records one line before its yield and one after, to show where a coroutine resumes relative
    /// to update within a frame.
    /// </summary>
    static IEnumerator Routine(List<string> calls)
    {
        calls.Add("routine 1");
        yield return null;
        calls.Add("routine 2");
    }

    [Fact]
    public void UpdateManager_dispatches_without_duplicates()
    {
        UpdateManager updates = SingletonMonoBehaviour<UpdateManager>.Instance;
        List<string> calls = new List<string>();
        Action<bool> pause = p => calls.Add("pause " + p);
        Action<bool> focus = f => calls.Add("focus " + f);
        // Registering the same pause or focus handler twice keeps a single entry, so each event is
        // recorded once.
        updates.SetApplicationPause(pause);
        updates.SetApplicationPause(pause);
        updates.SetApplicationFocus(focus);
        updates.SetApplicationFocus(focus);
        updates.update += () => calls.Add("update");
        updates.IEnumeratorHandler(Routine(calls));

        // The routine's first part runs when it is handed over, before any frame. In the first
        // frame update runs, and then the routine resumes after its yield.
        Host.Step();
        Host.ApplicationPause(true);
        Host.ApplicationFocus(false);
        Host.Step();
        // ClearHandler drops the pause and focus handlers but leaves the update delegate, so the
        // third frame still records update.
        updates.ClearHandler();
        Host.ApplicationPause(false);
        Host.ApplicationFocus(true);
        Host.Step();

        Assert.Equal(new[] { "routine 1", "update", "routine 2", "pause True", "focus False", "update", "update" }, calls);
    }

    [Fact]
    public void Lua_adds_a_pause_handler_once_and_its_update_beside_the_one_from_CSharp()
    {
        UpdateManager updates = SingletonMonoBehaviour<UpdateManager>.Instance;
        List<string> calls = new List<string>();
        updates.update += () => calls.Add("C# update");
        using (LuaEnv lua = new LuaEnv())
        {
            // update is a delegate field, so Lua combines and removes handlers with + and -. Lua's
            // tostring prints booleans in lower case.
            lua.Global.Set("um", updates);
            lua.Global.Set("calls", calls);
            lua.DoString(@"
local function pause(p) calls:Add('pause ' .. tostring(p)) end
um:SetApplicationPause(pause)
um:SetApplicationPause(pause)
function tick() calls:Add('Lua update') end
um.update = um.update + tick");
            Host.Step();
            Host.ApplicationPause(true);
            lua.DoString("um.update = um.update - tick");
            Host.Step();
        }
        // The Lua pause handler is also kept once. The Lua update runs after the C# one because it
        // was combined later, and it is gone in the second frame after the subtraction.
        Assert.Equal(new[] { "C# update", "Lua update", "pause true", "C# update" }, calls);
    }

    [Fact]
    public void LoadFile_hands_each_callback_its_own_file()
    {
        string first = Path.Combine(StartScene.Root, "first.txt"), second = Path.Combine(StartScene.Root, "second.txt");
        Directory.CreateDirectory(StartScene.Root);
        File.WriteAllText(first, "one");
        File.WriteAllText(second, "two");
        List<string> texts = new List<string>();
        IEnumeratorManager manager = SingletonMonoBehaviour<IEnumeratorManager>.Instance;
        // The two loads overlap in the same frames, and each callback receives its own file's
        // text, in request order.
        manager.LoadFile(first, www => texts.Add(www.text));
        manager.LoadFile(second, www => texts.Add(www.text));
        Steps(2);
        Assert.Equal(new[] { "one", "two" }, texts);
    }

    [Fact]
    public void LoadFile_progress_moves_the_bar_and_the_result_reaches_the_callback()
    {
        StartScene.Launch();
        // GameStart is removed at once, which leaves the scene's loading bar (StartScene.Load) for
        // LoadFile to move.
        UnityEngine.Object.DestroyImmediate(GameObject.Find("GameStart"));
        Host.Step();

        // A loopback server that sends half the body, then the rest once let go.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        // Port 0 lets the system choose a free port, which is read back from LocalEndpoint to
        // build the URL.
        listener.Start();
        ManualResetEventSlim rest = new ManualResetEventSlim();
        Task server = Task.Run(() =>
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                byte[] buffer = new byte[4096];
                string request = "";
                // Reads until the blank line that ends the HTTP request headers. If the connection
                // closes first, the server task simply returns.
                while (!request.Contains("\r\n\r\n"))
                {
                    int n = stream.Read(buffer, 0, buffer.Length);
                    if (n <= 0) return;
                    request += Encoding.ASCII.GetString(buffer, 0, n);
                }
                // A Content-Length of 2000 with 1000 bytes sent fixes the progress at 1000 / 2000
                // = 0.5 while the server waits on rest.
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2000\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(Encoding.ASCII.GetBytes(new string('a', 1000)), 0, 1000);
                stream.Flush();
                // The wait is capped at 10 seconds so the server task always ends.
                rest.Wait(TimeSpan.FromSeconds(10));
                stream.Write(Encoding.ASCII.GetBytes(new string('b', 1000)), 0, 1000);
            }
        });
        try
        {
            string text = null;
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/file.txt";
            SingletonMonoBehaviour<IEnumeratorManager>.Instance.LoadFile(url, www => text = www.text);

            // Progress 0.5 shows as 50.0%, and the callback has not run yet because the body is
            // incomplete.
            Assert.True(Host.StepUntil(() => StartScene.Load.loadPress.value == 0.5f, 10f));
            Assert.Equal("50.0%", StartScene.Load.textPress.text);
            Assert.Null(text);
            rest.Set();
            Assert.True(Host.StepUntil(() => text != null, 10f));
            Assert.Equal(new string('a', 1000) + new string('b', 1000), text);
        }
        finally
        {
            // Setting rest again here releases the server if an assertion failed first. Stopping
            // the listener and waiting lets the task finish before the next test.
            rest.Set();
            listener.Stop();
            server.Wait(TimeSpan.FromSeconds(10));
        }
    }
}
