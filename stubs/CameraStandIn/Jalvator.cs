// Stand-in for the Jalvator dash camera's network side: plays the camera on 127.0.0.1 with what the tester supplies.
// Usage: CameraStandIn Jalvator <folder>
//   <folder>/replies/<msg_id>.json  the replies to requests with that msg_id: each non-empty line is one JSON reply, sent
//                                   as is; successive requests with that id take the lines in turn, starting again after
//                                   the last. No file: no answer. (Replies carry no token; the session token is the
//                                   start-session reply's "param", written by the tester.)
//   <folder>/thumbs/<file name>     for a thumbnail request (1025) naming that file in its "param", these bytes go on
//                                   the data socket before the reply; no such file: none go.
//   <folder>/files/                 served over HTTP (GET, HEAD) at APP_JALVATOR_BASE_URL (the app's setting for the
//                                   camera's file address), default http://127.0.0.1:80.
//   standard input                  each line (a notification, e.g. {"msg_id":7,"type":"event_record_end","param":"..."})
//                                   goes at once to every command client.
// TCP 7878: commands, JSON objects back to back with no delimiter (split by matching braces). TCP 8787: data.
// Prints "ready" once every port listens, then logs each request ("7878 < json"), reply, data and HTTP request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using static Program;

static class Jalvator
{
    static readonly List<Socket> CmdClients = new List<Socket>();
    static readonly List<Socket> DatClients = new List<Socket>();

    public static int Run()
    {
        ServeTcp(7878, CmdClients, Commands);
        ServeTcp(8787, DatClients, client => chunk => Console.WriteLine("8787 < " + chunk.Length + " bytes"));
        return ServeFiles("APP_JALVATOR_BASE_URL", line =>
        {
            if (line.Trim().Length > 0)
                SendAll(CmdClients, Encoding.UTF8.GetBytes(line.Trim()), "7878 > " + line.Trim());
        });
    }

    static Action<byte[]> Commands(Socket client)
    {
        StringBuilder pending = new StringBuilder();
        int depth = 0;
        bool inString = false, escaped = false;
        return chunk =>
        {
            foreach (char c in Encoding.UTF8.GetString(chunk))
            {
                if (depth == 0 && c != '{')
                    continue;
                pending.Append(c);
                if (inString)
                {
                    if (escaped) escaped = false;
                    else if (c == '\\') escaped = true;
                    else if (c == '"') inString = false;
                }
                else if (c == '"') inString = true;
                else if (c == '{') depth++;
                else if (c == '}' && --depth == 0)
                {
                    Request(client, pending.ToString());
                    pending.Clear();
                }
            }
        };
    }

    static void Request(Socket client, string json)
    {
        Console.WriteLine("7878 < " + json);
        string id, param = null;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                id = doc.RootElement.GetProperty("msg_id").GetRawText();
                if (doc.RootElement.TryGetProperty("param", out JsonElement p) && p.ValueKind == JsonValueKind.String)
                    param = p.GetString();
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("7878 unreadable request: " + e.Message);
            return;
        }
        string thumb = id == "1025" && param != null ? Path.Combine(Folder, "thumbs", Path.GetFileName(param)) : null;
        if (thumb != null && File.Exists(thumb))
            SendAll(DatClients, File.ReadAllBytes(thumb), "8787 > " + thumb);
        string reply = NextReply(id, ".json", true);
        if (reply == null)
            return;
        client.Send(Encoding.UTF8.GetBytes(reply));
        Console.WriteLine("7878 > " + reply);
    }

    static void SendAll(List<Socket> clients, byte[] bytes, string log)
    {
        lock (clients)
        {
            foreach (Socket client in clients)
            {
                try
                {
                    client.Send(bytes);
                    Console.WriteLine(log);
                }
                catch (Exception e)
                {
                    Console.WriteLine(log + ": " + e.Message);
                }
            }
        }
    }
}
