using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using CoreFramework;
using HardwareInterface;
using UnityEngine;
using Xunit;
using TQ = HardwareInterface.TQ;
using FileList = HardwareInterface.TQ.RSP_GET_FILE_LIST_CMD;

// The TQ camera's features from the boot, with the test playing the camera on 127.0.0.1 at the ports TQService uses
// (TCP 8888 commands and file list, 8866 button events, UDP 18889 search).
public class TQTests : EngineTest
{
    // PiMessage reads the Wi-Fi name through the native stand-in, whose getenv Environment.SetEnvironmentVariable does not reach.

    static HardwareInterfaceManager Hw => MonoSingleton<HardwareInterfaceManager>.Instance;

    public TQTests()
    {
        Environment.SetEnvironmentVariable("APP_TQ_UDP_RADIO_IP", "127.0.0.1");
        setenv("IPCAMERA_SSID", "TQ-cam", 1);
    }

    public override void Dispose()
    {
        base.Dispose();
        setenv("IPCAMERA_SSID", "", 1);
        Environment.SetEnvironmentVariable("APP_TQ_FILE_BASE_URL", null);
    }

    const string Finish = "CMD_ACK_GETCAMFILE_FINISH", Video = "20240102_030405.mp4";

    static string Config(string whiteBalance, string exposure) => "CMD_ACK_GET_ARGSETTINGVideolength:3RecordMode:03DNR:0ADAS:0" +
        "WhiteBalance:" + whiteBalance + "Exposure:" + exposure + "MotionDetection:0DataStamp:ONRecordAudio:OFFBootRecord:0" +
        "Language:0Frequency:0Bright:0USBMODE:0Time:2024-01-02Version:V1.2.3";
    static string Entry(string name, string path) =>
        "CMD_GETCAMFILENAME:" + name + "TYPE:NormalPATH:" + path + "FORM:CAM1SIZE:1234DAY:2024-01-02TIME:03:04:05COUNT:1END";

    // The camera's answers: to the whole request, else to its text before ':'.
    static readonly Dictionary<string, string> Replies = new Dictionary<string, string>
    {
        ["CMD_DISCOVER"] = "CMD_DISCOVER_CVR:WIFINAME:TQ-camSID:42END",
        ["CMD_GET_ARGSETTING"] = Config("1", "0"),
        ["CMD_GETFCAMFILETYPE:normal"] = Entry(Video, "mmc/Video&mmc/Thumb"),
        ["CMD_GETFCAMFILETYPE"] = Finish,
        ["CMD_NEXTFILE"] = Finish,
        ["CMD_GETWIFI"] = "CMD_WIFI_INFOWIFINAME:TQ-camWIFIPASSWORD:12345678MODE:2",
        ["CMD_GetSD_Capacity"] = "CMD_GetSD_Capacity:1000M TotalM2000M",
        ["CMD_Get_Bat_capability"] = "MD_Get_Bat_capability:80",
        ["CMD_DELFCAMFILENAME"] = "CMD_DELSUCCESS",
    };

