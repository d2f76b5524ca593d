// Stand-in for the RZ camera's plugin, the app's USB link to the camera (outside code). It logs each request text
// RZService sends and answers it only with what the tester puts in the folder $RZ_REPLY_DIR, named by the
// request's cmdseq: <cmdseq>.txt goes back as is as the reply, then <cmdseq>.report.txt, if there, as a report.
// A request with no such file gets no answer; nothing is invented. Answers go at once to the receivers given to
// Open, on the sender's thread, and the name of each file sent is logged.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class RZPlugin
{
    static Action<byte[]> s_OnResponse;
    static Action<byte[]> s_OnReport;

    public static void Open(Action<byte[]> onResponse, Action<byte[]> onReport)
    {
        s_OnResponse = onResponse;
        s_OnReport = onReport;
    }

    public static void Send(string text)
    {
        Debug.Log("RZ plugin stand-in < " + text.TrimEnd().Replace("\r\n", " | "));
        string dir = Environment.GetEnvironmentVariable("RZ_REPLY_DIR");
        string seq = text.Split("\r\n").FirstOrDefault(l => l.StartsWith("cmdseq:"))?.Substring("cmdseq:".Length);
        if (string.IsNullOrEmpty(dir) || seq == null)
            return;
        string reply = Path.Combine(dir, seq + ".txt");
        if (File.Exists(reply))
            Answer(s_OnResponse, reply);
        string report = Path.Combine(dir, seq + ".report.txt");
        if (File.Exists(report))
            Answer(s_OnReport, report);
    }

    static void Answer(Action<byte[]> receiver, string file)
    {
        Debug.Log("RZ plugin stand-in > " + Path.GetFileName(file));
        receiver?.Invoke(File.ReadAllBytes(file));
    }
}
