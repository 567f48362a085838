/*
 * Exercises NetworkManager and ErrorReport over loopback HTTP against GameServer.Server, started
 * in-process on a free port. The server writes a line for each frame and each report into a shared
 * log, and tests count matches in it. Constant's server and report URLs point at that port for
 * every test. ErrorReport's single instance is cleared on setup and teardown so each test builds
 * its own. Frame and Concat build length-prefixed blocks for MessageBuffer by hand. Lua-side tests
 * run in a private LuaEnv, and Host steps deliver replies and failures on the test thread.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using AlroZa;
using UnityEngine;
using XLua;
using Xunit;

// NetworkManager's frames and ErrorReport's reports against the game-server stand-in
// (stubs/GameServer) run in-process on a free loopback port.
public class NetworkTests : IDisposable
{
    readonly StringWriter serverLog = new StringWriter();
    readonly TextWriter serverOut;
    readonly GameServer.Server server;
    readonly LuaEnv lua = new LuaEnv();

    public NetworkTests()
    {
        Host.Reset();
        int port = FreePort();
        // The server writes from its own threads, so it gets a synchronized wrapper. Reads lock
        // the same object.
        serverOut = TextWriter.Synchronized(serverLog);
        server = new GameServer.Server(port, serverOut);
        // Both URLs are static and shared, so each test object sets them again for its own port.
        Constant.SeverUrl = "http://127.0.0.1:" + port + "/";
        Constant.ReportingServer = Constant.SeverUrl + "report";
        ForgetErrorReport();
    }

    // ErrorReport is one per process, made on first use as at a start of the app.
    static void ForgetErrorReport()
    {
        // Clears ErrorReport's private static instance, so the next GetInstance builds a new one
        // against the current reporting URL.
        typeof(ErrorReport).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    public void Dispose()
    {
        lua.Dispose();
        server.Stop();
        Host.Reset();
        ForgetErrorReport();
    }

    static int FreePort()
    {
        // Port 0 lets the system pick a free loopback port. The listener is stopped at once so the
        // server can bind that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    string ServerLog()
    {
        lock (serverOut)                                // the synchronized writer locks on itself
        {
            return serverLog.ToString();
        }
    }

    int ServerLogCount(string text)
    {
        // The text is escaped, so each search matches literally.
        return Regex.Matches(ServerLog(), Regex.Escape(text)).Count;
    }

    /// <summary>
    /// Each frame has a 4-byte header: two big-endian bytes of total length, header included, then
    /// two of a signed type, then the UTF-8 payload. For example Frame(1, "ab") gives length 6.
    /// </summary>
    static byte[] Frame(short type, string payload)
    {
        byte[] body = Encoding.UTF8.GetBytes(payload);
        byte[] frame = new byte[body.Length + 4];
        frame[0] = (byte)(frame.Length >> 8);
        frame[1] = (byte)frame.Length;
        frame[2] = (byte)(type >> 8);
        frame[3] = (byte)type;
        body.CopyTo(frame, 4);
        return frame;
    }

    static string Read(MessageBuffer buffer)
    {
        StringBuilder read = new StringBuilder();
        while (buffer.HasBufferedMessage())
        {
            Message m = buffer.GetBufferedMessage();
            // Length is the whole frame length, so "ab" reads back as 1/6.
            read.Append(m.Type + "/" + m.Length + ":" + Encoding.UTF8.GetString(m.Payload) + " ");
        }
        return read.ToString();
    }

    [Fact]
    public void Lua_sends_two_messages_and_reads_the_replies_in_order_of_arrival()
    {
        lua.DoString(@"
            local NM = CS.AlroZa.NetworkManager
            NM.Init(CS.Constant.SeverUrl)
            NM.SetSessionID('s-42')
            got = {}
            function send(type, text) NM.SendMessage(type, text) end
            function poll()
                while NM.HasBufferedMessage() do
                    local m = NM.GetBufferedMessage()
                    got[#got + 1] = m.Type .. ':' .. m.Payload
                end
                return #got
            end
            send(7, 'first')");
        // The first reply must be buffered before the second send, so the two replies arrive in a
        // known order.
        Assert.True(Host.StepUntil(NetworkManager.HasBufferedMessage));
        lua.Global.Get<LuaFunction>("send").Call(300, "second");
        LuaFunction poll = lua.Global.Get<LuaFunction>("poll");
        Assert.True(Host.StepUntil(() => Convert.ToInt64(poll.Call()[0]) == 2));

        Assert.Equal("7:first,300:second", lua.DoString("return table.concat(got, ',')")[0]);
        // The server logs each received frame with the session ID set from Lua, once per message.
        Assert.Equal(2, ServerLogCount("frame sessionID=s-42 length="));
    }

    [Fact]
    public void A_logged_error_arrives_at_the_server()
    {
        // The report instance is created before logging, and the logged error then reaches the
        // server as an ErrorCondition line.
        ErrorReport.GetInstance();
        Debug.LogError("boom in level 3");

        // Polled for up to five seconds because the report reaches the server asynchronously. On
        // timeout the log is shown.
        Assert.True(SpinWait.SpinUntil(() => ServerLogCount("ErrorCondition:boom in level 3") == 1, 5000), ServerLog());
    }

    [Fact]
    public void ErrorReport_repeat_rules()
    {
        ErrorReport report = ErrorReport.GetInstance();
        report.Init(Constant.ReportingServer, 5000, 1, 3);

        report.AddError("E", "");
        report.AddError("E", "");                      // the same error within the interval: held back
        // 1100 ms is longer than the one-second repeat interval passed to Init, so the next E
        // counts as new.
        Thread.Sleep(1100);
        report.AddError("E", "");                      // after the interval: sent again
        for (int i = 0; i < 4; i++)
        {
            report.AddError("E", "");                  // held back, counted
        }
        report.AddError("G", "");                      // another error still goes out
        report.AddError("F", "");
        for (int i = 0; i < 4; i++)
        {
            report.AddError("F", "");
        }
        report.AddError("F", "");                      // past maxSameMsgCount repeats: F is dropped for good,
        report.AddError("F", "");                      // though it is no longer the last error
        report.AddError("H", "");

        // H is sent last. Once it is logged, the short pause lets any late copy of the earlier
        // errors show up before they are counted.
        Assert.True(SpinWait.SpinUntil(() => ServerLogCount("ErrorCondition:H") == 1, 5000));
        Thread.Sleep(100);
        Assert.Equal(2, ServerLogCount("ErrorCondition:E"));
        Assert.Equal(1, ServerLogCount("ErrorCondition:G"));
        Assert.Equal(1, ServerLogCount("ErrorCondition:F"));
    }

    [Fact]
    public void A_failed_request_reaches_Luas_error_handler_on_the_main_thread()
    {
        // With the server stopped, the request fails.
        server.Stop();
        lua.DoString(@"
            local NM = CS.AlroZa.NetworkManager
            failures = 0
            NM.Init(CS.Constant.SeverUrl)
            NM.InitErrorHandler(function()
                failures = failures + 1
                thread = CS.System.Threading.Thread.CurrentThread.ManagedThreadId
            end)
            NM.SendMessage(7, 'nobody there')");

        Assert.True(Host.StepUntil(() => Convert.ToInt64(lua.Global.Get<object>("failures")) == 1));
        // The handler runs during Host steps, on the test's own thread rather than a request
        // thread.
        Assert.Equal(Thread.CurrentThread.ManagedThreadId, Convert.ToInt32(lua.Global.Get<object>("thread")));
        Assert.False(NetworkManager.HasBufferedMessage());
    }

    [Fact]
    public void CreateHTTPRequest_calls_Lua_with_the_response_then_decodes_it()
    {
        lua.DoString(@"
            local NM = CS.AlroZa.NetworkManager
            NM.Init(CS.Constant.SeverUrl)
            local request = NM.CreateHTTPRequest(CS.Constant.SeverUrl, 'POST', function(response)
                status = response.StatusCode
                decodedBefore = NM.HasBufferedMessage()
            end)
            request:SetPostBytes(string.pack('>i2i2', 4 + 5, 9) .. 'hello')
            request:Start()");
        Assert.True(Host.StepUntil(NetworkManager.HasBufferedMessage));

        Assert.Equal(200L, Convert.ToInt64(lua.Global.Get<object>("status")));
        // The Lua callback has already run before the response is decoded into the buffer.
        Assert.False((bool)lua.Global.Get<object>("decodedBefore"));
        Message m = NetworkManager.GetBufferedMessage();
        Assert.Equal("9:hello", m.Type + ":" + Encoding.UTF8.GetString(m.Payload));
    }

    [Fact]
    public void MessageBuffer_decodes_frames_from_a_block()
    {
        // several frames in one block, one with no payload
        MessageBuffer buffer = new MessageBuffer();
        byte[] block = new byte[0];
        foreach (byte[] frame in new[] { Frame(1, "ab"), Frame(2, ""), Frame(-3, "xyz") })
        {
            block = Concat(block, frame);
        }
        buffer.DecodeMsg(block);
        // Frames are read back in order. The empty payload still gives length 4, and the negative
        // type survives as -3.
        Assert.Equal("1/6:ab 2/4: -3/7:xyz ", Read(buffer));

        // a frame split across two blocks is joined back together
        buffer.DecodeMsg(Concat(Frame(4, "ok"), Frame(5, "cut").AsSpan(0, 5).ToArray()));
        Assert.Equal("4/6:ok ", Read(buffer));
        buffer.DecodeMsg(Concat(Frame(5, "cut").AsSpan(5).ToArray(), Frame(6, "next")));
        Assert.Equal("5/7:cut 6/8:next ", Read(buffer));

        // a zero length is skipped over
        buffer.DecodeMsg(Concat(new byte[] { 0, 0 }, Frame(7, "after")));
        Assert.Equal("7/9:after ", Read(buffer));
    }

    static byte[] Concat(byte[] a, byte[] b)
    {
        byte[] both = new byte[a.Length + b.Length];
        a.CopyTo(both, 0);
        b.CopyTo(both, a.Length);
        return both;
    }
}
