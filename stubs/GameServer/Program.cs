// Stand-in for the game's server: answers each POSTed message frame and prints the error reports it receives.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Listens on http://127.0.0.1:PORT/. A POST to /report is an error report (printed); a POST to
    /// /stop stops the server; any other POST is a message frame (2-byte big-endian length counting
    /// the header, or 0 then a 4-byte length; 2-byte type; payload), answered with a frame of the
    /// same type and payload. Each frame's sessionID header is printed.
    /// </summary>
    public class Server
    {
        readonly HttpListener listener = new HttpListener();
        readonly TextWriter log;
        public readonly ManualResetEventSlim Stopped = new ManualResetEventSlim();

        public Server(int port, TextWriter log)
        {
            this.log = log;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
            Stopped.Set();
        }

        void Serve()
        {
            while (!Stopped.IsSet)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    log.WriteLine("request failed: " + e.Message);
                }
                if (context.Request.Url.AbsolutePath == "/stop")
                {
                    Stop();
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            MemoryStream body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            byte[] frame = body.ToArray();
            string path = context.Request.Url.AbsolutePath;
            byte[] answer = new byte[0];
            if (path == "/report")
            {
                int header = HeaderLength(frame);
                log.WriteLine("error report:\n" + Encoding.UTF8.GetString(frame, header, frame.Length - header).TrimEnd('\0'));
            }
            else if (path != "/stop")
            {
                answer = Answer(frame);
                log.WriteLine("frame sessionID=" + context.Request.Headers["sessionID"] + " length=" + frame.Length + (answer == null ? " malformed" : ""));
            }
            context.Response.StatusCode = answer == null ? 400 : 200;
            answer = answer ?? new byte[0];
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        static int HeaderLength(byte[] frame)
        {
            return frame.Length >= 6 && frame[0] == 0 && frame[1] == 0 ? 6 : 2;
        }

        /// <summary>
        /// The reply to a message frame: a frame of the same type with the payload echoed, so the
        /// frame itself; null when its length does not match what was received.
        /// </summary>
        public static byte[] Answer(byte[] frame)
        {
            int header = HeaderLength(frame);
            if (frame.Length < header + 2)
            {
                return null;
            }
            int length = header == 2 ? (frame[0] << 8) | frame[1] : (frame[2] << 24) | (frame[3] << 16) | (frame[4] << 8) | frame[5];
            if (length != frame.Length)
            {
                return null;
            }
            return (byte[])frame.Clone();
        }
    }

    static class Program
    {
        /// <summary>GameServer PORT [SECONDS]: serves until POST /stop or SECONDS (default 300) pass.</summary>
        static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: GameServer PORT [SECONDS]");
                return 2;
            }
            int seconds = args.Length > 1 ? int.Parse(args[1]) : 300;
            TextWriter log = TextWriter.Synchronized(Console.Out);
            Server server = new Server(port, log);
            // Printed once listening, so a script that waits for this line can connect.
            log.WriteLine("GameServer: a plain stand-in for the game's server on http://127.0.0.1:" + port + "/ (frames echoed, error reports at /report printed, POST /stop ends it)");
            if (!server.Stopped.Wait(TimeSpan.FromSeconds(seconds)))
            {
                log.WriteLine("time limit reached");
                server.Stop();
            }
            return 0;
        }
    }
}
