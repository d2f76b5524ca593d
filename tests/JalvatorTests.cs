/*
 * Tests the Jalvator device service against a camera simulated inside the test process. Two
 * loopback listeners take the service's command and data sockets. The command side answers each
 * JSON request from a per-msg_id reply queue and logs every request. The data side only pushes
 * thumbnail bytes. Each test first runs Connect, or Boot for the offline map. It then drives
 * HardwareInterfaceManager and polls with Wait, which steps the engine while background socket
 * threads work. The constructor resets the service's static address and queue fields, and Dispose
 * clears the two environment variables and closes every socket. Both are needed because that state
 * outlives a test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CoreFramework;
using HardwareInterface;
using J = HardwareInterface.Jalvator;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The Jalvator camera's features from the boot: a camera made here answers on 127.0.0.1:7878 (JSON commands) and
// 8787 (data) with the replies each test gives by msg_id, and records the requests.
public class JalvatorTests : EngineTest
{
    /// <summary>
    /// Camera-side folders, each with a trailing slash. The device-info reply gives the folders
    /// without one, yet the tests expect the service to hold and build paths from these exact
    /// forms.
    /// </summary>
    const string Dcim = "/tmp/fuse_d/DCIM/DCIM/", Rec = "/tmp/fuse_d/DCIM/REC/", Event = "/tmp/fuse_d/DCIM/EVENT/";
    /// <summary>
    /// Static readonly, so it is computed once per test run. Every test shares this port for the
    /// file URLs the service builds and for the HttpListener that Serve starts.
    /// </summary>
    static readonly string BaseUrl = FreePortUrl();
    /// <summary>
    /// xUnit builds a new class instance per test, so each test gets a new Camera. Its listeners
    /// bind the fixed ports 7878 and 8787, so the previous test's Dispose must have stopped them.
    /// </summary>
    readonly Camera cam = new Camera();
    /// <summary>
    /// Set only by Connect. Tests that never connect leave it null, hence the null checks in
    /// Dispose.
    /// </summary>
    J.JalvatorService service;
    static HardwareInterfaceManager Hw => MonoSingleton<HardwareInterfaceManager>.Instance;
    static LocalDeviceServiceBase Local => Hw.GetLocalDeviceService();

    static string FreePortUrl()
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return url;
    }

    public JalvatorTests()
    {
        // The camera's address and file URL: static fields of the service, as the host's setting sets them.
        J.JalvatorService.camIP = "127.0.0.1";
        J.JalvatorService.baseUrl = BaseUrl;
        // The command queues are static and bound to the previous test's TimerManager.
        foreach (Type t in new[] { typeof(J.REQ_GET_FILE_LIST_CMD), typeof(J.REQ_DELETE_FILE_CMD), typeof(J.REQ_GET_THUMBNAIL_CMD) })
            t.GetField("_coroutineQueue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>
    /// The service's two client sockets close before the camera's listeners stop, and the engine
    /// teardown in base.Dispose runs last.
    /// </summary>
    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("APP_MAP_PLACES", null);
        Environment.SetEnvironmentVariable("APP_INTERNETCHECKURL", null);
        service?.cmdClient.Close(); service?.datClient.Close();
        cam.Dispose();
        base.Dispose();
    }

    /// <summary>
    /// The camera's two sockets. Only the command socket carries JSON both ways; the data socket
    /// only sends Thumb.
    /// </summary>
    sealed class Camera : IDisposable
    {
        readonly TcpListener cmd = new TcpListener(IPAddress.Loopback, 7878), dat = new TcpListener(IPAddress.Loopback, 8787);
        /// <summary>
        /// A reply queue per msg_id, and every request in arrival order. Both are locked, because
        /// Serve's thread writes them while the test thread reads.
        /// </summary>
        readonly Dictionary<int, Queue<string>> replies = new Dictionary<int, Queue<string>>();
        readonly List<JObject> requests = new List<JObject>();
        Socket cmdSocket, datSocket;
        /// <summary>
        /// Raw bytes written to the data socket just before the reply to msg_id 1025. When null,
        /// nothing goes on that socket.
        /// </summary>
        public byte[] Thumb;

        public Camera()
        {
            cmd.Start(); dat.Start();
            // Accepts the data socket on its own thread so Serve can wait on the command socket.
            // If Dispose stops the listener first, the SocketException is swallowed.
            new Thread(() => { try { datSocket = dat.AcceptSocket(); } catch (SocketException) { } }) { IsBackground = true }.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            try
            {
                // Accepts only one command connection. Once it closes, the loop ends and a
                // reconnecting service is not served.
                cmdSocket = cmd.AcceptSocket();
                // SupportMultipleContent lets one reader take JSON objects sent back to back with
                // no separator between them.
                var reader = new JsonTextReader(new StreamReader(new NetworkStream(cmdSocket))) { SupportMultipleContent = true };
                while (reader.Read())
                {
                    JObject request = JObject.Load(reader);
                    int id = (int)request["msg_id"];
                    // The request is logged before its reply is looked up, so Sent and Ids also
                    // show requests that get no answer.
                    lock (requests) requests.Add(request);
                    string reply;
                    lock (replies)
                    {
                        // With no queue set for this id, the request gets no reply and no
                        // thumbnail, and the service is left waiting.
                        if (!replies.TryGetValue(id, out Queue<string> q)) continue;
                        // Dequeues while more than one reply remains, then keeps peeking.
                        // Reply(1282, A, B, C) answers A, B, C, C, C and so on.
                        reply = q.Count > 1 ? q.Dequeue() : q.Peek();
                    }
                    // The thumbnail bytes are sent on the data socket before the 1025 reply goes
                    // out on the command socket.
                    if (id == 1025 && Thumb != null) datSocket.Send(Thumb);
                    Send(reply);
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
        }

        // Replies to msg_id in turn, the last one repeated.
        public void Reply(int id, params string[] json) { lock (replies) replies[id] = new Queue<string>(json); }
        /// <summary>
        /// Tests also call this to push unsolicited notifications (msg_id 7). It needs the command
        /// socket to be accepted, so it works only after Connect.
        /// </summary>
        public void Send(string json) => cmdSocket.Send(Encoding.UTF8.GetBytes(json));
        /// <summary>
        /// Returns a snapshot taken under the lock, in send order; index 0 is the first request
        /// with that id.
        /// </summary>
        public JObject[] Sent(int id) { lock (requests) return requests.Where(r => (int)r["msg_id"] == id).ToArray(); }
        public int[] Ids() { lock (requests) return requests.Select(r => (int)r["msg_id"]).ToArray(); }
        /// <summary>
        /// Closing the camera's end ends the service's command connection, which the last test
        /// expects to take the device offline.
        /// </summary>
        public void CloseCommands() => cmdSocket.Close();
        /// <summary>
        /// The null checks cover sockets that were never accepted, as in tests that never connect.
        /// </summary>
        public void Dispose() { cmdSocket?.Close(); datSocket?.Close(); cmd.Stop(); dat.Stop(); }
    }

    /// <summary>
    /// Stores the file path handed to the listener; the thumbnail test polls Path until it is set.
    /// </summary>
    sealed class ThumbReady : ThumbnailListener { public string Path; public void OnThumbnailFileReady(string f) => Path = f; }

    /// <summary>
    /// Builds a bare result. Ok(4, -1) gives {"msg_id":4,"rval":-1}, and a nonzero rval is a camera
    /// error code.
    /// </summary>
    static string Ok(int id, int rval = 0) => "{\"msg_id\":" + id + ",\"rval\":" + rval + "}";

    /// <summary>
    /// Each file becomes an object keyed by its name, worth "&lt;len&gt; bytes|&lt;date&gt;".
    /// ("a.jpg", 1024) gives {"a.jpg":"1024 bytes|2024-01-02 09:00:00"}. Names ending in "/" are
    /// folders, which the service then enters.
    /// </summary>
    static string Ls(params (string name, int len)[] files) => "{\"msg_id\":1282,\"rval\":0,\"listing\":[" +
        string.Join(",", files.Select(f => "{\"" + f.name + "\":\"" + f.len + " bytes|2024-01-02 09:00:00\"}")) + "]}";

    /// <summary>
    /// Tries up to 400 times, each time stepping the engine 0.05 s and sleeping 5 ms so the socket
    /// threads can run. If the condition still fails, the final assert fails the test.
    /// </summary>
    static void Wait(Func<bool> done)
    {
        for (int i = 0; i < 400 && !done(); i++) { Engine.Step(0.05f); Thread.Sleep(5); }
        Assert.True(done());
    }

    /// <summary>
    /// The returned list grows by one entry for each message of type T. The listener is never
    /// removed.
    /// </summary>
    static List<T> Listen<T>() where T : Message { var got = new List<T>(); Message.AddListener<T>(got.Add); return got; }

    // As EngineTest.Boot("Jalvator") (of the main scene only the toast, which replies show, unless
    // withScene), but waiting in real time: the brand file is read on a background task. Then the
    // connection view's first search: both sockets, start session, device info, client info and config,
    // keepalive.
    void Connect(bool withScene = false)
    {
        // The start-session reply hands out token 4242. The first test shows this request going
        // out with token 0 and the later ones with 4242.
        cam.Reply(257, "{\"msg_id\":257,\"rval\":0,\"param\":4242}");
        cam.Reply(11, "{\"msg_id\":11,\"rval\":0,\"param\":{\"fw_ver\":\"v1.0\",\"media_folder\":\"/tmp/fuse_d/DCIM/REC\",\"event_folder\":\"/tmp/fuse_d/DCIM/EVENT\"}}");
        cam.Reply(261, Ok(261));
        // The settings list read into the device: button_sound "on" becomes a keytone of 1, and
        // the flicker value is kept as "50Hz".
        cam.Reply(3, "{\"msg_id\":3,\"rval\":0,\"param\":[{\"button_sound\":\"on\"},{\"record_audio\":\"off\"},{\"flicker\":\"50Hz\"}]}");
        cam.Reply(1794, Ok(1794));
        var ready = Listen<N2C_SERVICE_INIT_COMPLETE>();
        Directory.CreateDirectory(Application.streamingAssetsPath);
        // Written as UTF-16 ("Unicode") bytes; the boot reads this file to choose the brand's
        // device service.
        File.WriteAllBytes(Application.streamingAssetsPath + "/deviceservice.bytes", Encoding.Unicode.GetBytes("Jalvator"));
        Engine.SceneLoader = name =>
        {
            if (withScene)
            {
                return Program.LoadScene(name);
            }
            GameObject toast = new GameObject("Toast");
            toast.AddComponent<Animation>();
            toast.AddComponent<PIToastView>().mTitle = new UnityEngine.UI.Text[0];
            return true;
        };
        Program.BuildBootScene();
        Wait(() => ready.Count > 0);
        service = J.JalvatorService.instance;
        // Subscribed before the search starts, so the config reply cannot be missed.
        var config = Listen<RSP_GET_CONFIG_CMD>();
        if (!withScene)
        {
            // With the scene loaded, its connection view starts the search itself, so only the
            // bare boot needs this call.
            service.DoFirstSearchDevice();
        }
        // Connect is done once the first keepalive (1794) has gone out and the config response has
        // arrived.
        Wait(() => cam.Sent(1794).Length > 0 && config.Count > 0);
    }

    // The file view's remote update: cd/ls of DCIM, EVENT, REC, then of each REC subfolder.
    void List()
    {
        cam.Reply(1283, Ok(1283));
        // Replies are used in request order: DCIM, EVENT, REC (two subfolders), 0101, then 0102
        // (empty). Any further ls gets the empty listing.
        cam.Reply(1282, Ls(("a.jpg", 1024)), Ls(("e1.mp4", 2048)), Ls(("0101/", 0), ("0102/", 0)), Ls(("r1.mp4", 4096)), Ls());
        var listed = Listen<RSP_GET_FILE_LIST_CMD>();
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
        Wait(() => listed.Count == 4);
    }

    [Fact]
    public void ConnectRunsSessionDeviceInfoClientInfoAndConfigThenKeepalive()
    {
        Connect();
        // Only the first five are checked, because keepalives keep adding 1794 afterwards.
        Assert.Equal(new[] { 257, 11, 261, 3, 1794 }, cam.Ids().Take(5));
        Assert.Equal((0, 4242), ((int)cam.Sent(257)[0]["token"], (int)cam.Sent(11)[0]["token"]));
        Assert.Equal(("TCP", "127.0.0.1"), ((string)cam.Sent(261)[0]["type"], (string)cam.Sent(261)[0]["param"]));
        // The event folder arrives as "/tmp/fuse_d/DCIM/EVENT" but is expected with a trailing
        // slash.
        Assert.Equal((Dcim, Event), (J.JalvatorService.DEV_DCIM_DIR, J.JalvatorService.DEV_EVENT_DIR));
        RawDevice device = Hw.GetConnectDevice();
        Assert.Equal("v1.0", device.GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION));
        Assert.Equal(1, device.GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_KEYTONE));
        Assert.Equal("50Hz", device.GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_SET_ANTI_FLICKER));
        Assert.True(Hw.IsOnline());
    }

    [Fact]
    public void FileListWalksDcimEventAndEachRecFolder()
    {
        Connect();
        List();
        // One cd per folder, in the order DCIM, EVENT, REC and then each REC subfolder the REC
        // listing named.
        Assert.Equal(new[] { Dcim, Event, Rec, Rec + "0101/", Rec + "0102/" }, cam.Sent(1283).Select(r => (string)r["param"]));
        Assert.Equal(BaseUrl + Dcim + "a.jpg", Local.GetFile("a.jpg").getUrl());
        Assert.Equal(RawFile.FileType.TYPE_DYNAMIC, Local.GetFile("e1.mp4").getType());
        RawFile clip = Local.GetFile("r1.mp4");
        // The clip is found under 0101, and its size 4096 comes from the "4096 bytes" text.
        Assert.Equal((BaseUrl + Rec + "0101/r1.mp4", 4096L), (clip.getUrl(), clip.getSize()));
        Assert.True(clip.ExistInLocation(RawFile.LocationFlags.Remote));
    }

    // The camera's page: each folder comes in its own reply, and each reply refreshes the page, so the REC
    // sub-folders' clips show in the video list beside the photos and the events.
    [Fact]
    public void TheCamerasPageListsThePhotosTheEventsAndEachRecFoldersClips()
    {
        Connect(withScene: true);
        cam.Reply(1283, Ok(1283));
        // The fifth listing differs from List's, so 0102 holds r2.mp4 and the video list should
        // show both REC clips.
        cam.Reply(1282, Ls(("a.jpg", 1024)), Ls(("e1.mp4", 2048)), Ls(("0101/", 0), ("0102/", 0)), Ls(("r1.mp4", 4096)), Ls(("r2.mp4", 4096)));
        Program.Deliver("_FileSystemToggle OnPointerClick");
        Wait(() => cam.Sent(1282).Length == 5);
        Frames(3);
        Program.Deliver("_LocationDropdown pick 1");
        Frames(3);
        PIRemoteFileListView page = UnityEngine.Object.FindObjectOfType<PIRemoteFileListView>();
        string[] Names(PIFileListView list) => list.GetComponentsInChildren<PIFileItemView>(true).Select(i => i.mFile.getName()).OrderBy(n => n).ToArray();
        Assert.Equal(new[] { "a.jpg" }, Names(page.mImageListView));
        Assert.Equal(new[] { "r1.mp4", "r2.mp4" }, Names(page.mVideoListView));
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void DeleteSendsTheCameraPathAndDropsTheRemoteCopy()
    {
        Connect();
        List();
        var done = Listen<N_Broadcast_DeleteRemoteFile>();
        cam.Reply(1281, Ok(1281));
        RawFile file = Local.GetFile("a.jpg");
        Hw.DeleteFile(file, RawFile.LocationFlags.Remote);
        Wait(() => !file.ExistInLocation(RawFile.LocationFlags.Remote));
        // The delete request's param is the full camera path: folder plus name.
        Assert.Equal(Dcim + "a.jpg", (string)cam.Sent(1281)[0]["param"]);
        Assert.All(done, d => Assert.True(d._Success));
    }

    [Fact]
    public void FormatSendsCAndClearsTheRemoteFiles()
    {
        Connect();
        List();
        cam.Reply(4, Ok(4));
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_FORMAT_TF_CARD);
        Wait(() => !Local.GetFile("r1.mp4").ExistInLocation(RawFile.LocationFlags.Remote));
        // The format request asks for drive "C". Success clears the remote copies of files from
        // every folder.
        Assert.Equal("C", (string)cam.Sent(4)[0]["param"]);
        Assert.False(Local.GetFile("a.jpg").ExistInLocation(RawFile.LocationFlags.Remote));
    }

    [Fact]
    public void ThumbnailBytesOnTheDataSocketBecomeThePhotoThumb()
    {
        Connect();
        List();
        // 3000 bytes cycling through 0 to 255, which the thumbnail file must match byte for byte.
        cam.Thumb = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
        cam.Reply(1025, Ok(1025));
        RawFile file = Local.GetFile("a.jpg");
        // A listener is put on the file so the test can see when the thumbnail file is ready.
        var ready = (ThumbReady)(file._ThumbnailListener = new ThumbReady());
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL, file);
        Wait(() => ready.Path != null);
        Assert.Equal(("thumb", Dcim + "a.jpg"), ((string)cam.Sent(1025)[0]["type"], (string)cam.Sent(1025)[0]["param"]));
        Assert.Equal(cam.Thumb, File.ReadAllBytes(file.getThumbLocal()));
    }

    // Serves one request at BaseUrl with the body; the path asked goes to asked[0]. Disposing stops it.
    static HttpListener Serve(byte[] body, string[] asked)
    {
        // HttpListener prefixes must end in "/", hence the slash after BaseUrl.
        HttpListener http = new HttpListener();
        http.Prefixes.Add(BaseUrl + "/");
        http.Start();
        // Handles exactly one request, then the thread ends. Disposing the listener makes a
        // pending GetContext throw HttpListenerException, which is swallowed.
        new Thread(() =>
        {
            try
            {
                HttpListenerContext ctx = http.GetContext();
                // Written through the array because the thread is the only one to see the request.
                asked[0] = ctx.Request.Url.AbsolutePath;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch (HttpListenerException) { }
        }) { IsBackground = true }.Start();
        return http;
    }

    [Fact]
    public void DownloadFetchesTheListedUrlOverHttp()
    {
        Connect();
        List();
        byte[] clip = Enumerable.Range(0, 4096).Select(i => (byte)(i * 7)).ToArray();
        string[] asked = new string[1];
        using HttpListener http = Serve(clip, asked);
        new GameObject("UNDLTool").AddComponent<UNDLTool>();
        Hw.DownloadSpecifiedFile(Local.GetFile("r1.mp4"));
        Wait(() => File.Exists(Local.GetMediaPath("r1.mp4")));
        // The service fetches the camera path under the REC subfolder where the listing found the
        // clip.
        Assert.Equal(Rec + "0101/r1.mp4", asked[0]);
        Assert.Equal(clip, File.ReadAllBytes(Local.GetMediaPath("r1.mp4")));
    }

    // The capture view's fixed-time record (JalvatorCaptureView.OnRecordStart) starts the track and
    // opens a dialog; the clip's notification downloads it, writes the track and closes the dialog.
    [Fact]
    public void FixedTimeClipNotificationDownloadsTheClipAndClosesItsDialog()
    {
        Connect();
        byte[] clip = Enumerable.Range(0, 2048).Select(i => (byte)(i * 3)).ToArray();
        string[] asked = new string[1];
        using HttpListener http = Serve(clip, asked);
        // The media-info reply sets the size to 2048, the clip's length.
        cam.Reply(1026, "{\"msg_id\":1026,\"rval\":0,\"param\":{\"size\":\"2048\",\"date\":\"2024-01-02 09:05:00\"}}");
        J.TimeSpaceManager.onStartRecord();
        PIConfirmMessageViewManager.Instance.Show("captureing_fixedtime_video", null, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        // A notification with no request before it. The clip sits in REC subfolder 0103, which no
        // listing named.
        cam.Send("{\"msg_id\":7,\"type\":\"small_video_end\",\"param\":\"" + Rec + "0103/f1.mp4\"}");
        // Both results are needed: the track text file written beside the media, and no confirm
        // dialog left.
        Wait(() => File.Exists(Local.GetTimeLocationPath("f1.txt")) && UnityEngine.Object.FindObjectOfType<PIConfirmMessageView>() == null);
        Assert.Equal(Rec + "0103/f1.mp4", asked[0]);
        Assert.Equal(clip, File.ReadAllBytes(Local.GetMediaPath("f1.mp4")));
    }

    // The capture view's photo and fixed-time record buttons.
    [Fact]
    public void TakePhotoAndFixedTimeRecordAreBareRequests()
    {
        Connect();
        var taken = Listen<RSP_TAKE_PHOTO_CMD>();
        cam.Reply(769, "{\"msg_id\":769,\"rval\":0,\"param\":\"/tmp/fuse_d/DCIM/DCIM/b.jpg\"}");
        cam.Reply(517, Ok(517));
        // The 769 reply names the new photo's camera path.
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, 0);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_FIXEDTIME_RECORD_START);
        Wait(() => taken.Count == 1 && cam.Sent(517).Length == 1);
        // Compared as exact compact JSON: these requests carry only msg_id and the session token.
        Assert.Equal("{\"msg_id\":769,\"token\":4242}", cam.Sent(769)[0].ToString(Formatting.None));
        Assert.Equal("{\"msg_id\":517,\"token\":4242}", cam.Sent(517)[0].ToString(Formatting.None));
    }

    // Audio mute (the capture view's toggle) and the settings rows are one set-setting message each.
    [Fact]
    public void EachSingleSettingSendsItsKeyAndKeepsTheValueOnSuccess()
    {
        Connect();
        cam.Reply(2, Ok(2));
        // Every setting goes out as msg_id 2, so the one Ok(2) reply answers all of them.
        foreach (var (cmd, key, value) in new[]
        {
            (ENUM_COMMAND_DEF.REQ_SET_MUTE, "record_audio", "on"), (ENUM_COMMAND_DEF.REQ_SET_ANTI_FLICKER, "flicker", "60Hz"),
            (ENUM_COMMAND_DEF.REQ_SET_AUTO_OFF_SCREEN, "auto_off_screen", "3min"), (ENUM_COMMAND_DEF.REQ_SET_DELAY_POWER_OFF, "delay_power_off", "30s"),
            (ENUM_COMMAND_DEF.REQ_SET_EVENT_RECORD_SENSITIVITY, "event_record_sensitivity", "high"),
            (ENUM_COMMAND_DEF.REQ_SET_KEYTONE, "button_sound", "off"), (ENUM_COMMAND_DEF.REQ_SET_PARKING_MONITOR, "parking_monitor", "on"),
        })
        {
            // The count before the call indexes this setting's own request among earlier 2s.
            int before = cam.Sent(2).Length;
            Hw.Req_Command(cmd, value);
            // The device's value changes only after the success reply, so reaching the value
            // proves it was kept.
            Wait(() => Hw.GetConnectDevice().GetValueByCmd<string>(cmd) == value);
            Assert.Equal((key, value), ((string)cam.Sent(2)[before]["type"], (string)cam.Sent(2)[before]["param"]));
        }
    }

    // The capture view's audio toggle: while its mute request is unanswered, a tap sends nothing and the toggle
    // keeps showing what was sent.
    [Fact]
    public void ATapWhileTheMuteRequestIsUnansweredIsPutBack()
    {
        Connect(withScene: true);
        // The scene's capture view sends a mute request on its own. No reply is set for msg_id 2,
        // so it stays unanswered.
        Wait(() => cam.Sent(2).Length == 1);
        var toggle = UnityEngine.Object.FindObjectOfType<JalvatorCaptureCenterView>().toggle_recordAudio;
        // The toggle shows the reverse of record_audio: "off" sent means the toggle should be on.
        bool sent = (string)cam.Sent(2)[0]["param"] == "off";
        Assert.Equal(sent, toggle.isOn);
        Program.Deliver("toggle_recordAudio OnPointerClick");
        Frames(3);
        Assert.Equal(sent, toggle.isOn);
        // Still one request: the tap added none.
        Assert.Single(cam.Sent(2));
    }

    // An event clip is offered, not fetched: RSP_MEDIA_INFO_CMD downloads only the fixed-time clip.
    [Fact]
    public void EventClipNotificationAsksItsMediaInfoAndMarksItUnread()
    {
        Connect();
        cam.Reply(1026, "{\"msg_id\":1026,\"rval\":0,\"param\":{\"size\":\"2048\",\"date\":\"2024-01-02 09:05:00\"}}");
        // Starts with no PlayerPrefs entry under the clip's name before CheckUnread is polled.
        PlayerPrefs.DeleteKey("e2.mp4");
        cam.Send("{\"msg_id\":7,\"type\":\"event_record_end\",\"param\":\"" + Event + "e2.mp4\"}");
        Wait(() => Local.GetFile("e2.mp4") != null && J.RSP_MEDIA_INFO_CMD.CheckUnread("e2.mp4"));
        Assert.Equal(Event + "e2.mp4", (string)cam.Sent(1026)[0]["param"]);
        // The URL joins baseUrl and the event path, and the size 2048 comes from the media-info
        // reply.
        Assert.Equal((BaseUrl + Event + "e2.mp4", 2048L), (Local.GetFile("e2.mp4").getUrl(), Local.GetFile("e2.mp4").getSize()));
    }

    // The settings' offline map row checks the internet and opens the map view; a search runs over the
    // places of the map side (stubs/UnityEngine/Android/OfflineMapActivity.cs), whose progress shows a
    // row's delete button, which removes the map.
    [Fact]
    public void OfflineMapPlacesAreSearchedDownloadedAndRemoved()
    {
        // Lines in the "<name> <size> [province]" form the map side reads; only 江苏 is marked as a
        // province.
        File.WriteAllLines(Root + "/places.txt", new[] { "杭州 8MB", "苏州 6MB", "江苏 40MB province" });
        Environment.SetEnvironmentVariable("APP_MAP_PLACES", Root + "/places.txt");
        // The internet check goes to the local listener, which answers one request with an empty
        // body.
        Environment.SetEnvironmentVariable("APP_INTERNETCHECKURL", BaseUrl + "/");
        using HttpListener http = Serve(new byte[0], new string[1]);
        var removed = new List<string>();
        Action<bool, string, string> onRemove = (ok, name, describe) => removed.Add(ok + " " + name);
        // Collects each onRemove report as "<ok> <name>"; unsubscribed after the delete tap.
        UnityAndroidProxy.OnRemove += onRemove;
        Boot("Jalvator", withScene: true);
        Frames(3);
        Tap(GameObject.Find("_SettingToggle"));
        Tap(GameObject.Find("PIDeviceInfoDynamicPageView._mapDLItemListPrefab(Clone)/mButton"));
        Wait(() => UnityEngine.Object.FindObjectOfType<MapDownloadView>() != null);
        MapDownloadView view = UnityEngine.Object.FindObjectOfType<MapDownloadView>();
        // "州" matches 杭州 and 苏州 but not 江苏, so two rows appear.
        view.SendMessage("OnInputSubmit", "州");
        JalvatorOfflineMapItem[] rows = view.searchRoot.GetComponentsInChildren<JalvatorOfflineMapItem>();
        Assert.Equal(new[] { "杭州", "苏州" }, rows.Select(r => r.mTitle.text));
        // The map side reports waiting, loading at 0, 50 and 100, then done, all during this tap.
        // Only the tapped row should switch to its delete button.
        Tap(rows[1].mDownloadButton);
        Assert.Equal((false, true), (rows[1].mDownloadButton.gameObject.activeSelf, rows[1].mDeletedButton.gameObject.activeSelf));
        Assert.Equal((true, false), (rows[0].mDownloadButton.gameObject.activeSelf, rows[0].mDeletedButton.gameObject.activeSelf));
        // 苏州 was downloaded, so removal reports success with that name: "True 苏州".
        Tap(rows[1].mDeletedButton);
        UnityAndroidProxy.OnRemove -= onRemove;
        Assert.Equal(new[] { "True 苏州" }, removed);
        // A search opened and cancelled leaves no back handler behind: the back key then leaves the map view.
        view.OnInputPointerClick();
        Tap(view.searchCancelBtn);
        Engine.PressKey(KeyCode.Escape);
        Frames(3);
        Assert.False(view.gameObject.activeInHierarchy);
    }

    static void Tap(Component c) => Tap(c.gameObject);
    /// <summary>
    /// Delivers a click through SendMessage with new pointer data, then runs three frames so the
    /// handlers' effects show.
    /// </summary>
    static void Tap(GameObject go) { go.SendMessage("OnPointerClick", new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current)); Frames(3); }

    [Fact]
    public void RepliesAreSplitByMatchingBraces()
    {
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        var got = new List<string>();
        var client = new J.ABTCPClient_cmd { onMsgReceived = got.Add };
        // The first MoveNext starts the connect, so the listener has a connection to accept. The
        // loop then pumps the coroutine until the connect finishes.
        IEnumerator connect = client.Connect("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
        connect.MoveNext();
        using Socket camera = server.AcceptSocket();
        while (connect.MoveNext()) Thread.Sleep(1);
        // Braces and quotes inside strings, two objects in one read, one object (and a character) over two reads.
        byte[] bytes = Encoding.UTF8.GetBytes("{\"msg_id\":7,\"param\":\"a}{\\\"b\"}{\"msg_id\":1,\"param\":{\"x\":\"é\"}}");
        // Everything but the last five bytes, which are é's two UTF-8 bytes and the three
        // characters "}}, so the second object arrives split across two sends.
        camera.Send(bytes.Take(bytes.Length - 5).ToArray());
        // Gives the client time to read the first part on its own before the rest arrives.
        Thread.Sleep(50);
        camera.Send(bytes.Skip(bytes.Length - 5).ToArray());
        Wait(() => got.Count == 2);
        // The first object's string holds "}{" and an escaped quote, yet it ends only at its real
        // closing brace.
        Assert.Equal(new[] { "{\"msg_id\":7,\"param\":\"a}{\\\"b\"}", "{\"msg_id\":1,\"param\":{\"x\":\"é\"}}" }, got);
        client.Close(); server.Stop();
    }

    [Fact]
    public void CameraErrorCodesLeaveTheStateAsItWasAndALostSocketGoesOffline()
    {
        Connect();
        List();
        var deleted = Listen<N_Broadcast_DeleteRemoteFile>();
        var offline = Listen<N2C_OfflineError>();
        var logs = new List<string>();
        Action<string, string> log = (level, text) => { lock (logs) logs.Add(text); };
        Engine.LogMessage += log;
        // Error codes for delete (-6), format (-1), set flicker (-3) and fixed-time record (-14).
        cam.Reply(1281, Ok(1281, -6)); cam.Reply(4, Ok(4, -1)); cam.Reply(2, Ok(2, -3)); cam.Reply(517, Ok(517, -14));
        Hw.DeleteFile(Local.GetFile("a.jpg"), RawFile.LocationFlags.Remote);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_FORMAT_TF_CARD);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_SET_ANTI_FLICKER, "60Hz");
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_FIXEDTIME_RECORD_START);
        // HardwareInterfaceManager reports every delete reply as a success; the brand's report follows.
        Wait(() => deleted.Count == 2 && cam.Sent(517).Length == 1 && logs.ToArray().Any(l => l.Contains("camera exception: -14")));
        Engine.LogMessage -= log;
        // The brand's own report, which comes last, carries the failure.
        Assert.False(deleted.Last()._Success);
        // The format failed, so the remote copies remain.
        Assert.True(Local.GetFile("r1.mp4").ExistInLocation(RawFile.LocationFlags.Remote));
        // The failed set keeps the "50Hz" read at connect.
        Assert.Equal("50Hz", Hw.GetConnectDevice().GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_SET_ANTI_FLICKER));
        Assert.False(Hw.GetRemoteDeviceService().GetCmd<J.RSP_SET_SINGLE_SETTING_CMD>().success);
        // Error replies leave the connection up.
        Assert.True(Hw.IsOnline());

        cam.CloseCommands();
        // Only the lost socket takes the device offline, with one N2C_OfflineError.
        Wait(() => !Hw.IsOnline() && offline.Count == 1);
    }
}