    // Logs each request as "<port> <text>" (control bytes as hex), answers from Replies, sends what the test gives.
    sealed class Camera : IDisposable
    {
        public readonly ConcurrentQueue<string> Got = new ConcurrentQueue<string>();
        readonly List<TcpListener> listeners = new List<TcpListener>();
        readonly List<(int port, Socket socket)> clients = new List<(int, Socket)>();
        readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 18889));

        public Camera()
        {
            foreach (int port in new[] { 8888, 8866 })
            {
                var listener = new TcpListener(IPAddress.Loopback, port);
                listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                listener.Start();
                listeners.Add(listener);
                Run(() => { while (true) Talk(port, listener.AcceptSocket()); });
            }
            Run(() => { while (true) { var from = new IPEndPoint(0, 0); Answer(18889, udp.Receive(ref from), r => udp.Send(r, r.Length, from)); } });
        }

        void Talk(int port, Socket s)
        {
            lock (clients) clients.Add((port, s));
            Run(() => { byte[] buf = new byte[8192]; for (int n; (n = s.Receive(buf)) > 0;) Answer(port, buf.Take(n).ToArray(), r => s.Send(r)); });
        }
        static void Run(Action action) => new Thread(() => { try { action(); } catch (Exception) { } }) { IsBackground = true }.Start();

        // Requests have no delimiter: a chunk holding several is split before each "CMD_". Replies go 30 ms apart.
        void Answer(int port, byte[] chunk, Action<byte[]> reply)
        {
            var requests = chunk.Any(b => b < 0x20) ? new[] { Convert.ToHexString(chunk) }
                : Regex.Split(Encoding.UTF8.GetString(chunk), "(?<!_)(?=CMD_)").Where(r => r.Length > 0);
            foreach (string request in requests)
            {
                Got.Enqueue(port + " " + request);
                if (Replies.TryGetValue(request, out string text) || Replies.TryGetValue(request.Split(':')[0], out text))
                    reply(Encoding.UTF8.GetBytes(text));
                Thread.Sleep(30);
            }
        }

        public int Clients(int port) { lock (clients) return clients.Count(c => c.port == port); }
        // To the app's newest connection on the port (a search sets the channels up again).
        public void Send(int port, params byte[] data) { lock (clients) clients.Last(c => c.port == port).socket.Send(data); }
        public void Drop() { lock (clients) { clients.ForEach(c => c.socket.Close()); clients.Clear(); } }
        public void Dispose() { listeners.ForEach(l => l.Stop()); udp.Close(); Drop(); }
    }

    // Frames take real time, as in the app: the boot reads the brand with a WWW on another thread.
    class Pace : MonoBehaviour { void Update() => Thread.Sleep(2); }

    static void Wait(Func<bool> done)
    {
        for (int i = 0; i < 400 && !done(); i++, Thread.Sleep(5))
            Engine.Step(0.05f);
    }

    static List<T> Listen<T>() where T : Message { var got = new List<T>(); Message.AddListener<T>(got.Add); return got; }

    // The boot as the host does it, with ServerIP pointed here before the service wakes (and connects).
    static TQ.TQService BootHere()
    {
        new GameObject("Pace").AddComponent<Pace>();
        Engine.Post(() => GameObject.Find("HardwareInterfaceManager").transform.Find("TQService").GetComponent<TQ.TQService>().ServerIP = "127.0.0.1");
        Boot("TQ");
        return (TQ.TQService)Hw.GetRemoteDeviceService();
    }

    // Then the search request that the connect screen's DoFirstSearchDevice sends (the Wi-Fi name it needs is read on
    // desktop platforms); its reply starts the clock sync, config and file list, and the config reply the key tone,
    // Wi-Fi password, card check and photo mode. The device store is static: the card value is cleared first.
    // The toast stands for the main scene's, which shows the camera's warnings.
    static TQ.TQService Connect(Camera cam)
    {
        var tq = BootHere();
        Wait(() => tq.IsConnecting && cam.Clients(8866) == 1);
        new RawDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD, null);
        Engine.Platform = RuntimePlatform.OSXPlayer;
        // As the connect screen searches: the channels are set up again, then the search goes out.
        tq.DoFirstSearchDevice(true);
        Wait(() => cam.Got.Contains("8866 0A02AA") && Hw.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD) != null
            && Hw.GetLocalDeviceService().GetRemoteFile(Video) != null);
        var toast = new GameObject("Toast");
        toast.AddComponent<Animation>();
        toast.AddComponent<PIToastView>().mTitle = new UnityEngine.UI.Text[0];
        return tq;
    }

    [Fact]
    public void SearchConnectsSyncsTimeReadsConfigListsRemoteFiles()
    {
        using var cam = new Camera();
        TQ.TQService tq = Connect(cam);
        Assert.True(Hw.IsOnline());
        Assert.Equal("18889 CMD_DISCOVER", cam.Got.First());
        Assert.Contains(cam.Got, g => g.StartsWith("8888 CMD_ARGSETTINGDateSet:" + DateTime.Now.ToString("yyyy-MM-dd ")));
        Assert.Subset(new HashSet<string>(cam.Got), new HashSet<string> { "8888 CMD_GET_ARGSETTING", "8888 CMD_GETFCAMFILETYPE:normal",
            "8888 CMD_NEXTFILE", "8888 CMD_GETFCAMFILETYPE:picture", "8888 CMD_Control_Volume:on", "8888 CMD_GETWIFI", "8888 CMD_GetSD_Capacity" });
        Assert.Single(cam.Got, "8888 CMD_GET_ARGSETTING");
        RawDevice device = Hw.GetConnectDevice();
        Assert.Equal(("V1.2.3", 2), (device.GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION), device.GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_EXPOSURE)));
        Assert.Equal("12345678", device.GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_WIFI_PWD)["pwd"]);
        Assert.Equal(2000f, device.GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD)["total"]);
        RawFile video = Hw.GetLocalDeviceService().GetRemoteFile(Video);
        Assert.Equal("http://127.0.0.1:80/mmc/Video/" + Video, video.getUrl());
        Assert.Equal((1234L, new DateTime(2024, 1, 2, 3, 4, 5)), (video.getSize(), video.getCreateTime()));
    }

    [Fact]
    public void CommandsGoOutAsTheCameraReadsThemAndRepliesAreKept()
    {
        using var cam = new Camera();
        Connect(cam);
        cam.Got.Clear();
        var deleted = Listen<N_Broadcast_DeleteRemoteFile>();
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, 0);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_SET_EXPOSURE, 3);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE, 2);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_SET_MUTE, 1);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_SET_KEYTONE, 1);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_SET_WATERMARK, 0);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_SET_WIFI_PWD, "12345678", "87654321");
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_LIVE_STOP);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_GET_BAT_CAPABILITY);
        Hw.DeleteFile(Hw.GetLocalDeviceService().GetRemoteFile(Video), RawFile.LocationFlags.Remote);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, 1);
        Wait(() => cam.Got.Count == 12 && deleted.Count > 0);
        // White balance goes out twice: TQService pairs that command with its request twice.
        Assert.Equal(new[] { "CMD_Control_Photograph", "CMD_ARGSETTINGExposure:1", "CMD_ARGSETTINGWhiteBalance:2",
            "CMD_ARGSETTINGWhiteBalance:2", "CMD_ARGSETTINGRecordAudio:OFF", "CMD_Control_Volume:off", "CMD_ARGSETTINGDataStamp:OFF",
            "CMD_SETWIFIWIFINAME:TQ-camPASSWD:87654321", "CMD_LIVE_STOP", "CMD_Get_Bat_capability",
            "CMD_DELFCAMFILENAME:" + Video + "TYPE:NormalFORM:CAM1END", "CMD_Control_Photograph" }.Select(r => "8888 " + r), cam.Got);
        Assert.Equal(80f, Hw.GetConnectDevice().GetValueByCmd<float>(ENUM_COMMAND_DEF.REQ_GET_BAT_CAPABILITY));
        Assert.True(deleted.Single()._Success);
    }

    // Button 0 switches to video mode, 1 starts recording and the next 0 stops it; the views get the replies at once.
    [Fact]
    public void CameraButtonsTakePhotosRecordSwitchModeCheckTheCardAndShutDown()
    {
        using var cam = new Camera();
        Connect(cam);
        cam.Got.Clear();
        var pulled = Listen<C2C_TFCardPullOut>();
        var (videoMode, started, stopped) = (Listen<RSP_SET_VIDEO_MODE_CMD>(), Listen<RSP_RECORD_START_CMD>(), Listen<RSP_RECORD_STOP_CMD>());
        foreach (byte button in new byte[] { 3, 2, 4, 0, 1, 0 })
        {
            int count = cam.Got.Count;
            cam.Send(8866, 0x0a, button, 0xaa);
            Wait(() => cam.Got.Count > count);
        }
        Assert.Equal(new[] { "8888 CMD_Control_Photograph", "8866 0A02AA", "8888 CMD_GetSD_Capacity", "8866 0A00AA",
            "8888 CMD_Control_Recording:on", "8888 CMD_Control_Recording:off" }, cam.Got);
        Assert.Equal((RSP_SET_VIDEO_MODE_CMD.ECONNTECTSTATE.ECS_SUCCESS, 1, 1), (videoMode.Single()._State, started.Count, stopped.Count));
        Assert.True(pulled.Single()._b);
        cam.Send(8866, 0x0a, 0x06, 0xaa);
        Wait(() => !Hw.IsOnline());
        Assert.False(Hw.IsOnline());
    }

    [Fact]
    public void KeepaliveHasNoWireTextSoItsTimerDeclaresLossAndALostLinkReconnects()
    {
        using var cam = new Camera();
        TQ.TQService tq = Connect(cam);
        var lost = Listen<N2C_OfflineError>();
        // IOTYPE.REQ_CONNECT_KEEPALIVE has no text, so nothing is sent ("Req Data is Null!"); no reply comes in 4 s.
        cam.Got.Clear();
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_CONNECT_KEEPALIVE);
        Wait(() => lost.Count > 0);
        Assert.Single(lost);
        Assert.Empty(cam.Got);
        var online = Listen<N_Broadcast_SetOnline>();
        cam.Drop();
        Wait(() => online.Count > 0);
        Assert.False(online.Single()._b || tq.IsConnecting);
        bool back = false;
        tq.Reconnect(ip => back = true);
        Wait(() => back && cam.Clients(8888) == 2 && cam.Clients(8866) == 1);
        Assert.True(back && tq.IsConnecting);
    }

    // The download tap fetches the listed file over HTTP (from the file base address) into the media folder.
    [Fact]
    public void DownloadFetchesTheListedFileIntoTheMediaFolder()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var http = new HttpListener();
        http.Prefixes.Add(url + "/");
        http.Start();
        byte[] body = new byte[3000];
        new System.Random(1).NextBytes(body);
        System.Threading.Tasks.Task.Run(() => { var ctx = http.GetContext(); ctx.Response.OutputStream.Write(ctx.Request.Url.AbsolutePath == "/mmc/Video/" + Video ? body : new byte[0]); ctx.Response.Close(); });
        Environment.SetEnvironmentVariable("APP_TQ_FILE_BASE_URL", url);
        using var cam = new Camera();
        Connect(cam);
        var done = Listen<RSP_REQUEST_FILE_CMD>();
        Hw.DownloadSpecifiedFile(Hw.GetLocalDeviceService().GetRemoteFile(Video));
        Wait(() => done.Any(d => d._State == RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_SUCCESS));
        Assert.Equal(body, System.IO.File.ReadAllBytes(Hw.GetLocalDeviceService().GetMediaPath() + Video));
    }

    [Fact]
    public void RepliesMatchTheFirstTemplateThatFitsAndSplitOnItsLiterals()
    {
        TQ.IOTYPE Match(string text) => IOMsg.GetRSPRelateIOTYPE(Encoding.UTF8.GetBytes(text));
        // Request templates are tried too, in declaration order: an earlier one shadows a later reply.
        Assert.Equal(TQ.IOTYPE.REQ_SET_VIDEO_MODE, Match("0a 00 aa"));
        Assert.Equal(TQ.IOTYPE.REQ_DELETE_FILE, Match("CMD_DELFCAMFILENAME:aTYPE:bFORM:cEND"));
        Assert.Equal(TQ.IOTYPE.RSP_GETCAMFILE_FINISH, Match(Finish + "\0\0"));
        // The battery reply's template lacks the request's leading C: a reply with it matches nothing.
        Assert.Equal(TQ.IOTYPE.NONE, Match("CMD_Get_Bat_capability:80"));
        IOMsg wifi = IOMsg.CreateRspMsg(Encoding.UTF8.GetBytes("CMD_WIFI_INFOWIFINAME:camWIFIPASSWORD:a:bMODE:2"));
        Assert.Equal(new[] { "cam", "a:b", "2" }, wifi.GetParams());
        Assert.Equal("", wifi.GetParam(5));
        // Text after the last placeholder ends the reply; it adds no value.
        Assert.Equal(new[] { "cam", "42" }, IOMsg.CreateRspMsg(Encoding.UTF8.GetBytes("CMD_DISCOVER_CVR:WIFINAME:camSID:42END")).GetParams());
    }

    [Fact]
    public void FileListConfigAndCardRepliesAreParsedAndBadOnesRejected()
    {
        BootHere();
        Hw.GetLocalDeviceService().SetConnectDevice("cam", string.Empty, string.Empty);
        RawDevice device = Hw.GetConnectDevice();
        IOMsg Rsp(string text) => IOMsg.CreateRspMsg(Encoding.UTF8.GetBytes(text));
        var list = Hw.GetRemoteDeviceService().GetCmd<FileList>();
        // The finish of the normal listing asks for pictures (Lock's text is "picture" too, so Lock is skipped);
        // after that the list is taken: photos and videos only, files no longer listed lose their remote place,
        // and one entry without its thumbnail folder fails the whole list.
        FileList.SetDeviceFileType(FileList.DeviceFileType.Normal);
        list.ProcessRsp(Rsp(Finish));
        Assert.Equal(FileList.DeviceFileType.Picture, FileList.deviceFileType);
        foreach (string[] names in new[] { new[] { Video }, new[] { "20240102_030500.jpg", "notes.txt" }, new[] { "20240102_030600.jpg", "bad" } })
        {
            FileList.Init();
            foreach (string name in names)
                list.ProcessRsp(Rsp(Entry(name, name == "bad" ? "mmc/DCIM" : "mmc/DCIM&mmc/Thumb")));
            FileList.SetDeviceFileType(FileList.DeviceFileType.Picture);
            if (names.Contains("bad"))
                Assert.Throws<IndexOutOfRangeException>(() => list.ProcessRsp(Rsp(Finish)));
            else
                list.ProcessRsp(Rsp(Finish));
        }
        Assert.Equal(new[] { "20240102_030500.jpg" }, Hw.GetLocalDeviceService().GetRemoteFiles().Select(f => f.getName()));

        // A config value missing from its option table leaves that setting as it was; the others apply.
        var config = Hw.GetRemoteDeviceService().GetCmd<TQ.RSP_GET_CONFIG_CMD>();
        config.ProcessRsp(Rsp(Config("1", "0")));
        config.ProcessRsp(Rsp(Config("9", "1")));
        Assert.Equal((1, 3), (device.GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE), device.GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_EXPOSURE)));

        // Card sizes: free before the first M of the first field, total after the first M of the second.
        var card = Hw.GetRemoteDeviceService().GetCmd<TQ.RSP_CHECK_TF_CARD_CMD>();
        card.ProcessRsp(Rsp("CMD_GetSD_Capacity:512M TotalM4096M"));
        Hashtable sizes = device.GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
        Assert.Equal((512f, 4096f), ((float)sizes["remain"], (float)sizes["total"]));
        Assert.Throws<IndexOutOfRangeException>(() => card.ProcessRsp(Rsp("CMD_GetSD_Capacity:512 4096")));
    }
}
