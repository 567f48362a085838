using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

// A small FTP server on 127.0.0.1 (a free port) serving the folder Root, for CommonUtils.UploadFile: one client at a
// time, passive mode, the commands FtpWebRequest sends for STOR, RENAME and DELE.
sealed class FtpServer : IDisposable
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly Thread thread;
    public readonly string Root;

    public FtpServer(string root)
    {
        Root = root;
        listener.Start();
        thread = new Thread(Serve) { IsBackground = true };
        thread.Start();
    }

    public string Host { get { return "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public void Dispose()
    {
        listener.Stop();
        thread.Join(2000);
    }

    void Serve()
    {
        try
        {
            while (true)
                using (TcpClient client = listener.AcceptTcpClient())
                    Session(client);
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
        catch (InvalidOperationException) { }   // stopped between two accepts
    }

    void Session(TcpClient client)
    {
        client.ReceiveTimeout = 5000;
        var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
        var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
        TcpListener passive = null;
        string cwd = "/", renameFrom = null;
        writer.WriteLine("220 ready");
        try
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                int space = line.IndexOf(' ');
                string cmd = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
                string arg = space < 0 ? "" : line.Substring(space + 1);
                string path = arg.StartsWith("/") ? arg : cwd.TrimEnd('/') + "/" + arg;
                string local = Path.Combine(Root, path.TrimStart('/'));
                switch (cmd)
                {
                    case "USER": writer.WriteLine("331 password please"); break;
                    case "PASS": writer.WriteLine("230 logged in"); break;
                    case "PWD": writer.WriteLine("257 \"" + cwd + "\""); break;
                    case "CWD":
                        if (Directory.Exists(local)) { cwd = path; writer.WriteLine("250 ok"); }
                        else writer.WriteLine("550 no such folder");
                        break;
                    case "TYPE": writer.WriteLine("200 ok"); break;
                    case "PASV":
                        passive?.Stop();
                        passive = new TcpListener(IPAddress.Loopback, 0);
                        passive.Start();
                        int port = ((IPEndPoint)passive.LocalEndpoint).Port;
                        writer.WriteLine("227 Entering Passive Mode (127,0,0,1," + (port >> 8) + "," + (port & 255) + ")");
                        break;
                    case "STOR":
                        if (passive == null || !Directory.Exists(Path.GetDirectoryName(local))) { writer.WriteLine("550 cannot store"); break; }
                        writer.WriteLine("150 send it");
                        using (TcpClient data = passive.AcceptTcpClient())
                        using (FileStream file = File.Create(local))
                            data.GetStream().CopyTo(file);
                        passive.Stop();
                        passive = null;
                        writer.WriteLine("226 stored");
                        break;
                    case "RNFR":
                        renameFrom = File.Exists(local) ? local : null;
                        writer.WriteLine(renameFrom != null ? "350 ready for RNTO" : "550 no such file");
                        break;
                    case "RNTO":
                        if (renameFrom == null) { writer.WriteLine("503 RNFR first"); break; }
                        File.Move(renameFrom, local, true);
                        renameFrom = null;
                        writer.WriteLine("250 renamed");
                        break;
                    case "DELE":
                        if (File.Exists(local)) { File.Delete(local); writer.WriteLine("250 deleted"); }
                        else writer.WriteLine("550 no such file");
                        break;
                    case "QUIT": writer.WriteLine("221 bye"); return;
                    default: writer.WriteLine("502 not implemented"); break;
                }
            }
        }
        catch (IOException) { }
        finally
        {
            passive?.Stop();
        }
    }
}
