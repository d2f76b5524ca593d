// Stand-in for the upload server: the /api/pano/* endpoints PISectionUploadManager posts to and the version document
// ServerVersionCheck reads. An HttpListener on 127.0.0.1 that stores what is posted under a folder and serves that
// folder's files to GET (the tester writes version.json there). Usage: UploadServer <port> [folder, default upload-data]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
string root = Path.GetFullPath(args.Length > 1 ? args[1] : "upload-data");
Directory.CreateDirectory(root);
var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("upload server on http://127.0.0.1:" + port + "/ storing under " + root);
while (true)
{
    HttpListenerContext ctx = listener.GetContext();
    try
    {
        Handle(ctx);
    }
    catch (Exception e)
    {
        Console.Error.WriteLine(e);
        Send(ctx, 500, Encoding.UTF8.GetBytes(e.Message), "text/plain");
    }
}

void Handle(HttpListenerContext ctx)
{
    HttpListenerRequest req = ctx.Request;
    string path = req.Url.AbsolutePath, server = req.Url.GetLeftPart(UriPartial.Authority);
    Console.WriteLine(req.HttpMethod + " " + path);
    if (req.HttpMethod == "GET")
    {
        string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/')));
        if (file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file))
            Send(ctx, 200, File.ReadAllBytes(file), file.EndsWith(".json") ? "application/json" : "application/octet-stream");
        else
            Send(ctx, 404, Encoding.UTF8.GetBytes("not found"), "text/plain");
        return;
    }
    Dictionary<string, byte[]> form = ReadForm(req);
    string F(string name) => form.TryGetValue(name, out byte[] v) ? Encoding.UTF8.GetString(v) : "";
    string hash = F("hash"), ext = F("ext");
    bool named = Regex.IsMatch(hash, "^[0-9A-Za-z]+$") && Regex.IsMatch(ext, "^[0-9A-Za-z]+$");
    string stored = Path.Combine(root, "files", hash + "." + ext), url = server + "/files/" + hash + "." + ext;
    switch (path)
    {
        case "/api/pano/gettime":
            Json(ctx, new { status = 0, time = DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
            break;
        case "/api/pano/file":
            if (!named)
                Json(ctx, new { status = 1, msg = "hash and ext are required" });
            else if (File.Exists(stored))
                Json(ctx, new { status = 0, complete = 1, url });
            else
                Json(ctx, new { status = 0, complete = 0, chunk = ChunksHeld(hash) });
            break;
        case "/api/pano/upload":
            if (!named || !int.TryParse(F("chunk"), out int chunk) || !int.TryParse(F("chunks"), out int chunks) || chunk < 0 || chunk >= chunks || !form.ContainsKey("file"))
            {
                Json(ctx, new { status = 1, msg = "hash, ext, chunk < chunks and file are required" });
                break;
            }
            string parts = Path.Combine(root, "parts", hash);
            Directory.CreateDirectory(parts);
            File.WriteAllBytes(Path.Combine(parts, chunk.ToString()), form["file"]);
            if (ChunksHeld(hash) < chunks)
            {
                Json(ctx, new { status = 0, complete = 0, chunk = ChunksHeld(hash) });
                break;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(stored));
            using (FileStream whole = File.Create(stored))
                for (int i = 0; i < chunks; i++)
                    whole.Write(File.ReadAllBytes(Path.Combine(parts, i.ToString())));
            Directory.Delete(parts, true);
            Json(ctx, new { status = 0, complete = 1, url });
            break;
        case "/api/pano/share":
        case "/api/pano/supplement":
            bool share = path.EndsWith("share");
            string resource = F("resource"), shares = Path.Combine(root, "shares");
            string known = resource.StartsWith(server + "/files/") ? Path.Combine(root, "files", Path.GetFileName(resource)) : "";
            if (!File.Exists(known) || !share && !File.Exists(Path.Combine(shares, F("shareid") + ".json")))
            {
                Json(ctx, new { status = 2, msg = share ? "resource is not stored here" : "unknown resource or shareid" });
                break;
            }
            Directory.CreateDirectory(shares);
            string id = share ? (Directory.GetFiles(shares, "*.json").Length + 1).ToString() : F("shareid") + "-" + Guid.NewGuid().ToString("N");
            var record = new Dictionary<string, string>();
            foreach (string key in form.Keys)
                record[key] = F(key);
            File.WriteAllText(Path.Combine(shares, id + (share ? ".json" : ".supplement")), JsonSerializer.Serialize(record));
            if (share)
                Json(ctx, new { status = 0, ready = "true", url = server + "/shares/" + id + ".json", pic = F("thumb") });
            else
                Json(ctx, new { status = 0 });
            break;
        default:
            Send(ctx, 404, Encoding.UTF8.GetBytes("not found"), "text/plain");
            break;
    }
}

// Chunks 0, 1, ... held without a gap: the chunk to resume from.
int ChunksHeld(string hash)
{
    int n = 0;
    while (File.Exists(Path.Combine(root, "parts", hash, n.ToString())))
        n++;
    return n;
}

// Text fields of a url-encoded form, or text and file fields of a multipart/form-data body.
Dictionary<string, byte[]> ReadForm(HttpListenerRequest req)
{
    var body = new MemoryStream();
    req.InputStream.CopyTo(body);
    byte[] b = body.ToArray();
    var form = new Dictionary<string, byte[]>();
    string type = req.ContentType ?? "";
    int bi = type.IndexOf("boundary=");
    if (bi < 0)
    {
        foreach (string pair in Encoding.UTF8.GetString(b).Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Replace('+', ' ').Split('=', 2);
            form[Uri.UnescapeDataString(kv[0])] = Encoding.UTF8.GetBytes(kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "");
        }
        return form;
    }
    byte[] delim = Encoding.ASCII.GetBytes("--" + type.Substring(bi + 9).Split(';')[0].Trim().Trim('"'));
    int pos = Find(b, delim, 0);
    while (pos >= 0 && pos + delim.Length + 2 <= b.Length && b[pos + delim.Length] != '-')
    {
        int start = pos + delim.Length + 2, next = Find(b, delim, start), headEnd = Find(b, "\r\n\r\n"u8.ToArray(), start);
        if (next < 0 || headEnd < 0 || headEnd > next)
            break;
        Match name = Regex.Match(Encoding.UTF8.GetString(b, start, headEnd - start), "name=\"([^\"]*)\"");
        form[name.Groups[1].Value] = b[(headEnd + 4)..(next - 2)];
        pos = next;
    }
    return form;
}

int Find(byte[] b, byte[] pattern, int from)
{
    int i = b.AsSpan(from).IndexOf(pattern);
    return i < 0 ? -1 : i + from;
}

void Json(HttpListenerContext ctx, object reply) => Send(ctx, 200, JsonSerializer.SerializeToUtf8Bytes(reply), "application/json");

void Send(HttpListenerContext ctx, int code, byte[] data, string contentType)
{
    ctx.Response.StatusCode = code;
    ctx.Response.ContentType = contentType;
    ctx.Response.ContentLength64 = data.Length;
    ctx.Response.OutputStream.Write(data);
    ctx.Response.Close();
}
