/*
 * Drives the USB build through sharing, sectioned upload, the server version check and the
 * RALSADEX viewer, against an HttpListener on a free loopback port that stands in for the upload
 * server. Each ShareTests instance creates that server, points the app at it through environment
 * variables and collects engine log messages; Dispose undoes all three. BootUsb boots the build
 * and installs prefabs that Make fills by reflection. Until then steps the engine while listener
 * threads answer, and the tests check what the server recorded through Posted, the toast text,
 * dialogs and the log. RalsadexPlayerTests drives the viewer's player through Program.Deliver
 * messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using CoreFramework;
using HardwareInterface;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Share, upload, server version check and the RALSADEX viewer, on the USB build (the one with the version check),
// against an upload server on 127.0.0.1 made here.
public class ShareTests : EngineTest
{
    // Answers as the upload server does (stubs/UploadServer): chunks held per hash, complete once all are held. The
    // reply "drop" stops it (the connection is lost) until Restart.
    sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Keys of the form "hash/chunk" for every chunk Normal has accepted. Normal reads and
        /// writes it only while OnRequest holds the requests lock.
        /// </summary>
        readonly HashSet<string> held = new HashSet<string>();
        /// <summary>
        /// Every request in arrival order, with its raw form bytes. It is locked on itself because
        /// OnRequest runs on listener threads while the test thread calls Posted.
        /// </summary>
        readonly List<(string path, Dictionary<string, byte[]> form)> requests = new List<(string, Dictionary<string, byte[]>)>();
        public readonly string Url;
        /// <summary>
        /// Receives the path and the form fields decoded as UTF-8. Null becomes a 404 and "drop"
        /// stops the listener. Tests swap it to inject refusals and fall back to Normal for other
        /// paths.
        /// </summary>
        public Func<string, Dictionary<string, string>, string> Answer;

        public Server()
        {
            // Binding port 0 lets the OS pick a free port. The probe is stopped before the
            // HttpListener claims that port.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0).Also(l => l.Start());
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end with "/".
            listener.Prefixes.Add(Url + "/");
            Restart();
            Answer = Normal;
        }

        /// <summary>
        /// Starts the listener and arms the first accept. After a "drop" has stopped it, calling
        /// this again is the only way to accept requests.
        /// </summary>
        public void Restart() { listener.Start(); listener.BeginGetContext(OnRequest, null); }
        public void Dispose() => listener.Close();
        /// <summary>
        /// Returns a new list built under the lock, so the caller can enumerate it while more
        /// requests arrive.
        /// </summary>
        public List<Dictionary<string, byte[]>> Posted(string path) { lock (requests) return requests.Where(r => r.path == path).Select(r => r.form).ToList(); }

        public string Normal(string path, Dictionary<string, string> f)
        {
            // Gives the first chunk index not yet held for the hash. For example, with chunks 0
            // and 1 held it returns 2. Only indices below 1000 are searched.
            int Held(string hash) => Enumerable.Range(0, 1000).First(i => !held.Contains(hash + "/" + i));
            switch (path)
            {
                case "/online": return "ok";
                case "/api/pano/gettime": return "{\"status\":0,\"time\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "}";
                // The file query never reports complete. It names the chunk the client should
                // resume from.
                case "/api/pano/file": return "{\"status\":0,\"complete\":0,\"chunk\":" + Held(f["hash"]) + "}";
                case "/api/pano/upload":
                    held.Add(f["hash"] + "/" + f["chunk"]);
                    // Records the chunk, then reports complete once the first missing index
                    // reaches the chunk count. With chunks=3 and 0, 1, 2 held, Held gives 3, which
                    // is not below 3, so the reply carries the url files/hash.ext.
                    return Held(f["hash"]) < int.Parse(f["chunks"]) ? "{\"status\":0,\"complete\":0}"
                        : "{\"status\":0,\"complete\":1,\"url\":\"" + Url + "/files/" + f["hash"] + "." + f["ext"] + "\"}";
                case "/api/pano/share": return "{\"status\":0,\"ready\":\"true\",\"url\":\"" + Url + "/shares/1\",\"pic\":\"\"}";
                default: return null;
            }
        }

        void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            // Re-arms the accept before answering so the next request is taken meanwhile. After
            // Close or Stop, EndGetContext throws and the callback returns, which ends the loop.
            try { ctx = listener.EndGetContext(ar); listener.BeginGetContext(OnRequest, null); }
            catch (Exception) { return; }
            // Latin-1 maps each byte to one char, so multipart file bytes survive the round trip
            // through a string.
            var form = ReadForm(ctx.Request.ContentType ?? "", new StreamReader(ctx.Request.InputStream, Encoding.Latin1).ReadToEnd());
            string reply;
            lock (requests)
            {
                requests.Add((ctx.Request.Url.AbsolutePath, form));
                // The request is recorded before Answer runs, so a request answered with "drop"
                // still appears in Posted. Answers run one at a time under the lock.
                reply = Answer(ctx.Request.Url.AbsolutePath, form.ToDictionary(kv => kv.Key, kv => Encoding.UTF8.GetString(kv.Value)));
            }
            // No reply is written, so the client sees its connection lost, and later requests fail
            // until Restart.
            if (reply == "drop")
                listener.Stop();
            else
                ctx.Response.Also(r => r.StatusCode = reply == null ? 404 : 200).Close(Encoding.UTF8.GetBytes(reply ?? "not found"), false);
        }

        // The fields of a url-encoded or a multipart/form-data body (read as Latin-1, so bytes stay bytes).
        static Dictionary<string, byte[]> ReadForm(string type, string body)
        {
            // Takes the boundary from the Content-Type, quoted or not.
            Match b = Regex.Match(type, "boundary=\"?([^\";]+)");
            // With no boundary the body is read as url-encoded: pairs split on '&' and '=', both
            // sides unescaped, and values stored as UTF-8 bytes.
            if (!b.Success)
                return body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('='))
                    .ToDictionary(kv => Uri.UnescapeDataString(kv[0]), kv => Encoding.UTF8.GetBytes(Uri.UnescapeDataString(kv[1])));
            // Splitting on "--boundary" keeps only parts with a blank line between headers and
            // body, which drops the empty lead and the closing "--". Each value is the text after
            // that blank line minus the two chars of the CRLF before the next boundary, turned
            // back into bytes through Latin-1.
            return body.Split("--" + b.Groups[1].Value).Where(p => p.Contains("\r\n\r\n")).ToDictionary(
                p => Regex.Match(p, "name=\"([^\"]*)\"").Groups[1].Value, p => Encoding.Latin1.GetBytes(p.Substring(p.IndexOf("\r\n\r\n") + 4)[..^2]));
        }
    }

    // The native dialog stand-in reads the process environment, which Environment.SetEnvironmentVariable leaves alone.

    readonly Server server = new Server();
    readonly List<string> log = new List<string>();
    /// <summary>
    /// Title of the toast view that BootUsb creates. Tests wait for it to become non-empty.
    /// </summary>
    Text toast;

    public ShareTests()
    {
        // Read by the app for the share server and the internet check. They are set before any
        // test boots the build.
        Environment.SetEnvironmentVariable("APP_SHARESERVER", server.Url);
        Environment.SetEnvironmentVariable("APP_INTERNETCHECKURL", server.Url + "/online");
        Engine.LogMessage += OnLog;
    }

    void OnLog(string type, string message) { lock (log) log.Add(message); }
    public override void Dispose()
    {
        // Unsubscribed before the engine is torn down, so teardown logging is not collected.
        Engine.LogMessage -= OnLog;
        base.Dispose();
        server.Dispose();
        Environment.SetEnvironmentVariable("APP_SHARESERVER", null);
        Environment.SetEnvironmentVariable("APP_INTERNETCHECKURL", null);
        // Cleared through setenv, the same native call the tests use to set it.
        setenv("IPCAMERA_SELECT_DIR", "", 1);
    }

    // A component as a scene holds it (a prefab when parent is null): each empty public UI field gets a child with
    // that component, the app's own classes filled the same way two levels deep.
    static T Make<T>(Transform parent) where T : Component => (T)Make(typeof(T), parent ?? Engine.PrefabRoot, typeof(T).Name, 0);

    /// <summary>
    /// At depth 0 the object gets a RectTransform, as a UI root does. Nested children are added
    /// under their parent without one.
    /// </summary>
    static Component Make(Type type, Transform parent, string name, int depth)
    {
        var go = new GameObject(name);
        if (depth == 0)
            go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        // List views and DropDownControl get a ScrollRectEx or Dropdown on the same object before
        // the component itself is added.
        if (typeof(PIFileListView).IsAssignableFrom(type) || type == typeof(DropDownControl))
            go.AddComponent(type == typeof(DropDownControl) ? typeof(Dropdown) : typeof(ScrollRectEx));
        // GetComponent runs first, so a type already present is not added twice. For
        // Make<RectTransform> at depth 0 the RectTransform just added is returned.
        Component c = go.GetComponent(type) ?? go.AddComponent(type);
        // Equals(null) also treats Unity objects that compare equal to null as empty, not just C#
        // nulls.
        foreach (FieldInfo f in type.GetFields().Where(f => !f.IsStatic && !f.IsDefined(typeof(HideInInspector)) && (f.GetValue(c) == null || f.GetValue(c).Equals(null))))
        {
            if (f.FieldType == typeof(GameObject))
                f.SetValue(c, new GameObject(f.Name).Also(g => g.transform.SetParent(go.transform, false)));
            else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && (f.FieldType.Assembly != typeof(ShareUtil).Assembly || depth < 2))
                f.SetValue(c, Make(f.FieldType, go.transform, f.Name, depth + 1));
        }
        return c;
    }

    // The USB build with the share panel, dialog, upload view and toast prefabs of the scene.
    void BootUsb()
    {
        // Each Make(null) below builds a prefab under Engine.PrefabRoot, and the managers
        // instantiate from it.
        Boot("USB");
        PIConfirmMessageViewManager.Instance._Prefab = Make<PIConfirmMessageView>(null).gameObject;
        PIZMConfirmMessageViewManager.Instance._Prefab = Make<PIZMConfirmMessageView>(null).gameObject;
        PIShareManager.Instance._viewPrefab = Make<PIShareView>(null).gameObject;
        PIShareManager.Instance.maskObj = new GameObject("mask");
        // The upload view's prefab is only a bare RectTransform object.
        UploadView.Instance._UploadPre = Make<RectTransform>(null).gameObject;
        toast = new GameObject("title").AddComponent<Text>();
        // The toast needs an Animation alongside it. Its single title is the Text the tests watch.
        new GameObject("Toast").Also(g => g.AddComponent<Animation>()).AddComponent<PIToastView>().mTitle = new[] { toast };
    }

    // Frames until done; the clock runs at most 4 times faster than the engine's, so that replies beat the app's timeouts.
    static bool Until(Func<bool> done, int frames = 600, float dt = 1f / 60)
    {
        // Each frame steps the engine by dt, then sleeps (int)(dt*250)+1 ms. For dt = 1/60 that is
        // 5 ms of wall time per 16.7 ms of engine time. The final done() reports false if frames
        // ran out.
        for (int i = 0; i < frames && !done(); i++, System.Threading.Thread.Sleep((int)(dt * 250) + 1))
            Engine.Step(dt);
        return done();
    }

    /// <summary>
    /// Writes into the local device's media folder and rescans it. Single fails unless the rescan
    /// lists exactly one file with that name.
    /// </summary>
    static RawFile LocalFile(string name, byte[] data)
    {
        var local = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService();
        File.WriteAllBytes(local.GetMediaPath(name), data);
        local.CheckLocalFiles();
        return local.GetFiles(RawFile.LocationFlags.Local, RawFile.FileType.VideoAndPhoto).Single(f => f.getName() == name);
    }

    static string Text(string key) => LocalizationConfig.Instance.GetStringByName(key);
    /// <summary>
    /// A fixed pattern, (i*7) truncated to a byte, so reassembled uploads can be compared byte for
    /// byte.
    /// </summary>
    static byte[] Bytes(int n) => Enumerable.Range(0, n).Select(i => (byte)(i * 7)).ToArray();
    static string Field(Dictionary<string, byte[]> form, string name) => Encoding.UTF8.GetString(form[name]);
    /// <summary>
    /// FindObjectOfType returns null while no panel or dialog exists, which is what the tests poll
    /// on.
    /// </summary>
    static PIShareView Panel() => UnityEngine.Object.FindObjectOfType<PIShareView>();
    static PIConfirmMessageView Dialog() => UnityEngine.Object.FindObjectOfType<PIConfirmMessageView>();

    // Share -> internet check -> panel -> platform button -> upload in 200 KiB sections -> share link -> share SDK.
    [Fact]
    public void PhotoSharedToAnInternalPlatformIsUploadedInSectionsThenHandedToTheShareSdk()
    {
        BootUsb();
        // 500 KiB is 512000 bytes.
        byte[] photo = Bytes(500 * 1024);
        PIShareManager.Instance.Share(LocalFile("2024-01-02-03-04-05.jpg", photo));
        Assert.True(Until(() => PIShareManager.Instance.IsShow()));
        Panel().wxBtn.onClick.Invoke();
        Assert.True(Until(() => toast.text != ""));
        Assert.Equal(Text("view_warning_share_succeed"), toast.text);
        var chunks = server.Posted("/api/pano/upload");
        // With 204800-byte sections, 512000 splits into 204800 + 204800 + 102400.
        Assert.Equal(new[] { 204800, 204800, 102400 }, chunks.Select(c => c["file"].Length));
        Assert.Equal(photo, chunks.SelectMany(c => c["file"]).ToArray());
        // The hash field carries the lowercase hex MD5 of the whole file, not of one chunk.
        Assert.Equal(Convert.ToHexString(System.Security.Cryptography.MD5.HashData(photo)).ToLowerInvariant(), Field(chunks[0], "hash"));
        Assert.Equal("picture_2", Field(server.Posted("/api/pano/share")[0], "type"));
        Assert.Contains(log, m => m.StartsWith("Social.UMengShare") && m.Contains("WEIXIN " + server.Url + "/shares/1"));
    }

    // From the player holding the video: the panel opens after the 10 s thumbnail wait; the upload starts once the
    // player has reloaded the video.
    [Fact]
    public void VideoSharedToAnInternalPlatformIsUploadedOnceThePlayerHasReloadedIt()
    {
        BootUsb();
        RawFile video = LocalFile("2024-01-02-03-04-06.mp4", Bytes(1000));
        DecoderManager.Instance.StartVideoFileDecoder();
        // The video is loaded into the player decoder before sharing, so the share starts from a
        // playing file.
        DecoderManager.Instance.GetCurrentPlayerDecoder().Load(video.getLocation());
        PIShareManager.Instance.Share(video);
        // 60 frames of 0.5 s give 30 s of engine time, longer than the thumbnail wait.
        Assert.True(Until(() => PIShareManager.Instance.IsShow(), 60, 0.5f));
        // A thumbnail that comes after the wait starts no second internet check.
        PIShareManager.Instance.OnThumbnailFileReady(Path.Combine(Root, "late.jpg"));
        Frames(30);
        // Only the one internet check from opening the panel was recorded.
        Assert.Single(server.Posted("/online"));
        Panel().wxCircleBtn.onClick.Invoke();
        Assert.True(Until(() => toast.text != ""));
        Assert.Equal(Text("view_warning_share_succeed"), toast.text);
        // 1000 bytes fit in one 200 KiB section, so there is a single upload request.
        Assert.Equal(Bytes(1000), server.Posted("/api/pano/upload").Single()["file"]);
        Assert.Equal("video_2", Field(server.Posted("/api/pano/share")[0], "type"));
    }

    [Fact]
    public void FacebookGetsTheNativeShareOfACachedCopyAndTheGalleryButtonSavesACopy()
    {
        BootUsb();
        RawFile photo = LocalFile("2024-01-02-03-04-05.jpg", Bytes(300));
        PIShareManager.Instance.Share(photo);
        Assert.True(Until(() => PIShareManager.Instance.IsShow()));
        Panel().fbBtn.onClick.Invoke();
        Assert.True(Until(() => log.Any(m => m.StartsWith("Social.NativeShare (stand-in, not shared): FACEBOOK"))));
        // The cached copy holds the file's bytes.
        Assert.Equal(Bytes(300), File.ReadAllBytes(photo.getCacheFile()));
        Assert.Empty(server.Posted("/api/pano/upload"));

        // The panel can be opened again for the same file after the first share.
        PIShareManager.Instance.Share(photo);
        Assert.True(Until(() => PIShareManager.Instance.IsShow()));
        Panel().galleryBtn.onClick.Invoke();
        Assert.True(Until(() => toast.text != ""));
        Assert.Equal(Text("view_warning_share_to_gallery"), toast.text);
        // The gallery copy is written under persistentDataPath/DCIM with the file's own name.
        Assert.Equal(Bytes(300), File.ReadAllBytes(Application.persistentDataPath + "/DCIM/2024-01-02-03-04-05.jpg"));
    }

    // A refused file state uploads nothing; a file the server holds goes straight to the share, whose refusal reports
    // fail; a lost section shows the interruption, and the next upload resumes from the section the server names.
    [Fact]
    public void UploadStopsOnRefusalSharesHeldFilesAndResumesFromTheServersSection()
    {
        BootUsb();
        string path = Path.Combine(Root, "a.jpg");
        File.WriteAllBytes(path, Bytes(10));
        var upload = PISectionUploadManager.Instance;
        // A 10-byte file in 4-byte sections gives chunks 0, 1 and 2 of 4, 4 and 2 bytes.
        upload._SectionSize = 4;
        var results = new List<(UploadRet ret, string url)>();
        void Start() => upload.StartCoroutine(upload.StartUpload(path, "abc", (r, url, pic) => results.Add((r, url))));

        // A status of 1 on the file query stops the upload. No chunk is sent and the callback is
        // never called.
        server.Answer = (p, f) => p == "/api/pano/file" ? "{\"status\":1,\"msg\":\"no\"}" : server.Normal(p, f);
        Start();
        Assert.True(Until(() => server.Posted("/api/pano/file").Count == 1));
        Frames(10);
        Assert.Empty(server.Posted("/api/pano/upload"));
        Assert.Empty(results);

        // The file query says the file is complete, so no chunk is sent and the share is asked for
        // with that url. The share's status 2 comes back as fail.
        server.Answer = (p, f) => p == "/api/pano/file" ? "{\"status\":0,\"complete\":1,\"url\":\"" + server.Url + "/files/abc.jpg\"}"
            : p == "/api/pano/share" ? "{\"status\":2,\"msg\":\"no\"}" : server.Normal(p, f);
        Start();
        Assert.True(Until(() => results.Count == 1));
        Assert.Equal(UploadRet.fail, results[0].ret);
        Assert.Equal(server.Url + "/files/abc.jpg", Field(server.Posted("/api/pano/share")[0], "resource"));
        Assert.Empty(server.Posted("/api/pano/upload"));

        // Chunk 0 is held. Chunk 1 is recorded, but it is dropped before Normal can hold it.
        server.Answer = (p, f) => p == "/api/pano/upload" && f["chunk"] == "1" ? "drop" : server.Normal(p, f);
        Start();
        Assert.True(Until(() => toast.text != ""));
        Assert.Equal(Text("view_warning_upload_interrupt"), toast.text);
        Assert.True(upload._Cut);

        server.Answer = server.Normal;
        // Normal answers again and the listener is re-armed after the drop.
        server.Restart();
        Start();
        Assert.True(Until(() => results.Count == 2));
        Assert.Equal((UploadRet.success, server.Url + "/shares/1"), results[1]);
        // Two uploads come from the interrupted run. On resume, the file query returns Held("abc")
        // = 1, so chunks 1 and 2 follow.
        Assert.Equal(new[] { "0", "1", "1", "2" }, server.Posted("/api/pano/upload").Select(c => Field(c, "chunk")));
        // The resumed sections are the 4-byte chunk 1 and the 2-byte tail.
        Assert.Equal(new[] { 4, 2 }, server.Posted("/api/pano/upload").Skip(2).Select(c => c["file"].Length));
    }

    // A share refused after the last chunk leaves no chunk index behind: the next file is sent from its first chunk.
    [Fact]
    public void AFileUploadedAfterARefusedShareStartsAtItsFirstChunk()
    {
        BootUsb();
        string path = Path.Combine(Root, "a.jpg");
        File.WriteAllBytes(path, Bytes(10));
        var upload = PISectionUploadManager.Instance;
        upload._SectionSize = 4;
        var results = new List<UploadRet>();
        // All three chunks of "abc" are sent and only the share is refused.
        server.Answer = (p, f) => p == "/api/pano/share" ? "{\"status\":2,\"msg\":\"no\"}" : server.Normal(p, f);
        upload.StartCoroutine(upload.StartUpload(path, "abc", (r, url, pic) => results.Add(r)));
        Assert.True(Until(() => results.Count == 1));
        // The share of the next file is first answered "not ready": it is asked again.
        int shares = 0;
        // The counter is bumped only for share requests. The first gets "ready":"false", the retry
        // gets Normal's ready reply, so it ends at 2.
        server.Answer = (p, f) => p == "/api/pano/share" && shares++ == 0 ? "{\"status\":0,\"ready\":\"false\"}" : server.Normal(p, f);
        upload.StartCoroutine(upload.StartUpload(path, "def", (r, url, pic) => results.Add(r)));
        Assert.True(Until(() => results.Count == 2));
        Assert.Equal(new[] { UploadRet.fail, UploadRet.success }, results);
        Assert.Equal(2, shares);
        // "def" is sent from chunk 0, whatever chunk index the refused "abc" upload reached.
        Assert.Equal(new[] { "0", "1", "2" }, server.Posted("/api/pano/upload").Where(c => Field(c, "hash") == "def").Select(c => Field(c, "chunk")));
    }

    // Run at start-up by the USB build, from the boot scene (which outlives the scene switch): only status "1" (text or
    // number) with a version other than this one asks to update.
    [Theory]
    [InlineData("{\"status\":\"1\",\"version\":\"2.0.0\",\"url\":\"http://127.0.0.1/app\"}", true)]
    [InlineData("{\"status\":1,\"version\":\"2.0.0\"}", true)]
    [InlineData("{\"status\":\"1\",\"version\":\"1.0.0\"}", false)]
    [InlineData("{\"status\":\"0\",\"version\":\"2.0.0\"}", false)]
    [InlineData(null, false)]
    public void ServerVersionCheckAsksToUpdateOnlyWhenTheServerHasAnotherVersion(string document, bool asks)
    {
        Engine.Version = "1.0.0";
        // Only /version.json is answered, and a null document becomes a 404.
        server.Answer = (p, f) => p == "/version.json" ? document : null;
        // Created before the boot and marked to survive scene loads, the way the boot scene keeps
        // it.
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("ServerVersionCheck").AddComponent<ServerVersionCheck>());
        BootUsb();
        Assert.True(Until(() => server.Posted("/version.json").Count > 0));
        // It waits 300 frames when a dialog is expected and only 30 when not. The result must
        // match asks.
        Assert.Equal(asks, Until(() => Dialog() != null, asks ? 300 : 30));
        if (asks)
            Assert.Equal(string.Format(Text("main_server_newversion"), "2.0.0"), Dialog().mTitle.text);
    }

    // The desktop viewer through the scene its start builds (a USB build whose main scene is the viewer's): the media
    // folder from the directory dialog (its stand-in returns IPCAMERA_SELECT_DIR) and its list, a photo shared to Facebook,
    // a video and a photo converted into a chosen folder as "VR_" (the photo's also opens the player; neither shares
    // again), delete with nothing selected and after the confirmation (the rows keep their convert button), the CN/EN
    // toggles with the help link of each language, and the version.
    [Fact]
    public void RalsadexViewerListsTheChosenFolderConvertsOpensDeletesAndSwitchesLanguage()
    {
        Boot("USB");
        // The viewer scene is loaded only after the build's own first scene has loaded.
        Assert.True(Until(() => LoadedScene != null));
        Program.LoadScene("AppMain_RALSADEX");
        string media = Directory.CreateDirectory(Path.Combine(Root, "media")).FullName, vr = Directory.CreateDirectory(Path.Combine(Root, "vr")).FullName;
        File.WriteAllBytes(Path.Combine(media, "2024-01-02-03-04-05.jpg"), Bytes(100));
        File.WriteAllBytes(Path.Combine(media, "2024-01-02-03-04-07.mp4"), new byte[] { 0, 0, 0, 8, (byte)'m', (byte)'o', (byte)'o', (byte)'v' });
        Frames(2);

        setenv("IPCAMERA_SELECT_DIR", media, 1);
        GameObject.Find("Folder").SendMessage("OpenSelectDirectoryDialog");
        PIFileListView list = UnityEngine.Object.FindObjectOfType<RALSADEXFileListView>().mFileListView;
        var photo = (RALSADEXFileItemView)list.GetItemView("2024-01-02-03-04-05.jpg");
        var video = (RALSADEXFileItemView)list.GetItemView("2024-01-02-03-04-07.mp4");
        Frames(2);
        PIShareManager.Instance.Share(photo.mFile);
        Assert.True(Until(() => PIShareManager.Instance.IsShow()));
        Panel().fbBtn.onClick.Invoke();
        Func<int> shares = () => log.Count(m => m.StartsWith("Social.NativeShare"));
        Assert.True(Until(() => shares() == 1));
        // Conversions ask the same dialog for a folder, so they now go to vr.
        setenv("IPCAMERA_SELECT_DIR", vr, 1);
        video.ZMbtn.onClick.Invoke();
        photo.ZMbtn.onClick.Invoke();
        // Both converted files must exist and the photo's player must be open.
        Assert.True(Until(() => Directory.GetFiles(vr).Length == 2 && UnityEngine.Object.FindObjectOfType<RALSADEXPlayerView>() != null, 300));
        // Until returns false here only if no second native share appeared within 60 frames.
        Assert.False(Until(() => shares() > 1, 60));
        Assert.DoesNotContain(log, m => m.StartsWith("RALSADEXVolume") && m.EndsWith("level 0"));
        // The output name is "VR_", then the full file name, then the extension again, as in
        // VR_….jpg.jpg.
        Assert.Equal(Bytes(100), File.ReadAllBytes(Path.Combine(vr, "VR_2024-01-02-03-04-05.jpg.jpg")));
        Assert.True(File.Exists(Path.Combine(vr, "VR_2024-01-02-03-04-07.mp4.mp4")));
        UnityEngine.Object.FindObjectOfType<RALSADEXPlayerView>().mBackBtn.onClick.Invoke();
        Frames(2);

        // Edit mode is turned on through its toggle before delete is used.
        GameObject.Find("Files/mToggleFileEdit").GetComponent<Toggle>().isOn = true;
        Frames(2);
        // With nothing selected, delete shows the select-a-file warning, which is then dismissed.
        RALSADEXFileEditView.Instance._DeleteBtn.onClick.Invoke();
        Assert.True(Until(() => Dialog() != null, 10));
        Assert.Equal(Text("file_warning_delete_select_file"), Dialog().mTitle.text);
        Dialog().mButton.onClick.Invoke();
        Frames(2);
        // Selecting the photo, then confirming delete, removes only that file.
        photo.mMainButton.onClick.Invoke();
        RALSADEXFileEditView.Instance._DeleteBtn.onClick.Invoke();
        Assert.True(Until(() => Dialog() != null, 10));
        Dialog().mButton.onClick.Invoke();
        Assert.False(File.Exists(Path.Combine(media, "2024-01-02-03-04-05.jpg")));
        Assert.True(File.Exists(Path.Combine(media, "2024-01-02-03-04-07.mp4")));
        Assert.Equal(Text("file_warning_delete_complete"), UnityEngine.Object.FindObjectOfType<PIToastView>().mTitle[0].text);
        Assert.True(video.ZMbtn.gameObject.activeSelf);

        var view = UnityEngine.Object.FindObjectOfType<RALSADEXFileSystemView>();
        Func<string> opened = () => log.Last(m => m.StartsWith("Application.OpenURL"));
        // Toggle 1 picks language 1, whose help page is help.html.
        view.mLanguageToggles[1].isOn = true;
        Assert.Equal(1, LocalizationConfig.Instance.GetLanguage());
        view.operationBtn.onClick.Invoke();
        Assert.EndsWith("/help.html", opened());
        // Toggle 0 is set off and then on. Unity raises no change event when isOn is set to the
        // value it already holds.
        view.mLanguageToggles[0].isOn = false;
        view.mLanguageToggles[0].isOn = true;
        Assert.Equal(0, LocalizationConfig.Instance.GetLanguage());
        view.operationBtn.onClick.Invoke();
        Assert.EndsWith("/help_CN.html", opened());
        view.vesionBtn.onClick.Invoke();
        // The version button writes the localized label and Application.version into its text.
        Assert.Equal(Text("setting_version") + " " + Application.version, view.vesionTex.text);
        Assert.Empty(_Exceptions);
    }
}

/// <summary>
/// Checks the viewer player's previous and next buttons on a folder of three real JPEGs.
/// </summary>
public class RalsadexPlayerTests : EngineTest
{
    // The viewer's player steps through the chosen folder's photos: the previous button goes back, the next one on.
    [Fact]
    public void ThePreviousAndNextButtonsOpenThePreviousAndTheNextPhoto()
    {
        string media = Directory.CreateDirectory(Path.Combine(Root, "media")).FullName;
        foreach (string name in new[] { "2024-01-02-03-04-05.jpg", "2024-01-02-03-04-06.jpg", "2024-01-02-03-04-07.jpg" })
            File.WriteAllBytes(Path.Combine(media, name), new Texture2D(8, 4).EncodeToJPG());
        Boot("USB");
        Program.LoadScene("AppMain_RALSADEX");
        Frames(2);
        setenv("IPCAMERA_SELECT_DIR", media, 1);
        // Delivers the same OpenSelectDirectoryDialog message to the Folder object by name.
        Program.Deliver("Folder OpenSelectDirectoryDialog");
        Frames(2);
        string[] titles = new string[3];
        foreach (int i in new[] { 0, 1, 2 })
        {
            // Per the expected titles, main button #2 opens the middle-named photo, previous opens
            // the last-named one and next returns to the middle one.
            Program.Deliver(new[] { "mMainButton#2", "mPreBtn", "mNextBtn" }[i] + " OnPointerClick");
            // 60 frames of 1/30 s give each click two seconds of engine time.
            for (int f = 0; f < 60; f++, System.Threading.Thread.Sleep(1))
                Engine.Step(1f / 30);
            titles[i] = UnityEngine.Object.FindObjectOfType<RALSADEXPlayerView>().mTitle.text;
        }
        setenv("IPCAMERA_SELECT_DIR", "", 1);
        Assert.Equal(new[] { "2024-01-02-03-04-06.jpg", "2024-01-02-03-04-07.jpg", "2024-01-02-03-04-06.jpg" }, titles);
        Assert.Empty(_Exceptions);
    }
}

/// <summary>
/// Holds the Also extension used for inline setup throughout these tests.
/// </summary>
static class ShareTestsExtensions
{
    /// <summary>
    /// Runs the action on the value and returns the same value, so setup can sit inside an
    /// expression, as in the port probe.
    /// </summary>
    public static T Also<T>(this T value, Action<T> action) { action(value); return value; }
}
