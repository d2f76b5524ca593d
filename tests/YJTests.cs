/*
 * Runs the app, booted for brand YJ, against a fake camera: a loopback TCP listener on port 8889
 * that logs each request and answers by its cmdseq from the Replies table, and an HttpListener
 * that serves the Files table by URL path. The constructor starts both on background workers and
 * points the app at them through environment variables. Start boots the app and, by default,
 * registers the keepalive reply and waits until a device is connected. Each test fills Replies and
 * Files first, then sends commands through the manager and steps frames with Until until the app's
 * messages or state show the result. Dispose stops both listeners, which ends the workers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CoreFramework;
using HardwareInterface;
using UnityEngine;
using Xunit;
using YJ = HardwareInterface.YJ;

// The YJ camera's features through YJService as the program joins them: the camera is a loopback listener on the app's command
// port 127.0.0.1:8889 (APP_YJ_CAMERA_IP) answering by cmdseq, its files an HttpListener (APP_YJ_BASE_URL).
public class YJTests : EngineTest, ThumbnailListener
{

    /// <summary>
    /// The first three lines of every request the app sends, up to the sequence number; expected
    /// requests are this, the cmdseq, then the body.
    /// </summary>
    const string Head = "pin:222222\r\ncmdfrom:phone\r\ncmdseq:";
    /// <summary>
    /// Keyed by cmdseq and read on the camera worker while tests write it. A missing key makes the
    /// camera stay silent, which lets the app's failure timers run out.
    /// </summary>
    readonly ConcurrentDictionary<int, string> Replies = new ConcurrentDictionary<int, string>();
    /// <summary>
    /// Every request in arrival order, as read by Request and the assertions.
    /// </summary>
    readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
    /// <summary>
    /// Keyed by URL path, e.g. "/mmc/DCIM/100CVR/Video/V1.mp4"; an absent path gets a 404.
    /// </summary>
    readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    readonly TcpListener Camera = new TcpListener(IPAddress.Loopback, 8889);
    readonly HttpListener Http = new HttpListener();
    /// <summary>
    /// Set by the thumbnail callback; stays null until the app reports a thumbnail file.
    /// </summary>
    string ThumbReady;

    static HardwareInterfaceManager Manager => MonoSingleton<HardwareInterfaceManager>.Instance;
    static LocalDeviceServiceBase Local => Manager.GetLocalDeviceService();

    public YJTests()
    {
        Camera.Start();
        // Port 0 makes the system pick a free port; stopping the listener frees that port again
        // for the HTTP prefix.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string baseUrl = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        Http.Prefixes.Add(baseUrl + "/");
        Http.Start();
        // Each loop gets its own background thread, so a blocked accept on one never holds up the
        // other.
        Serve(AnswerRequest);
        Serve(AnswerHttp);
        Environment.SetEnvironmentVariable("APP_YJ_CAMERA_IP", "127.0.0.1");
        Environment.SetEnvironmentVariable("APP_YJ_BASE_URL", baseUrl);
        setenv("IPCAMERA_SSID", "YJ-CAM", 1);
    }

    // Repeats on a worker until its listener is closed.
    static void Serve(Action once)
    {
        // Only the exceptions that closing a listener raises end the loop quietly; any other
        // exception is not caught here.
        new Thread(() => { try { while (true) once(); } catch (Exception e) when (e is SocketException || e is HttpListenerException || e is ObjectDisposedException) { } }) { IsBackground = true }.Start();
    }

    // One request per connection: the reply for its cmdseq (third line), if any, in two segments, then close.
    void AnswerRequest()
    {
        using Socket client = Camera.AcceptSocket();
        byte[] buffer = new byte[4096];
        // A single Receive, so each request must arrive in one read of at most 4096 bytes.
        string request = Encoding.UTF8.GetString(buffer, 0, client.Receive(buffer));
        Requests.Enqueue(request);
        // The third line is "cmdseq:N"; Substring(7) skips the seven characters of "cmdseq:", so
        // "cmdseq:17" gives 17.
        if (Replies.TryGetValue(int.Parse(request.Split("\r\n")[2].Substring(7)), out string reply))
        {
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            // The reply goes out as two halves with a 50 ms gap, so the app must join one reply
            // from two reads; a 40-byte reply goes out as 20 and 20 bytes.
            client.Send(bytes[..(bytes.Length / 2)]);
            Thread.Sleep(50);
            client.Send(bytes[(bytes.Length / 2)..]);
        }
    }

    void AnswerHttp()
    {
        HttpListenerContext context = Http.GetContext();
        bool found = Files.TryGetValue(context.Request.Url.AbsolutePath, out byte[] bytes);
        // HEAD requests get the status and length but no body, so the app can learn a file's size
        // without downloading it.
        context.Response.StatusCode = found ? 200 : 404;
        context.Response.ContentLength64 = found ? bytes.Length : 0;
        if (found && context.Request.HttpMethod == "GET")
        {
            context.Response.OutputStream.Write(bytes);
        }
        context.Response.Close();
    }

    public override void Dispose()
    {
        // Stopping the listeners makes the blocked AcceptSocket and GetContext throw, which ends
        // both Serve loops.
        Camera.Stop();
        Http.Close();
        base.Dispose();
    }

    // Boots the app for YJ on a desktop player (where PiMessage asks for the Wi-Fi name); the Connect screen's
    // controller searches once by itself. With connect, the camera answers the keepalive and the app connects.
    void Start(bool connect = true)
    {
        Engine.Platform = RuntimePlatform.WindowsPlayer;
        if (connect)
        {
            // cmdseq 7 is the keepalive; a reply holding only the camera's header lines is enough
            // to connect.
            Replies[7] = "pin:222222\r\ncmdfrom:camera\r\ncmdseq:7\r\n";
        }
        Boot("YJ", true);
        if (connect)
        {
            // Until returns false on timeout, so a failed connection fails this assert instead of
            // hanging the test.
            Assert.True(Until(() => Manager.GetConnectDevice() != null));
            // The "connected" dialog closes a second later.
            Assert.True(Until(() => !UnityEngine.Object.FindObjectsOfType<PIConfirmMessageView>().Any(), 3, 0.1f));
            Assert.Empty(_Exceptions);
        }
    }

    // Steps frames (dt of game time each, 20 ms apart) until done or seconds of real time pass.
    static bool Until(Func<bool> done, float seconds = 5, float dt = 0.02f)
    {
        // The limit is real time, while each step advances game time by dt.
        Stopwatch clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < seconds)
        {
            Engine.Step(dt);
            Thread.Sleep(20);
        }
        // A last check after the loop counts a condition that the final step met.
        return done();
    }

    string Request(int seq)
    {
        // The trailing "\r\n" keeps seq 1 from matching seq 17.
        Func<string, bool> match = r => r.Contains("cmdseq:" + seq + "\r\n");
        Assert.True(Until(() => Requests.Any(match)));
        // The newest match, because keepalives repeat seq 7 and a retried delete repeats seq 21.
        return Requests.Last(match);
    }

    // Asks for the file list; true when the app reported a list.
    bool ListFiles(string reply)
    {
        // cmdseq 17 is the file list request.
        Replies[17] = reply;
        bool listed = false;
        Action<RSP_GET_FILE_LIST_CMD> onList = m => listed = true;
        Message.AddListener(onList);
        Manager.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
        Until(() => listed);
        Message.RemoveListener(onList);
        return listed;
    }

    static bool FailureShown()
    {
        // Compared with the localized failure text, so the "connected" dialog does not count.
        string failed = Singleton<LocalizationConfig>.Instance.GetStringByName("connect_connection_failed");
        return UnityEngine.Object.FindObjectsOfType<PIConfirmMessageView>().Any(v => v.mTitle.text == failed);
    }

    [Fact]
    public void SearchSendsAKeepaliveWhoseReplyConnectsAndKeepsTheLinkAlive()
    {
        Start();
        Assert.Equal(Head + "7\r\ncmd_type:keepalive\r\ncmd_num:1\r\n", Requests.First());
        // Past the search's 2.5 s failure timer (cancelled by the reply) a keepalive goes out every 2 s.
        bool failed = false;
        // 4.2 s of game time covers the 2.5 s failure timer and keepalives at about 2 s and 4 s.
        float end = Time.time + 4.2f;
        // The |= keeps a failure dialog counted even if it closes before the loop ends.
        Assert.True(Until(() => (failed |= FailureShown()) || Time.time > end, 5, 0.1f));
        Assert.False(failed);
        // At least three keepalives: the search's own and two periodic ones.
        Assert.True(Requests.Count(r => r.Contains("cmdseq:7\r\n")) >= 3);
        Assert.True(Manager.IsOnline());
    }

    [Fact]
    public void SearchWithoutAnswerFailsAfterTwoAndAHalfSeconds()
    {
        Start(connect: false);
        // Within 0.3 s of real time there are at most about 15 steps of 0.1 s, so game time stays
        // below the 2.5 s timer.
        Assert.False(Until(FailureShown, 0.3f, 0.1f));
        Assert.True(Until(FailureShown, 3, 0.1f));
        // With no reply, the search sends one keepalive and no periodic ones follow.
        Assert.Single(Requests);
        Assert.Null(Manager.GetConnectDevice());
        Assert.False(Manager.IsOnline());
    }

    [Fact]
    public void CheckAndFormatTheCard()
    {
        Start();
        // The device's value store is static (one per process): other brands' tests may have left photo quality 1.
        Manager.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY, 0);
        // Fields are split on '/': the first, 28718, is read as the total, and the last, 20992,
        // gives the remaining space, 4 × 20992 = 83968 at quality 0.
        Replies[11] = "pin:222222\r\ncmdfrom:camera\r\ncmdseq:11\r\nstatus.camera.capacity:28718/true/true/true/20992;\r\n";
        Manager.Req_Command(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
        Assert.Equal(Head + "11\r\ncmd_type:getprop\r\ncmd_num:1\r\nstatus.camera.capacity;\r\n", Request(11));
        RSP_CHECK_TF_CARD_CMD card = Manager.GetRemoteDeviceService().GetCmd<RSP_CHECK_TF_CARD_CMD>();
        Assert.True(Until(() => card.GetTotal() == 28718));
        // Photo quality 0 counts the remaining field four times.
        Assert.Equal(4 * 20992, card.GetRemain());

        Replies[29] = "pin:222222\r\ncmdfrom:camera\r\ncmdseq:29\r\n";
        Func<bool> locked = () => UnityEngine.Object.FindObjectsOfType<PIConfirmMessageView>()
            .Any(v => v.mType == PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);
        Manager.Req_Command(ENUM_COMMAND_DEF.REQ_FORMAT_TF_CARD);
        // The waiting dialog appears during Req_Command itself, before any frame runs.
        Assert.True(locked());
        Assert.Equal(Head + "29\r\ncmd_type:action\r\ncmd_num:1\r\naction.setup.format:on;\r\n", Request(29));
        Assert.True(Until(() => !locked()));
    }

    [Fact]
    public void ListRemoteFiles()
    {
        Start();
        Files["/mmc/DCIM/100CVR/Video/V1.mp4"] = new byte[300];
        Files["/mmc/DCIM/100CVR/Photo/P1.jpg"] = new byte[20];
        // Names each end in '/'; notes.txt is dropped, so only the video and the photo remain,
        // with sizes 300 and 20 read from the HTTP server.
        Assert.True(ListFiles("filelist:V1.mp4/notes.txt/P1.jpg/"));
        Assert.Equal(Head + "17\r\ncmd_type:getfilelist\r\ncmd_num:1\r\n;\r\n", Request(17));
        // Sorted, because the order of the file store is not part of the check.
        Assert.Equal(new[] { "P1.jpg", "V1.mp4" }, Local.GetRemoteFiles().Select(f => f.getName()).OrderBy(n => n));
        string dcim = Environment.GetEnvironmentVariable("APP_YJ_BASE_URL") + "/mmc/DCIM/100CVR/";
        RawFile video = Local.GetRemoteFile("V1.mp4"), photo = Local.GetRemoteFile("P1.jpg");
        // A video's thumbnail is a hidden JPEG named after it in the same folder; a photo serves
        // as its own thumbnail.
        Assert.Equal((dcim + "Video/V1.mp4", dcim + "Video/.V1.jpg", 300L), (video.getUrl(), video.getThumbUrl(), video.getSize()));
        Assert.Equal((dcim + "Photo/P1.jpg", dcim + "Photo/P1.jpg", 20L), (photo.getUrl(), photo.getThumbUrl(), photo.getSize()));
    }

    void ThumbnailListener.OnThumbnailFileReady(string path) => ThumbReady = path;

    [Fact]
    public void DownloadAThumbnailAndAFileOverHttp()
    {
        Start();
        byte[] video = Encoding.UTF8.GetBytes(new string('v', 5000));
        // An encoded 32×16 JPEG is served at the video's hidden thumbnail path.
        Files["/mmc/DCIM/100CVR/Video/.V1.jpg"] = new Texture2D(32, 16).EncodeToJPG();
        Files["/mmc/DCIM/100CVR/Video/V1.mp4"] = video;
        Assert.True(ListFiles("filelist:V1.mp4/"));
        RawFile file = Local.GetRemoteFile("V1.mp4");
        // The callback lands in OnThumbnailFileReady on this test.
        file._ThumbnailListener = this;
        Manager.Req_Command(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL, file);
        Assert.True(Until(() => ThumbReady != null));
        Assert.Equal(file.getThumbLocal(), ThumbReady);
        Assert.True(new FileInfo(ThumbReady).Length > 0);

        var states = new List<RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE>();
        Action<RSP_REQUEST_FILE_CMD> onState = m => states.Add(m._State);
        Message.AddListener(onState);
        Manager.Req_Command(ENUM_COMMAND_DEF.REQ_REQUEST_FILE, file);
        Assert.True(Until(() => states.Contains(RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_SUCCESS)));
        Message.RemoveListener(onState);
        Assert.Equal(video, File.ReadAllBytes(Local.GetMediaPath("V1.mp4")));
    }

    [Fact]
    public void DeleteAFileAndFailWhenTheCameraDoesNotAnswer()
    {
        Start();
        Files["/mmc/DCIM/100CVR/Photo/P1.jpg"] = new byte[10];
        Assert.True(ListFiles("filelist:P1.jpg/"));
        var results = new List<bool>();
        Action<N_Broadcast_DeleteRemoteFile> onDeleted = m => results.Add(m._Success);
        Message.AddListener(onDeleted);
        // No answer: the 6 s timer reports failure.
        Manager.DeleteFile(Local.GetRemoteFile("P1.jpg"), RawFile.LocationFlags.Remote);
        // The delete request names the folder and the file between ";;" separators.
        Assert.Equal(Head + "21\r\ncmd_type:action\r\ncmd_num:1\r\naction.file.delete:select;;Photo;;P1.jpg;;\r\n", Request(21));
        // Steps of 0.25 s over up to 3 s of real time move game time past the 6 s timer in about
        // 24 steps.
        Assert.True(Until(() => results.Count == 1, 3, 0.25f));
        Assert.False(results[0]);
        // With a reply now registered, the same delete succeeds.
        Replies[21] = "pin:222222\r\ncmdfrom:camera\r\ncmdseq:21\r\n";
        Manager.DeleteFile(Local.GetRemoteFile("P1.jpg"), RawFile.LocationFlags.Remote);
        Assert.True(Until(() => results.Count == 2));
        Assert.True(results[1]);
        Message.RemoveListener(onDeleted);
    }

    [Fact]
    public void FileListStatusReplyUnservedFileAndEmptyList()
    {
        Start();
        Files["/mmc/DCIM/100CVR/Video/V1.mp4"] = new byte[1];
        RSP_GET_FILE_LIST_CMD list = Manager.GetRemoteDeviceService().GetCmd<RSP_GET_FILE_LIST_CMD>();
        Func<string, YJ.IOMsg> reply = text => YJ.IOMsg.CreateRspMsg(Encoding.UTF8.GetBytes(text));
        // ProcessRsp is called directly, so these replies skip the socket and only the HEAD size
        // lookups use HTTP.
        list.ProcessRsp(reply("filelist:V1.mp4/"));
        Assert.Single(Local.GetRemoteFiles());
        // A cmdseq 17 reply without a list is a status: nothing changes.
        YJ.IOMsg status = reply("pin:222222\r\ncmdseq:17\r\nerror;\r\n");
        // The cmdseq 17 alone makes this a file list reply, even though it holds no list.
        Assert.Equal(YJ.IOTYPE.RSP_GET_FILE_LIST, status.IOType);
        list.ProcessRsp(status);
        Assert.Single(Local.GetRemoteFiles());
        // A listed file the camera does not serve (HEAD 404) is kept with size 0.
        list.ProcessRsp(reply("filelist:V2.mp4/V1.mp4/"));
        Assert.Equal(new[] { "V1.mp4", "V2.mp4" }, Local.GetRemoteFiles().Select(f => f.getName()).OrderBy(n => n));
        Assert.Equal(0L, Local.GetRemoteFile("V2.mp4").getSize());
        // A list without '/' is empty: every file loses its place on the camera.
        list.ProcessRsp(reply("filelist:"));
        Assert.Empty(Local.GetRemoteFiles());
        // Text with neither a list nor a cmdseq matches no reply type.
        Assert.Equal(YJ.IOTYPE.NONE, reply("OK").IOType);
    }
}
