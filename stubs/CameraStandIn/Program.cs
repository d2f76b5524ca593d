// Stand-in for the cameras' network side: plays the camera of a socket brand on 127.0.0.1 with what the tester supplies.
// Usage: CameraStandIn <brand> <folder>      brands: TQ
//   <folder>/replies/<key>.txt  the replies to requests with that key; the key is the request text up to the first ':'
//                               (or the whole text), or its hex bytes ("0a 02 aa") when it holds control bytes. Each
//                               non-empty line is one reply, sent as is (without the line break); successive requests
//                               with that key take the lines in turn, starting again after the last. No file: no answer.
//   <folder>/events.txt         camera events, one a line as hex bytes ("0a 03 aa"), sent 1 s apart to each client of
//                               the event port after it connects; such lines typed on stdin go at once to every client.
//   <folder>/files/             served over HTTP (GET, HEAD) at APP_<BRAND>_FILE_BASE_URL (the app's setting for the
//                               file-list address), default http://127.0.0.1:80.
// TQ: TCP 8888 (commands and file list), TCP 8866 (button events), UDP 18889 (search). TQ requests carry no delimiter
// and each starts with "CMD_", so a chunk holding several is split before each "CMD_" not preceded by '_'.
// Prints "ready" once every port listens, then logs each request ("<port> < text"), reply ("<port> > text"),
// event and HTTP request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

static class Program
{
    internal static string Folder;
    static readonly Dictionary<string, int> Turns = new Dictionary<string, int>();
    static readonly List<Socket> EventClients = new List<Socket>();

