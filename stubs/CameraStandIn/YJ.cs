// Stand-in for the YJ camera's network side: plays the camera on 127.0.0.1 with what the tester supplies.
// Usage: CameraStandIn YJ <folder>
//   <folder>/replies/<cmdseq>.txt  the reply to every request carrying that cmdseq (7 keepalive, 11 card capacity,
//                                  17 file list, 21 delete, 29 format): the file's bytes, sent as is (write the
//                                  protocol's "\r\n" line ends yourself). No file: no answer.
//   <folder>/files/                served over HTTP (GET, HEAD with Content-Length) at APP_YJ_BASE_URL (the app's
//                                  setting for the camera's file address), default http://127.0.0.1:80; the app asks
//                                  for mmc/DCIM/100CVR/Photo/<name>, mmc/DCIM/100CVR/Video/<name> and the video
//                                  thumbnails mmc/DCIM/100CVR/Video/.<name without extension>.jpg.
// TCP 8889: one request per connection; the reply (if any) is written, then the connection is closed.
// Prints "ready" once both listen, then logs each request ("8889 < text"), reply ("8889 > text") and HTTP request.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using static Program;

static class YJ
{
    public static int Run()
    {
        Accept(8889, Talk);
        return ServeFiles("APP_YJ_BASE_URL", null);
    }

    static void Talk(Socket client)
    {
        try
        {
            byte[] buffer = new byte[8192];
            int n = client.Receive(buffer);
            string request = Encoding.UTF8.GetString(buffer, 0, n);
            Console.WriteLine("8889 < " + request.Replace("\r\n", "\\r\\n"));
            Match seq = Regex.Match(request, @"cmdseq:(\d+)");
            string path = Path.Combine(Folder, "replies", seq.Groups[1].Value + ".txt");
            if (seq.Success && File.Exists(path))
            {
                byte[] reply = File.ReadAllBytes(path);
                client.Send(reply);
                Console.WriteLine("8889 > " + Encoding.UTF8.GetString(reply).Replace("\r\n", "\\r\\n"));
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("8889 " + e.Message);
        }
        client.Close();
    }
}
