// Replacement for the patch-notes server: serves, on the loopback address, a page holding the notes file between DADDYNOTESSTART and DADDYNOTESEND.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class PatchNotesServer : IDisposable
{
    readonly string file;
    readonly TcpListener listener;

    public PatchNotesServer(string file, int port = 0)
    {
        this.file = file;
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public int Port { get; }

    public string Url => "http://" + IPAddress.Loopback + ":" + Port;

    public async Task Serve(CancellationToken token)
    {
        using (token.Register(listener.Stop))
        {
            while (!token.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync(token);
                }
                catch (Exception) when (token.IsCancellationRequested)
                {
                    return;
                }
                _ = Task.Run(() => Answer(client));
            }
        }
    }

    void Answer(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine()))
            {
            }
            string status = "200 OK";
            string body;
            if (request[0] != "GET")
            {
                status = "405 Method Not Allowed";
                body = status;
            }
            else if (!File.Exists(file))
            {
                status = "404 Not Found";
                body = status;
            }
            else
            {
                body = "<html><body><pre>DADDYNOTESSTART" + File.ReadAllText(file) + "DADDYNOTESEND</pre></body></html>";
            }
            byte[] content = Encoding.UTF8.GetBytes(body);
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/html; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head);
            stream.Write(content);
        }
    }

    public void Dispose()
    {
        listener.Stop();
    }

    static async Task Main(string[] args)
    {
        string file = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PATCHNOTES_FILE") ?? Path.Combine(AppContext.BaseDirectory, "notes.json");
        string port = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("PATCHNOTES_PORT") ?? "5081";
        using CancellationTokenSource stop = new CancellationTokenSource();
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            stop.Cancel();
        };
        using PatchNotesServer server = new PatchNotesServer(Path.GetFullPath(file), int.Parse(port));
        Console.WriteLine("Serving " + file + " on " + server.Url);
        await server.Serve(stop.Token);
    }
}
