/*
 * Drives the LORVEVEX camera's features through the app booted with its scene. Each reply the
 * device gives is a file under Root named by request type, and every request the app makes is read
 * back from sent.bin as (type, data) records. Most tests call Connect first to run the boot chain
 * up to the file list. They then write reply files, issue a command through the manager, a UI tap
 * or a typed line, and assert on the sent records, the connected device's cache and the messages
 * caught by Listen. Serve adds an HTTP side for thumbnails and downloads. IPCAMERA_REPLY_DIR and
 * APP_DEVICE_IPADDR are process-wide state, set per test and cleared in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using CoreFramework;
using HardwareInterface;
using UnityEngine;
using Xunit;
using LV = HardwareInterface.LORVEVEX;

// The LORVEVEX camera's features from the boot on the native ipcamera stand-in: the device's replies are files written
// here, its requests are read back from sent.bin (format at the top of stubs/native/ipcamera.c).
public class LORVEVEXTests : EngineTest
{
    /// <summary>
    /// The file names of these paths are the keys the local service files remote entries under,
    /// e.g. GetRemoteFile("20240102_030405F.mp4").
    /// </summary>
    const string Video = "/mnt/extsd/video/20240102_030405F.mp4", Photo = "/mnt/extsd/photo/20240102_030406F.jpg";
    /// <summary>
    /// Only usable after a boot (Connect or Boot) has created the singleton's services.
    /// </summary>
    static HardwareInterfaceManager Hw => MonoSingleton<HardwareInterfaceManager>.Instance;

    public LORVEVEXTests()
    {
        // Set before any boot so this test's reply files and sent.bin live under its own Root, not
        // another test's.
        setenv("IPCAMERA_REPLY_DIR", Root, 1);
    }

    public override void Dispose()
    {
        // The base is disposed before the variables are cleared, so nothing booted by this test
        // reads them half reset.
        base.Dispose();
        setenv("IPCAMERA_REPLY_DIR", "", 1);
        // Serve sets the device address per test; removing it keeps a later test from reaching a
        // closed listener.
        Environment.SetEnvironmentVariable("APP_DEVICE_IPADDR", null);
    }

    /// <summary>
    /// Each int becomes 4 bytes in BitConverter's machine order, concatenated: Ints(2, 0) is 8
    /// bytes, 02 00 00 00 then 00 00 00 00.
    /// </summary>
    static byte[] Ints(params int[] v) => v.SelectMany(BitConverter.GetBytes).ToArray();
    // An 8x4 24-bit BMP, as the camera serves thumbnails.
    static readonly byte[] Bmp = Encoding.ASCII.GetBytes("BM").Concat(Ints(54 + 96, 0, 54, 40, 8, 4, 0x180001, 0, 96, 0, 0, 0, 0)).Concat(new byte[96]).ToArray();
    /// <summary>
    /// Pads the UTF-8 text with zero bytes to exactly n bytes: Field("V1.2.3", 32) is 6 text bytes
    /// and 26 zeros. The text must fit in n bytes, otherwise the padding array's size is negative
    /// and construction throws.
    /// </summary>
    static byte[] Field(string s, int n) => Encoding.UTF8.GetBytes(s).Concat(new byte[n - Encoding.UTF8.GetByteCount(s)]).ToArray();
    /// <summary>
    /// Reads n bytes from at, or the rest when n is negative, and trims trailing NULs so padded
    /// fields compare as plain strings; Text(wifi, 64, 64) reads the second 64-byte field.
    /// </summary>
    static string Text(byte[] b, int at = 0, int n = -1) => Encoding.UTF8.GetString(b, at, n < 0 ? b.Length - at : n).TrimEnd('\0');
    /// <summary>
    /// Lets a test feed a reply straight to a command's ProcessRsp without going through the reply
    /// files; the length passed is always the whole data.
    /// </summary>
    static LV.IOMsg Msg(LV.IOTYPE type, byte[] data) => new LV.IOMsg(0, type, data, data.Length);

    // The device answers a request type with these records (reply type, data).
    void Reply(int req, params (int type, byte[] data)[] records) =>
        File.WriteAllBytes(Path.Combine(Root, req + ".bin"), records.SelectMany(r => Ints(r.type, r.data.Length).Concat(r.data)).ToArray());

    /// <summary>
    /// Each record in sent.bin is a 4-byte type, a 4-byte length and that many data bytes. A
    /// missing file reads as no records, which is how ClearSent empties the log.
    /// </summary>
    List<(int type, byte[] data)> Sent()
    {
        byte[] b = File.Exists(Path.Combine(Root, "sent.bin")) ? File.ReadAllBytes(Path.Combine(Root, "sent.bin")) : new byte[0];
        var list = new List<(int, byte[])>();
        // The cursor steps by 8 plus the record's length: a type-41016 record with 4 data bytes
        // takes 12 bytes, so the next header starts at p = 12. A tail shorter than a header is
        // dropped.
        for (int p = 0; p + 8 <= b.Length; p += 8 + BitConverter.ToInt32(b, p + 4))
            list.Add((BitConverter.ToInt32(b, p), b[(p + 8)..(p + 8 + BitConverter.ToInt32(b, p + 4))]));
        return list;
    }

    /// <summary>
    /// Pairs each record's type with its first four data bytes as an int; every record in the log
    /// must carry at least 4 bytes of data.
    /// </summary>
    IEnumerable<(int, int)> SentInts() => Sent().Select(s => (s.type, BitConverter.ToInt32(s.data, 0)));

    /// <summary>
    /// File.Delete does nothing when the file is absent, so clearing twice or before any request is
    /// harmless.
    /// </summary>
    void ClearSent() => File.Delete(Path.Combine(Root, "sent.bin"));

    // Boot with the scene; 5 s after init the service's Wi-Fi poll searches, the search hit connects, the
    // connect success asks for the config, whose reply asks for the TF card, the clock and the Wi-Fi password,
    // and opens the capture view, whose live stream is reported started a second later and asks for the file list.
    void Connect()
    {
        // The 20-byte UID field becomes the config's "uid" entry; the 16-byte field holds the
        // address the search hit connects to.
        File.WriteAllBytes(Path.Combine(Root, "search.bin"), Field("X720UID0001", 20).Concat(Field("127.0.0.1", 16)).ToArray());
        // The config reply: 16 ints and a 32-byte version field. The first test reads exposure 5,
        // version "V1.2.3" and loop record mode from it.
        Reply(41012, (41013, Ints(2, 3, 0, 1, 1, 0, 0, 0, 5, 2, 0, 1, 1, 3, 0, 1).Concat(Field("V1.2.3", 32)).ToArray()));
        // TF card total and remaining space, read back as 30000 and 12000.
        Reply(41002, (41003, Ints(30000, 12000)));
        // The Wi-Fi password in a 64-byte field, later read as "secret99" and typed as the old
        // password on the settings page.
        Reply(61451, (61452, Field("secret99", 64)));
        Boot("LORVEVEX", withScene: true);
        // Reaches the 5 s point after init at which the service's Wi-Fi poll starts the search.
        Engine.Step(5f);
        // Each reply in the chain is handled on a later frame, so 12 frames let search, connect,
        // config and its follow-up requests all complete.
        Frames(12);
        // Passes the second after which the live stream is reported started, which sends the
        // file-list request that ends the chain.
        Engine.Step(1.1f);
    }

    static void Wait(Func<bool> done)
    {
        // Polls at most 300 times, each with a 0.05 s engine step and 5 ms of real sleep for the
        // background HTTP and file threads, so it gives up after 15 s of engine time. It does not
        // fail by itself; the caller's next assertion does.
        for (int i = 0; i < 300 && !done(); i++)
        {
            Engine.Step(0.05f);
            System.Threading.Thread.Sleep(5);
        }
    }

    static List<T> Listen<T>() where T : Message
    {
        var got = new List<T>();
        // The list fills as messages of T are broadcast, so counts only cover what happens after
        // the call.
        Message.AddListener<T>(got.Add);
        return got;
    }

    // The camera's HTTP side on 127.0.0.1, serving files by path; the app's device address points at it.
    static HttpListener Serve(Dictionary<string, byte[]> files)
    {
        // Binding port 0 lets the OS pick a free port; the probe is stopped at once so
        // HttpListener can take that number.
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var http = new HttpListener();
        http.Prefixes.Add(url + "/");
        http.Start();
        // The app builds remote file URLs from this address, so the first file test expects the
        // prefix plus the camera path.
        Environment.SetEnvironmentVariable("APP_DEVICE_IPADDR", url);
        // Serves requests on a background task until the listener stops, which happens when the
        // caller's using block disposes it.
        System.Threading.Tasks.Task.Run(async () =>
        {
            while (http.IsListening)
            {
                var ctx = await http.GetContextAsync();
                // Looked up by the URL's path alone; an unknown path leaves data null and gets a
                // 404 with an empty body.
                files.TryGetValue(ctx.Request.Url.AbsolutePath, out byte[] data);
                ctx.Response.StatusCode = data == null ? 404 : 200;
                ctx.Response.OutputStream.Write(data ?? new byte[0]);
                ctx.Response.Close();
            }
        });
        return http;
    }

    // Taps a row of a capture-bar list, then an option of the list the row opens, as the user does.
    static void Pick(string bar, int row, int option)
    {
        // Rows and options are zero-based positions in component order, so Pick(bar, 1, 3) taps
        // the second row and then its fourth option.
        Tap(GameObject.Find(bar).GetComponentsInChildren<PISettingScrollItemView>()[row]._ClickBtn);
        // The option list only exists after the row's click has been handled, one frame later.
        Frames(1);
        Tap(UnityEngine.Object.FindObjectOfType<PIItemOptionView>().GetComponentsInChildren<PIItemOptionItemView>()[option].mToggle);
    }

    /// <summary>
    /// SendMessage reaches every component on the target's GameObject; passing a Transform, as the
    /// record test does, taps the object it belongs to.
    /// </summary>
    static void Tap(Component c) => c.gameObject.SendMessage("OnPointerClick", new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));

    [Fact]
    public void SearchConnectAndConfigFillTheDeviceCache()
    {
        Connect();
        // The whole boot chain in order: search, connect, config, TF card, clock, Wi-Fi password,
        // then the file list from the started stream.
        Assert.Equal(new[] { 41012, 41022, 61443, 41002, 40977, 61451, 40997 }, Sent().Select(s => s.type));
        var device = Hw.GetConnectDevice();
        Hashtable config = device.GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);
        Assert.Equal(("X720UID0001", (int)ENUM_CONNECT_DEVICE_STATE.ECDS_CONNETED), (config["uid"], config["state"]));
        Assert.Equal((5, "V1.2.3", UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LOOP), (device.GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_EXPOSURE),
            device.GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION), Hw.GetUIStateCacheService().GetCurrentRecordMode()));
        var tf = Hw.GetRemoteDeviceService().GetCmd<HardwareInterface.RSP_CHECK_TF_CARD_CMD>();
        Assert.Equal((30000L, 12000L), (tf.GetTotal(), tf.GetRemain()));
        Assert.Equal("secret99", device.GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_WIFI_PWD)["pwd"]);
        // The fifth record is the clock request, whose first int is the current year; this only
        // holds if the year does not roll over between send and assert.
        Assert.Equal(DateTime.Now.Year, BitConverter.ToInt32(Sent()[4].data, 0));

        // A timeout-reconnect reply connects again with the found UID: still online, the config is asked again.
        Reply(41016, ((int)LV.IOTYPE.AW_IOTYPE_USER_IPCAM_TIMEOUT_RECONNECT_RESP, new byte[0]));
        // Clearing first makes the photo request the first record, so the reconnect it triggers
        // shows as the connect request right after it.
        ClearSent();
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, 0);
        Frames(5);
        Assert.True(Hw.IsOnline());
        // Only the first two are checked because the reconnect runs the connect chain again and
        // sends more records after them.
        Assert.Equal(new[] { 41016, 41012 }, Sent().Select(s => s.type).Take(2));
    }

    [Fact]
    public void RemoteFilesAreListedDownloadedOverHttpAndDeletedAndTheCardFormatted()
    {
        // Only the video's thumbnail and the video itself are served; a seeded Random makes the
        // 3000 bytes the same on every run.
        var files = new Dictionary<string, byte[]> { ["/mnt/extsd/video/.thumb/20240102_030405F.bmp"] = Bmp, [Video] = new byte[3000] };
        new Random(1).NextBytes(files[Video]);
        using var http = Serve(files);
        Connect();

        // The listing in two reply chunks: totalCnt, currentIndex, then the "path:size;" text.
        Reply(40997, (40998, Ints(2, 0).Concat(Field(Video.Substring(0, 30), 100)).ToArray()),
            (40998, Ints(2, 1).Concat(Field(Video.Substring(30) + ":3000;" + Photo + ":1500;", 100)).ToArray()));
        // The listing's text is split mid-path at 30 characters across the two chunks, so the
        // parser must join chunk text before splitting entries on ';' and ':'.
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
        Frames(3);
        var local = Hw.GetLocalDeviceService();
        RawFile video = local.GetRemoteFile("20240102_030405F.mp4");
        // The URL is the server prefix without its trailing slash plus the camera path, and the
        // size comes from the ":3000" entry.
        Assert.Equal((http.Prefixes.First().TrimEnd('/') + Video, 3000L), (video.getUrl(), video.getSize()));
        Assert.NotNull(local.GetRemoteFile("20240102_030406F.jpg"));

        Reply(41032, (41033, Field(Video, 256)));
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL, video);
        // The thumbnail request carries the camera path in a padded field, read back here with its
        // NULs trimmed.
        Assert.Equal(Video, Text(Sent().Last().data));
        Wait(() => File.Exists(video.getThumbLocal()));
        // The saved thumbnail opens with bytes FF D8, read little-endian as 0xD8FF, so the served
        // BMP is stored as a JPEG.
        Assert.Equal(0xD8FF, BitConverter.ToUInt16(File.ReadAllBytes(video.getThumbLocal()), 0));

        var downloads = Listen<HardwareInterface.RSP_REQUEST_FILE_CMD>();
        Hw.DownloadSpecifiedFile(video);
        Wait(() => downloads.Any(d => d._State == HardwareInterface.RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_SUCCESS));
        // The download is complete only when the local file matches the served bytes exactly.
        Assert.Equal(files[Video], File.ReadAllBytes(local.GetMediaPath() + "20240102_030405F.mp4"));

        // A zero result makes the delete succeed and produce exactly one delete message.
        Reply(41004, (41005, Ints(0)));
        var deleted = Listen<HardwareInterface.RSP_DELETE_FILE_CMD>();
        Hw.DeleteFile(video, RawFile.LocationFlags.Remote);
        Frames(2);
        Assert.Single(deleted);
        // The delete request is the camera path in a 256-byte field.
        Assert.Equal((41004, 256, Video), (Sent().Last().type, Sent().Last().data.Length, Text(Sent().Last().data)));

        Reply(40991, (40992, Ints(0)));
        var formatted = Listen<HardwareInterface.RSP_FORMAT_TF_CARD_CMD>();
        ClearSent();
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_FORMAT_TF_CARD);
        Frames(2);
        // After a successful format the app asks for the file list again a second later; this step
        // reaches that point.
        Engine.Step(1.1f);
        Assert.True(formatted.Single()._Success);
        // The format request carries 1 and the refreshed listing follows it.
        Assert.Equal(new[] { (40991, 1), (40997, 1) }, SentInts());
    }

    [Fact]
    public void PhotoSingleTimerContinuousAndAutoSendTheirIntervals()
    {
        Connect();
        var ui = Hw.GetUIStateCacheService();
        var photos = Listen<HardwareInterface.RSP_TAKE_PHOTO_CMD>();
        // A zero result lets the single photo succeed.
        Reply(41016, (41017, Ints(0)));
        ClearSent();
        // The argument 0 is the int the request carries, as the next assertion shows.
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, 0);
        Frames(2);
        // Passes the delay before the reply's own file-list request.
        Engine.Step(1.1f);
        Assert.Single(photos);
        // The file list is asked for by the capture view on the reply, then by the reply itself.
        Assert.Equal(new[] { (41016, 0), (40997, 1), (40997, 1) }, SentInts());

        // Timer, continuous and auto are picked in the capture bar's rows; each shows the scene's waiting
        // dialog until the device answers.
        Func<int> dialogs = () => UnityEngine.Object.FindObjectsOfType<PIConfirmMessageView>().Length;
        // Continuous's reply below adds an empty record of a second type; exactly one finish
        // message is expected after the three picks.
        var finished = Listen<HardwareInterface.RSP_MOTION_TAKE_PHOTO_FINISH_CMD>();
        Reply(41036, (41037, Ints(0)));
        Reply(41048, (41049, Ints(0)), (41056, new byte[0]));
        Reply(41038, (41039, Ints(0)));
        ClearSent();
        // Timer is row 0, continuous row 1 and auto row 2; each sends its option's index, so
        // options 2, 3 and 5 send 2, 3 and 5.
        foreach (var (row, option) in new[] { (0, 2), (1, 3), (2, 5) })
        {
            Pick("_PhotoSettingScrollView", row, option);
            // The waiting dialog appears as soon as the option is tapped and closes once the reply
            // is handled, within two frames.
            Assert.Equal(1, dialogs());
            Frames(2);
            Assert.Equal(0, dialogs());
        }
        Engine.Step(2.1f);
        // A file-list request sits between continuous and auto, sent on continuous's reply.
        Assert.Equal(new[] { (41036, 2), (41048, 3), (40997, 1), (41038, 5) }, SentInts());
        Assert.Single(finished);
        // Once auto is picked, the timer and continuous values read back as 0 and the capture mode
        // is auto.
        Assert.Equal((0, 0, 5, UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_AUTO), (ui.GetTimeCapture(), ui.GetTimeCon(), ui.GetAutoCapture(), ui.GetCurrentCaptureMode()));
    }

    [Fact]
    public void RecordStartStopAndItsModesSendOnOffSlowMotionLoopAndLapse()
    {
        Connect();
        var ui = Hw.GetUIStateCacheService();
        var starts = Listen<HardwareInterface.RSP_RECORD_START_CMD>();
        var stops = Listen<HardwareInterface.RSP_RECORD_STOP_CMD>();
        // Start and stop send on the loop type (41018) in loop mode and on 41030 in slow-motion
        // mode; each reply's zero result succeeds.
        Reply(41018, (41019, Ints(0)));
        Reply(41030, (41031, Ints(0)));
        ClearSent();
        // Each stop's reply makes the capture view ask for the file list.
        foreach (var mode in new[] { UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LOOP, UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_SLOW })
        {
            // The mode must be set before start, since the request type is chosen from the current
            // record mode.
            ui.SetCurrentRecordMode(mode);
            Hw.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_START);
            Frames(2);
            Hw.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_STOP);
            Frames(2);
        }
        // Loop and lapse are picked in the capture bar's video rows (the record button switches the bar to video).
        Tap(GameObject.Find("_StartRecordBtn").transform);
        Frames(2);
        // Row 0's second option sends (40963, 1) and row 1's third option sends (41028, 2).
        Pick("_VideoSettingScrollView", 0, 1);
        Pick("_VideoSettingScrollView", 1, 2);
        // Start sends 1 and stop sends 0 for each mode, and each stop adds a file-list request.
        Assert.Equal(new[] { (41018, 1), (41018, 0), (40997, 1), (41030, 1), (41030, 0), (40997, 1), (40963, 1), (41028, 2) }, SentInts());
        // Picking lapse leaves the loop value 0, the lapse value 2 and the record mode lapse.
        Assert.Equal((2, 2, 0, 2, UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LAPSE),
            (starts.Count, stops.Count, ui.GetLoopRecord(), ui.GetLaspeRecord(), ui.GetCurrentRecordMode()));
    }

    [Fact]
    public void SettingRowsSendTheirValues()
    {
        Connect();
        ClearSent();
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_SET_EXPOSURE, 3);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE, 2);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_SET_MUTE, 1);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_SET_KEYTONE, 0);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_SET_WATERMARK, 1);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_LED_ON_OFF, 0);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_FACTORY_RESET);
        // Mute and key tone share request type 40973 and differ only by value; factory reset takes
        // no argument yet sends 1.
        Assert.Equal(new[] { (40969, 3), (40967, 2), (40973, 1), (40973, 0), (40989, 1), (41042, 0), (41044, 1) }, SentInts());
        // Every one of these requests is a single 4-byte int.
        Assert.All(Sent(), s => Assert.Equal(4, s.data.Length));

        ClearSent();
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_SET_WIFI_PWD, "12345678", "abcdefgh");
        byte[] wifi = Sent().Single(s => s.type == 41009).data;
        // The Wi-Fi request is three 64-byte fields, 192 bytes in all; the two arguments land in
        // the second and third.
        Assert.Equal((192, "12345678", "abcdefgh"), (wifi.Length, Text(wifi, 64, 64), Text(wifi, 128)));
    }

    [Fact]
    public void LivePreviewRunsWhileTheCaptureViewIsShown()
    {
        var log = new List<string>();
        Action<string, string> onLog = (level, text) => log.Add(text);
        // Subscribed before Connect so the stream's start during boot is logged.
        Engine.LogMessage += onLog;
        var started = Listen<HardwareInterface.RSP_START_VIDEO_STREAM_CMD>();
        Connect();
        // The file-list request is sent when the stream is reported started, so it being last
        // shows the start ran.
        Assert.Equal(40997, Sent().Last().type);
        // Showing the file system leaves the capture view, which stops the stream.
        Simple_Msg.Send<V2V_Show_FileSystem>();
        Engine.LogMessage -= onLog;
        Assert.Single(started);
        // Exactly one start and one stop for stream 0.
        Assert.Equal(new[] { "startVideoStream sid = 0", "stopVideoStream sid = 0" }, log.Where(l => l.Contains("VideoStream sid")));
    }

    [Fact]
    public void OnlyACommandWithALORVEVEXClassAndAPairSendsAnything()
    {
        Connect();
        ClearSent();
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_RTSP_START);
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_TURN_OFF_WIFI);
        // Neither command creates sent.bin, so nothing at all was sent.
        Assert.False(File.Exists(Path.Combine(Root, "sent.bin")));
        // No command object exists for RTSP start, which is why it sends nothing.
        Assert.Null(Hw.GetRemoteDeviceService().GetCmd<HardwareInterface.REQ_RTSP_START_CMD>());
        Hw.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, 0);
        // A command that has both still sends, so the silence above is not a dropped connection.
        Assert.Equal(new[] { 41016 }, Sent().Select(s => s.type));
    }

    [Fact]
    public void FileListJoinsChunksSkipsBadEntriesAndThrowsOnABadSize()
    {
        Connect();
        var rsp = Hw.GetRemoteDeviceService().GetCmd<HardwareInterface.RSP_GET_FILE_LIST_CMD>();
        var lists = Listen<HardwareInterface.RSP_GET_FILE_LIST_CMD>();
        Func<int, int, string, LV.IOMsg> chunk = (total, index, text) =>
            Msg(LV.IOTYPE.NAT_CMD_GET_FILE_LIST_RESP, Ints(total, index).Concat(Field(text, 100)).ToArray());
        // Chunk index 0 restarts the list: this 2099 photo is dropped when the next chunk with
        // index 0 arrives.
        rsp.ProcessRsp(chunk(2, 0, "/mnt/extsd/photo/20990101_000000F.jpg:1;"));
        // The size is cut after "30"; its "00;" arrives in the next chunk, giving 3000.
        rsp.ProcessRsp(chunk(2, 0, Video + ":30"));
        // No list message until the chunk with index total - 1 arrives.
        Assert.Empty(lists);
        // "nocolon" and the empty entry between ";;" are skipped, not failed.
        rsp.ProcessRsp(chunk(2, 1, "00;nocolon;;" + Photo + ":1500;"));
        Assert.Single(lists);
        var local = Hw.GetLocalDeviceService();
        Assert.Equal(new[] { "20240102_030405F.mp4", "20240102_030406F.jpg" }, local.GetRemoteFiles().Select(f => f.getName()).OrderBy(n => n));
        Assert.Equal(3000, local.GetRemoteFile("20240102_030405F.mp4").getSize());

        // A new one-chunk list replaces the whole remote set, so the video is gone.
        rsp.ProcessRsp(chunk(1, 0, Photo + ":1500;"));
        Assert.Null(local.GetRemoteFile("20240102_030405F.mp4"));
        // A size that isn't a number throws FormatException out of ProcessRsp instead of being
        // skipped.
        Assert.Throws<FormatException>(() => rsp.ProcessRsp(chunk(1, 0, Photo + ":big;")));
    }

    [Fact]
    public void ShortRepliesReadAsZeroAndNonZeroResultsFail()
    {
        Connect();
        var service = Hw.GetRemoteDeviceService();
        var device = Hw.GetConnectDevice();
        var tf = service.GetCmd<HardwareInterface.RSP_CHECK_TF_CARD_CMD>();
        // Only one int arrives, so the missing remaining space reads as 0.
        tf.ProcessRsp(Msg(LV.IOTYPE.NAT_CMD_CHECK_TF_CARD_RESP, Ints(500)));
        Assert.Equal((500L, 0L), (tf.GetTotal(), tf.GetRemain()));

        // Starting from RMT_NULL makes the change to lapse visible.
        Hw.GetUIStateCacheService().SetCurrentRecordMode(UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_NULL);
        service.GetCmd<HardwareInterface.RSP_GET_CONFIG_CMD>().ProcessRsp(Msg(LV.IOTYPE.NAT_CMD_GET_CONFIG_RESP, Ints(1, 0, 7)));
        Assert.Equal(UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LAPSE, Hw.GetUIStateCacheService().GetCurrentRecordMode());
        // The reply carries three ints: quality is 1, the missing exposure reads 0 and the missing
        // version reads as empty.
        Assert.Equal((1, 0, ""), (device.GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_RECORDER_QUALITY),
            device.GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_EXPOSURE), device.GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION)));

        // The base message type catches both results in order.
        var results = Listen<State_Base_Msg>();
        service.GetCmd<HardwareInterface.RSP_LED_ON_OFF_CMD>().ProcessRsp(Msg(LV.IOTYPE.NAT_CMD_LED_ON_OFF_RESP, Ints(1)));
        service.GetCmd<HardwareInterface.RSP_SET_WATERMARK_CMD>().ProcessRsp(Msg(LV.IOTYPE.NAT_CMD_SET_WATERMARK_RESP, Ints(0)));
        // LED's result 1 fails and watermark's 0 succeeds.
        Assert.Equal(new[] { State_Base_Msg.ENUM_RESULT.ER_FAILED, State_Base_Msg.ENUM_RESULT.ER_SUCCESS }, results.Select(r => r._Result));
        var format = service.GetCmd<HardwareInterface.RSP_FORMAT_TF_CARD_CMD>();
        format.ProcessRsp(Msg(LV.IOTYPE.NAT_CMD_FORMAT_TF_CARD_RESP, Ints(-1)));
        // Any nonzero result fails, including -1.
        Assert.False(format._Success);
    }

    // The camera's page as a tester reaches it with typed lines (host/Program.Deliver): the capture bar's
    // thumbnail of the latest photo, the Files tab, the dropdown's camera option, the second row's download
    // button, the player left by the back key and by its back button, the Wi-Fi password fields.
    [Fact]
    public void TypedLinesOpenTheCameraPageDownloadTheNthFileTypeAPasswordAndGoBack()
    {
        // Both files and only the photo's thumbnail are served; the photo is the latest file,
        // whose thumbnail the capture bar shows.
        var files = new Dictionary<string, byte[]> { [Video] = new byte[3000], [Photo] = new byte[1500], ["/mnt/extsd/photo/.thumb/20240102_030406F.bmp"] = Bmp };
        new Random(2).NextBytes(files[Video]);
        using var http = Serve(files);
        // One chunk holding both entries, so total 1 and index 0.
        Reply(40997, (40998, Ints(1, 0).Concat(Field(Video + ":3000;" + Photo + ":1500;", 100)).ToArray()));
        Reply(41032, (41033, Field(Photo, 256)));
        Connect();
        UnityEngine.UI.RawImage thumb = UnityEngine.Object.FindObjectOfType<LORVEVEXCaptureView>()._PreMediaGo.GetComponent<UnityEngine.UI.RawImage>();
        Wait(() => thumb.texture != null);
        // The texture has the 8x4 size of the served BMP.
        Assert.Equal((8, 4), (thumb.texture.width, thumb.texture.height));
        Program.Deliver("_FileSystemToggle OnPointerClick");
        Frames(2);
        Program.Deliver("_LocationDropdown pick 1");
        Frames(3);
        var downloads = Listen<HardwareInterface.RSP_REQUEST_FILE_CMD>();
        // The second row is the video, as the byte comparison below confirms.
        Program.Deliver("mDownLoadButton#2 OnPointerClick");
        Wait(() => downloads.Any(d => d._State == HardwareInterface.RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_SUCCESS));
        Assert.Equal(files[Video], File.ReadAllBytes(Hw.GetLocalDeviceService().GetMediaPath() + "20240102_030405F.mp4"));

        Program.Deliver("mMainButton#1 OnPointerClick");
        Frames(2);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<PIPlayerView>());
        // The back key closes the player just as its back button does below.
        Program.Deliver("key Escape");
        Frames(2);
        Assert.Null(UnityEngine.Object.FindObjectOfType<PIPlayerView>());
        Program.Deliver("mMainButton#2 OnPointerClick");
        Frames(2);
        Program.Deliver("mBackBtn OnPointerClick");
        Frames(2);
        Assert.Null(UnityEngine.Object.FindObjectOfType<PIPlayerView>());

        Program.Deliver("_SettingToggle OnPointerClick");
        Frames(2);
        foreach (string field in new[] { "mOldPassword type secret99", "mNewPassword type abcd1234", "mConfirmPassword type abcd1234" })
        {
            Program.Deliver(field);
        }
        Program.Deliver("PIDeviceInfoDynamicPageView._PasswordSettingPrefab(Clone)/mButton OnPointerClick");
        // The new password lands in the request's third 64-byte field.
        Assert.Equal("abcd1234", Text(Sent().Single(s => s.type == 41009).data, 128));
        // The whole typed-line walk must raise no exception in the app.
        Assert.Empty(_Exceptions);
    }

    // The settings page's format, confirmed, queues two waiting locks (the row's and the request's); the
    // reply and the page close them, so the factory reset's confirm shows next and its request goes out.
    [Fact]
    public void AConfirmedFormatLeavesNoDialogSoAFactoryResetCanBeConfirmed()
    {
        Connect();
        Func<PIConfirmMessageView> dialog = () => UnityEngine.Object.FindObjectOfType<PIConfirmMessageView>();
        // The start-up search's notice (no camera Wi-Fi joined) is closed first, as the user does.
        Tap(dialog().mButtonCancel);
        Program.Deliver("_SettingToggle OnPointerClick");
        Frames(2);
        // A zero result lets the format succeed and release its waiting lock.
        Reply(40991, (40992, Ints(0)));
        ClearSent();
        foreach (ENUM_COMMAND_DEF row in new[] { ENUM_COMMAND_DEF.REQ_FORMAT_TF_CARD, ENUM_COMMAND_DEF.REQ_FACTORY_RESET })
        {
            // Each row is found by the command it requests, then cast to the simple view to reach
            // its button.
            Tap(((PIDeviceInfoItemSimpleView)UnityEngine.Object.FindObjectsOfType<PIDeviceInfoItemBaseView>().Single(r => r._SettingItem._EnumCmdReq == row)).mButton);
            Frames(2);
            Tap(dialog().mButton);
            Frames(3);
            // The reply, the file-list refresh and the lock closings run over this time; if a lock
            // stayed open, the reset's confirm would not show.
            Engine.Step(2.1f);
            Frames(2);
        }
        // File-list requests are left out because the format triggers them; format and reset each
        // send 1.
        Assert.Equal(new[] { (40991, 1), (41044, 1) }, SentInts().Where(s => s.Item1 != 40997));
        Assert.Empty(_Exceptions);
    }
}