    static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: CameraStandIn <brand> <folder>   (brands: TQ)");
            return 2;
        }
        Folder = Path.GetFullPath(args[1]);
        string brand = args[0].ToUpperInvariant();
        switch (brand)
        {
            case "TQ":
                ServeTcp(8888, new List<Socket>(), client => chunk => Answer(client, 8888, chunk));
                ServeTcp(8866, EventClients, client =>
                {
                    PlayEvents(client);
                    return chunk => Answer(client, 8866, chunk);
                });
                ServeUdp(18889, TQRequests);
                return ServeFiles("APP_" + brand + "_FILE_BASE_URL", line =>
                {
                    lock (EventClients)
                    {
                        foreach (Socket client in EventClients)
                            SendEvent(client, line);
                    }
                });
            case "JALVATOR":
                return Jalvator.Run();
            case "YJ":
                return YJ.Run();
            default:
                Console.Error.WriteLine("unknown brand " + args[0]);
                return 2;
        }
    }

    static IEnumerable<string> TQRequests(byte[] chunk)
    {
        if (chunk.Any(b => b < 0x20))
            return new[] { Hex(chunk) };
        return Regex.Split(Encoding.UTF8.GetString(chunk), "(?<!_)(?=CMD_)").Where(s => s.Length > 0);
    }

    static string Hex(byte[] bytes)
    {
        return string.Join(" ", bytes.Select(b => b.ToString("x2")));
    }

    // The next TQ reply for a request, or null when the tester gave none.
    static byte[] Reply(string request)
    {
        string reply = NextReply(request.Split(':')[0], ".txt", false);
        return reply == null ? null : Encoding.UTF8.GetBytes(reply);
    }

    // The next non-empty line of replies/<key><extension> (lines taken in turn per key), or null when there is none.
    internal static string NextReply(string key, string extension, bool trim)
    {
        string path = Path.Combine(Folder, "replies", key + extension);
        string[] lines = File.Exists(path) ? File.ReadAllLines(path).Select(l => trim ? l.Trim() : l).Where(l => l.Length > 0).ToArray() : new string[0];
        if (lines.Length == 0)
            return null;
        lock (Turns)
        {
            Turns.TryGetValue(key, out int turn);
            Turns[key] = turn + 1;
            return lines[turn % lines.Length];
        }
    }

    internal static void Accept(int port, Action<Socket> talk)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Background(() =>
        {
            while (true)
            {
                Socket client = listener.AcceptSocket();
                Background(() => talk(client));
            }
        });
    }

    // Each client is kept in clients while connected; every chunk it sends goes to the handler that start gives for it.
    internal static void ServeTcp(int port, List<Socket> clients, Func<Socket, Action<byte[]>> start)
    {
        Accept(port, client =>
        {
            Console.WriteLine(port + " connected " + client.RemoteEndPoint);
            lock (clients)
                clients.Add(client);
            Action<byte[]> received = start(client);
            try
            {
                byte[] buffer = new byte[8192];
                int n;
                while ((n = client.Receive(buffer)) > 0)
                    received(buffer.Take(n).ToArray());
            }
            catch (Exception e)
            {
                Console.WriteLine(port + " " + e.Message);
            }
            lock (clients)
                clients.Remove(client);
            client.Close();
            Console.WriteLine(port + " closed");
        });
    }

    static void PlayEvents(Socket client)
    {
        string file = Path.Combine(Folder, "events.txt");
        if (!File.Exists(file))
            return;
        string[] lines = File.ReadAllLines(file).Where(l => l.Trim().Length > 0).ToArray();
        Background(() =>
        {
            foreach (string line in lines)
            {
                Thread.Sleep(1000);
                SendEvent(client, line);
            }
        });
    }

    static void Answer(Socket client, int port, byte[] chunk)
    {
        foreach (string request in TQRequests(chunk))
        {
            Console.WriteLine(port + " < " + request);
            byte[] reply = Reply(request);
            if (reply != null)
            {
                client.Send(reply);
                Console.WriteLine(port + " > " + Encoding.UTF8.GetString(reply));
                // The protocol has no delimiter either way: the pause lets each reply arrive on its own.
                Thread.Sleep(50);
            }
        }
    }

    static void SendEvent(Socket client, string hexLine)
    {
        try
        {
            client.Send(Convert.FromHexString(hexLine.Replace(" ", "").Trim()));
            Console.WriteLine("event > " + hexLine.Trim());
        }
        catch (Exception e)
        {
            Console.WriteLine("event " + hexLine.Trim() + ": " + e.Message);
        }
    }

    static void ServeUdp(int port, Func<byte[], IEnumerable<string>> requests)
    {
        UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
        Background(() =>
        {
            while (true)
            {
                IPEndPoint sender = null;
                byte[] datagram = udp.Receive(ref sender);
                foreach (string request in requests(datagram))
                {
                    Console.WriteLine(port + "/udp < " + request);
                    byte[] reply = Reply(request);
                    if (reply != null)
                    {
                        udp.Send(reply, reply.Length, sender);
                        Console.WriteLine(port + "/udp > " + Encoding.UTF8.GetString(reply));
                    }
                }
            }
        });
    }

    // Serves <folder>/files over HTTP at the address in the given setting, prints "ready", hands each line of standard
    // input to input (if given), and then keeps running.
    internal static int ServeFiles(string setting, Action<string> input)
    {
        HttpListener http = new HttpListener();
        http.Prefixes.Add((Environment.GetEnvironmentVariable(setting) ?? "http://127.0.0.1:80").TrimEnd('/') + "/");
        http.Start();
        Background(() =>
        {
            while (true)
            {
                HttpListenerContext context = http.GetContext();
                Background(() => ServeFile(context));
            }
        });
        Console.WriteLine("ready");
        string line;
        while (input != null && (line = Console.ReadLine()) != null)
            input(line);
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }

    static void ServeFile(HttpListenerContext context)
    {
        HttpListenerResponse response = context.Response;
        string urlPath = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
        string path = Path.Combine(Folder, "files", urlPath.TrimStart('/'));
        try
        {
            if (!File.Exists(path))
            {
                response.StatusCode = 404;
            }
            else
            {
                using (FileStream file = File.OpenRead(path))
                {
                    response.ContentLength64 = file.Length;
                    if (context.Request.HttpMethod != "HEAD")
                        file.CopyTo(response.OutputStream);
                }
            }
            Console.WriteLine("http " + context.Request.HttpMethod + " " + urlPath + " " + response.StatusCode);
        }
        catch (Exception e)
        {
            Console.WriteLine("http " + urlPath + ": " + e.Message);
        }
        response.Close();
    }

    internal static void Background(Action action)
    {
        new Thread(() => action()) { IsBackground = true }.Start();
    }
}
