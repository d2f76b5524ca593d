/*
 * Drives whole screens under the EngineTest harness. Each test writes files into the media folder,
 * boots a brand and closes its start notices with Launch, then taps controls and checks the views
 * shown, the UI state cache, the local device service and the files left on disk. The constructor
 * sets the brand environment variables before every test and Dispose clears them, together with
 * the two that only the camera test sets. State lives in singletons reached through Manager, so
 * assertions read it straight after the taps and frames that change it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreFramework;
using HardwareInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Mode = VRView.ENUM_SHOWMESH_MODE;

// The screens as the host builds them: taps sent as the host sends a typed line "<object> OnPointerClick",
// local files written into the media folder LocalDeviceServiceBase reads (names as each brand's camera
// names them, which its SetFileCreateTime parses).
public class ScreensTests : EngineTest
{
    /// <summary>
    /// Each entry is NAME=value and is split on '='; no value contains another '=', so index 1 is
    /// the whole value.
    /// </summary>
    static readonly string[] Settings = { "APP_SHARESERVER=http://127.0.0.1:9", "APP_TQ_SERVER_IP=127.0.0.2", "APP_YJ_CAMERA_IP=127.0.0.2" };

    public ScreensTests()
    {
        Array.ForEach(Settings, s => Environment.SetEnvironmentVariable(s.Split('=')[0], s.Split('=')[1]));
    }

    /// <summary>
    /// APP_DEVICE_IPADDR and IPCAMERA_REPLY_DIR are cleared as well, so a test that runs later does
    /// not find the camera test's HTTP server or reply files. IPCAMERA_REPLY_DIR is reset with
    /// setenv, the same call that sets it.
    /// </summary>
    public override void Dispose()
    {
        Array.ForEach(Settings, s => Environment.SetEnvironmentVariable(s.Split('=')[0], null));
        Environment.SetEnvironmentVariable("APP_DEVICE_IPADDR", null);
        setenv("IPCAMERA_REPLY_DIR", "", 1);
        base.Dispose();
    }

    /// <summary>
    /// The folder the local device service lists. Launch writes here, and the clear-cache test
    /// expects it to be gone afterwards.
    /// </summary>
    static string Media => Application.persistentDataPath + "/main/media/";
    /// <summary>
    /// An 8x4 image; the photo test checks that the texture the player loads has these sizes.
    /// </summary>
    static readonly byte[] Jpeg = new Texture2D(8, 4).EncodeToJPG();
    /// <summary>
    /// The bytes given to every .mp4 name and served by the camera test's HTTP server. The stub
    /// player opens the file but never decodes it.
    /// </summary>
    static readonly byte[] Mp4 = { 0, 0, 0, 16, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'i', (byte)'s', (byte)'o', (byte)'m', 0, 0, 2, 0 };
    static HardwareInterfaceManager Manager => MonoSingleton<HardwareInterfaceManager>.Instance;
    static UIStateCacheServiceBase Cache => Manager.GetUIStateCacheService();

    // Writes the files, starts the brand with its scene and closes the notices shown at start (no camera
    // Wi-Fi joined, RZ's screen-lock tip) as the user would.
    static void Launch(string brand, params string[] files)
    {
        Directory.CreateDirectory(Media);
        // Only names ending in ".mp4" get the video bytes; every other name gets the JPEG, so
        // "20180306_090000.JPG" and the "VR_" file are real images too.
        Array.ForEach(files, f => File.WriteAllBytes(Media + f, f.EndsWith(".mp4") ? Mp4 : Jpeg));
        Boot(brand, withScene: true);
        Frames(3);
        // Closes dialogs one at a time until none is shown. A dialog whose cancel button is
        // visible is cancelled; a one-button notice is confirmed.
        for (PIConfirmMessageView d; (d = Dialog) != null;)
        {
            Tap(d.mButtonCancel.gameObject.activeSelf ? d.mButtonCancel : d.mButton);
        }
    }

    static void Tap(string path) => Tap(GameObject.Find(path).transform);

    static void Tap(Component c)
    {
        // SendMessage calls OnPointerClick on every component of the object, so a Button or Toggle
        // reacts as to a click. The three frames after it let the screen settle before the caller
        // asserts.
        c.gameObject.SendMessage("OnPointerClick", new PointerEventData(EventSystem.current));
        Frames(3);
    }

    // Frames in real time until done (files are read by WWW on a background task).
    static void Until(Func<bool> done)
    {
        // Stops after about five seconds of wall time even if done never becomes true, without
        // failing, so the caller's next assertion reports the timeout. It sleeps 1 ms between
        // steps so the background reads can progress.
        for (var clock = System.Diagnostics.Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < 5; System.Threading.Thread.Sleep(1))
        {
            Engine.Step();
        }
    }

    static T Shown<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();
    static T[] All<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>();
    static PIConfirmMessageView Dialog => Shown<PIConfirmMessageView>();
    static string Text(string key) => Singleton<LocalizationConfig>.Instance.GetStringByName(key);
    /// <summary>
    /// The text of the first title of the toast currently shown.
    /// </summary>
    static string Toast => Shown<PIToastView>().mTitle[0].text;
    /// <summary>
    /// Single throws if no item or several items carry the name, so the tests use distinct file
    /// names.
    /// </summary>
    static PIFileItemView Item(string name) => All<PIFileItemView>().Single(i => i.mFile.getName() == name);
    static string[] Names(PIFileListView list) => list.GetComponentsInChildren<PIFileItemView>().Select(i => i.mFile.getName()).ToArray();
    static string[] Names(IEnumerable<RawFile> files) => files.Select(f => f.getName()).ToArray();
    /// <summary>
    /// Each int becomes four bytes in the machine's byte order, so Ints(1, 0) is eight bytes.
    /// </summary>
    static byte[] Ints(params int[] v) => v.SelectMany(BitConverter.GetBytes).ToArray();
    /// <summary>
    /// Pads with zero bytes up to n. For example, Field("V1", 32) is the two characters followed by
    /// 30 zeros. n - s.Length counts characters, so s must be ASCII, and an s longer than n throws.
    /// </summary>
    static byte[] Field(string s, int n) => System.Text.Encoding.UTF8.GetBytes(s).Concat(new byte[n - s.Length]).ToArray();

    // LORVEVEX online: the native ipcamera stand-in finds the camera by the search reply file and
    // answers the config and file list requests (formats at the top of stubs/native/ipcamera.c); the
    // connect opens capture. The camera's files come over HTTP from the device address. The camera list
    // is there again after another tab; a camera video downloaded in the player is played from the copy.
    [Fact]
    public void TheMainNavigationTabsOpenTheirScreens()
    {
        const string Video = "/mnt/extsd/video/20240102_030405F.mp4";
        // Port 0 lets the system pick a free port. It is read back and released so the
        // HttpListener can bind the same port.
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var http = new System.Net.HttpListener { Prefixes = { url + "/" } };
        http.Start();
        // Answers the camera video path with the Mp4 bytes and any other path with an empty 404.
        // The loop ends only when GetContextAsync throws, which happens once http is disposed at
        // the end of the test.
        System.Threading.Tasks.Task.Run(async () =>
        {
            for (System.Net.HttpListenerContext c; (c = await http.GetContextAsync()) != null; c.Response.Close())
            {
                c.Response.StatusCode = c.Request.Url.AbsolutePath == Video ? 200 : 404;
                c.Response.OutputStream.Write(c.Request.Url.AbsolutePath == Video ? Mp4 : new byte[0]);
            }
        });
        Environment.SetEnvironmentVariable("APP_DEVICE_IPADDR", url);
        setenv("IPCAMERA_REPLY_DIR", Root, 1);
        // The file list body is two ints followed by a 100-byte field holding "path:size;". The
        // size 16 is the length of Mp4, which the HTTP server sends for that path.
        byte[] list = Ints(1, 0).Concat(Field(Video + ":16;", 100)).ToArray();
        // The reply file has a header of two ints, 40998 and the body's byte count, followed by
        // the body itself.
        File.WriteAllBytes(Path.Combine(Root, "40997.bin"), Ints(40998, list.Length).Concat(list).ToArray());
        Launch("LORVEVEX");
        // No search reply exists yet, so the capture tab finds no camera and must show the
        // connection screen.
        Tap("_CaptureToggle");
        Assert.NotNull(Shown<PIConnectionView>());
        // The search reply is written only now: a 20-byte id field followed by a 16-byte address
        // field.
        File.WriteAllBytes(Path.Combine(Root, "search.bin"), Field("X720UID0001", 20).Concat(Field("127.0.0.1", 16)).ToArray());
        // The header's 96 is the byte count of the rest: sixteen ints (64 bytes) plus the 32-byte
        // version field.
        File.WriteAllBytes(Path.Combine(Root, "41012.bin"), Ints(41013, 96, 2, 3, 0, 1, 1, 0, 0, 0, 5, 2, 0, 1, 1, 3, 0, 1).Concat(Field("V1", 32)).ToArray());
        Engine.Step(5f);
        Frames(12);
        Assert.NotNull(Shown<PICaptureCenterView>());
        // The flip set here is checked again after the tab round trip below.
        Tap(Shown<PICaptureCenterView>().mUpsideToggle);
        Tap("_SettingToggle");
        Assert.Equal((true, false), (Shown<PIDeviceInfoView>() != null, Shown<PICaptureCenterView>() != null));
        Tap("_FileSystemToggle");
        Assert.Equal((true, false, null), (Shown<PIFileSystemView>() != null, Shown<PIDeviceInfoView>() != null, Dialog));
        // Invokes the location dropdown's handler with entry 1 directly, which switches the screen
        // to the camera's list.
        Shown<PIFileSystemView>()._LocationDropdown._onDropDownValueChanged.Invoke(1);
        Assert.Equal(new[] { "20240102_030405F.mp4" }, Names(Shown<PIRemoteFileListView>().mVideoListView));
        Tap("_CaptureToggle");
        Assert.Equal((true, false), (Shown<PICaptureCenterView>() != null, Shown<PIFileSystemView>() != null));
        // The flip chosen before leaving is kept.
        Assert.True(Cache.GetCamDirDown() && Shown<PICaptureCenterView>().mUpsideToggle.isOn);
        Tap("_FileSystemToggle");
        Assert.Equal(new[] { "20240102_030405F.mp4" }, Names(Shown<PIRemoteFileListView>().mVideoListView));
        // The remote list opens on another page, so the video toggle is tapped before the item can
        // be found.
        Tap(Shown<PIRemoteFileListView>().mVideoToggle);
        Tap(Item("20240102_030405F.mp4").mMainButton);
        Tap(Shown<PIPlayerView>().mDownloadBtn);
        var video = Shown<PIPlayerController>()._ActivePlayerController;
        // The player first streams from the HTTP address. Once the download is done, its URL
        // leaves "http" and points at the local copy.
        Until(() => !video._CurrentUrl.StartsWith("http"));
        // The copy keeps the camera's file name and lands in the local media folder.
        Assert.Equal(Media + "20240102_030405F.mp4", video._CurrentUrl);
        Assert.Empty(_Exceptions);
    }

    // LORVEVEX's file screen empties both lists when it closes; they come back after another tab and the player.
    [Fact]
    public void TheLocalFileListShowsThePhotosAndVideosOfTheMediaFolderByDay()
    {
        // The upper-case ".JPG" counts as a photo. The "VR_" file appears in neither list.
        Launch("LORVEVEX", "20180305_142530.jpg", "20180306_090000.JPG", "20180305_142531.mp4", "VR_20180305_142532.jpg");
        Tap("_FileSystemToggle");
        var local = Shown<PILocalFileListView>();
        // Newest day first, so the 6 March photo comes ahead of the 5 March one.
        Assert.Equal(new[] { "20180306_090000.JPG", "20180305_142530.jpg" }, Names(local.mImageListView));
        Assert.Equal(new[] { "20180305_142531.mp4" }, Names(local.mVideoListView));
        // Day headers are the content children that have no PIFileItemView. Their text has no zero
        // padding: "2018-3-6", not "2018-03-06".
        Assert.Equal(new[] { "2018-3-6", "2018-3-5" }, local.mImageListView._ContentTrans.Cast<Transform>()
            .Where(t => t.GetComponent<PIFileItemView>() == null).Select(t => t.GetComponentInChildren<UnityEngine.UI.Text>()?.text).Where(t => t != null));
        Tap("_SettingToggle");
        Tap("_FileSystemToggle");
        Assert.Equal(new[] { "20180306_090000.JPG", "20180305_142530.jpg" }, Names(local.mImageListView));
        Tap(Item("20180305_142530.jpg").mMainButton);
        // Escape closes the photo player opened by the tap and returns to the file screen.
        Engine.PressKey(KeyCode.Escape);
        Frames(3);
        Assert.Equal(new[] { "20180305_142531.mp4" }, Names(local.mVideoListView));
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void DeletingLocalFilesAsksForASelectionThenForConfirmation()
    {
        Launch("TQ", "20180305_142530.jpg", "20180306_090000.jpg");
        Tap("_FileSystemToggle");
        Tap("Files/mToggleFileEdit");
        Tap("mFileEditView/_OkBtn");
        // OK with nothing selected shows a one-button warning; its cancel button is hidden.
        Assert.Equal((Text("file_warning_delete_select_file"), false), (Dialog.mTitle.text, Dialog.mButtonCancel.gameObject.activeSelf));
        Tap(Dialog.mButton);
        // Confirming the warning keeps edit mode open so the user can still select a file.
        Assert.NotNull(GameObject.Find("Files/mFileEditView"));
        // In edit mode a tap selects the item instead of opening it in the player.
        Tap(Item("20180305_142530.jpg").mMainButton);
        Tap("mFileEditView/_OkBtn");
        Assert.Equal(Text("file_warning_delete"), Dialog.mTitle.text);
        Tap(Dialog.mButton);
        // Only the selected file is removed from disk.
        Assert.Equal(new[] { "20180306_090000.jpg" }, Directory.GetFiles(Media).Select(Path.GetFileName));
        Assert.Equal(new[] { "20180306_090000.jpg" }, Names(Shown<PILocalFileListView>().mImageListView));
        Assert.Equal(Text("file_warning_delete_complete"), Toast);
        // A finished delete closes edit mode.
        Assert.Null(GameObject.Find("Files/mFileEditView"));
        Assert.Empty(_Exceptions);
    }

    // A swipe to the video page, not a tab, makes the edit act on the videos.
    [Fact]
    public void AfterASwipeToTheVideoPageTheEditDeletesTheSelectedVideo()
    {
        Launch("TQ", "20180305_142530.jpg", "20180305_142531.mp4");
        Tap("_FileSystemToggle");
        GameObject pages = GameObject.Find("Local/Pages");
        // Position (1, 0) scrolls to the right end of the pages, where the video page is.
        // OnEndDrag then lets ScrollSnap settle on it as after a drag; it is passed null, so its
        // handler must not read the event data.
        pages.GetComponent<UnityEngine.UI.ScrollRect>().normalizedPosition = new Vector2(1, 0);
        pages.GetComponent<ScrollSnap>().OnEndDrag(null);
        Tap("Files/mToggleFileEdit");
        // The video item is found and selected because the edit now acts on the video page.
        Tap(Item("20180305_142531.mp4").mMainButton);
        Tap("mFileEditView/_OkBtn");
        Tap(Dialog.mButton);
        Assert.Equal(new[] { "20180305_142530.jpg" }, Directory.GetFiles(Media).Select(Path.GetFileName));
        Assert.Empty(_Exceptions);
    }

    // TQ offers sphere in/out, asteroid, VR and one-eye pano. The host's scene gives its renderers no
    // material, which leaving the pano mode needs (PanoBoardRenderMaterialManager.ShiftCurrentShow), so pano is last.
    [Fact]
    public void ALocalPhotoOpensInThePlayerAndTakesTheViewModesGravityAndFlip()
    {
        Launch("TQ", "20180305_142530.jpg");
        Tap("_FileSystemToggle");
        Tap(Item("20180305_142530.jpg").mMainButton);
        // When no photo view is shown, ?. gives null, and null == false is false, so the wait
        // continues rather than ending early.
        Until(() => Shown<PIPhotoPlayerView>()?.mWaitingObj.activeSelf == false);
        var player = Shown<PIPlayerView>();
        var vr = UIViewSingleton<VRView>.Instance;
        Assert.Equal(("20180305_142530.jpg", false), (player.mTitle.text, Shown<PIPhotoPlayerView>().mWaitingObj.activeSelf));
        // The first preloaded texture holds the 8x4 JPEG decoded from the file.
        Texture photo = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.mPreTextureArr[0];
        Assert.Equal((8, 4), (photo.width, photo.height));
        Assert.Equal(Mode.SMT_SPHERE_IN, vr._CurrentMeshMode);
        Tap(player.mGravityToggle);
        var spherein = (ScreenMeshSpherein)vr.GetActiveScreenMesh();
        Assert.True(Cache.GetUseGravity());
        // With gravity on, the sphere-in mesh hangs under the head transform.
        Assert.Same(spherein._Head.transform, spherein.transform.parent);
        Tap(player.mUpsideToggle);
        // Flip is applied to the sphere-out mesh even while sphere-in is showing; it takes its
        // stored flip rotation.
        var sphereout = vr.GetAllScreenMesh().Single(m => m.mShowMeshMode == Mode.SMT_SPHERE_OUT);
        Assert.True(Cache.GetCamDirDown());
        Assert.Equal(sphereout.mFlipOrgQuaternion, sphereout.transform.localRotation);
        // One tap a mode, back and forth (the mode toggles are one group).
        foreach (var (toggle, mode) in new[] { ("sphereout", Mode.SMT_SPHERE_OUT), ("asteroid", Mode.SMT_ASTEROID), ("spherein", Mode.SMT_SPHERE_IN),
            ("asteroid", Mode.SMT_ASTEROID), ("vr", Mode.SMT_VR), ("pano", Mode.SMT_ONE_EYE_PANO) })
        {
            Tap("ViewModeView/_" + toggle + "_Toggle");
            Assert.Equal(mode, vr._CurrentMeshMode);
            Assert.Equal(new[] { mode }, vr.GetAllScreenMesh().Where(m => m.gameObject.activeSelf).Select(m => m.mShowMeshMode));
            // The toast must show the localized name of the mode, not the enum name that starts
            // with "SMT_".
            Assert.Equal((Text(mode.ToString()), false), (Toast, Toast.StartsWith("SMT_")));
            // The gravity toggle is offered only in sphere-in mode.
            Assert.Equal(mode == Mode.SMT_SPHERE_IN, player.mGravityToggle.gameObject.activeSelf);
        }
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void ALocalVideoOpensInTheVideoPlayer()
    {
        Launch("TQ", "20180305_142531.mp4");
        Tap("_FileSystemToggle");
        Tap("mVideoToggle");
        Tap(Item("20180305_142531.mp4").mMainButton);
        // The pattern match yields false until the current decoder is an AVProMediaPlayerCtrl. The
        // stub player raises FirstFrameReady one Update after ReadyToPlay, so the wait lasts at
        // least two frames after the open.
        Until(() => MonoSingleton<DecoderManager>.Instance.GetCurrentDecoder() is AVProMediaPlayerCtrl d && d._FirstFrameReady);
        Assert.Equal("20180305_142531.mp4", Shown<PIPlayerView>().mTitle.text);
        Assert.Equal((true, false), (Shown<PIVideoPlayerView>() != null, Shown<PIPhotoPlayerView>() != null));
        Assert.True(Assert.IsType<AVProMediaPlayerCtrl>(MonoSingleton<DecoderManager>.Instance.GetCurrentPlayerDecoder())._FirstFrameReady);
        Assert.Empty(_Exceptions);
    }

    // RZ's settings page: RTSP URL, file order, language, G-sensor, clear cache (presets, map type and
    // speed unit rows are in other brands' pages; their rules are below).
    [Fact]
    public void AppSettingRowsApplyTheChosenValue()
    {
        Launch("RZ", "2018-03-05-14-25-30.jpg");
        Tap("_SettingToggle");
        // Finds the row by its command name; Single fails if the page has none or several.
        PIDeviceInfoItemBaseView Row(string cmd) => All<PIDeviceInfoItemBaseView>().Single(r => r._SettingItem._CmdReq == cmd);
        // Opens the row's option list and taps the option whose value matches.
        void Choose(string cmd, int value)
        {
            Tap(((PIDeviceInfoItemMultiOptionView)Row(cmd)).mButton);
            Tap(All<PIItemOptionItemView>().Single(o => o.mValue == value).mToggle);
        }
        Choose("APPSETTING_FILE_ORDER", 1);
        Assert.Equal(1, Manager.GetLocalDeviceService().GetFileOrder());
        // The row's description shows the chosen option's localized text.
        Assert.Equal(Text("file_order_oldest"), Row("APPSETTING_FILE_ORDER").mDesc.text);
        Choose("APPSETTING_LANGUAGE", 0);
        Assert.Equal(0, Singleton<LocalizationConfig>.Instance.GetLanguage());
        Choose("APPSETTING_VIDEO_GSENSOR", 1);
        Assert.True(Cache.GetUseGravity());
        // The option panel stays open after a choice, so it is closed before changing tab.
        Tap(Shown<PIItemOptionView>().mCloseBtn);
        Tap("_FileSystemToggle");
        Tap("_SettingToggle");
        // Language 0 was chosen above, so the row texts here are that language's strings. The
        // G-sensor row shows the "on" option after the round trip through another tab.
        Assert.Equal("打开", Row("APPSETTING_VIDEO_GSENSOR").mDesc.text);
        Tap(((PIDeviceInfoItemInputListView)Row("APPSETTING_SETUP_VIDEO_RTSP")).mButton);
        // Setting the input text alone, with no further tap, must store it under RTSPUrl.
        Shown<PIItemOptionInputItemView>().mInput.text = "rtsp://127.0.0.1/live";
        Assert.Equal("rtsp://127.0.0.1/live", PlayerPrefs.GetString("RTSPUrl"));
        Tap(((PIDeviceInfoItemSimpleView)Row("APPSETTING_CLEAR_CACHE")).mButton);
        Assert.Equal("删除所有已下载的媒体和缓存吗？", Dialog.mTitle.text);
        Tap(Dialog.mButton);
        // Confirming removes the whole media folder, not only its files.
        Assert.False(Directory.Exists(Media));
        Assert.Empty(_Exceptions);
    }

    // Days newest first and newest first within a day; file order 1 reverses both. Only mp4/jpg/png in
    // either case count, without "VR_" and download temporaries.
    [Fact]
    public void LocalFilesAreGroupedByDayInTheFileOrder()
    {
        Directory.CreateDirectory(Media);
        // Every file gets JPEG bytes, so only the name decides what counts. The "VR_" name, the
        // "_DLTMP" name and the ".gif" are left out, leaving four files.
        Array.ForEach(new[] { "20180305_080000.jpg", "20180305_090000.PNG", "20180306_070000.jpg", "20180304_100000.MP4",
            "VR_20180306_080000.jpg", "20180306_090000_DLTMP.jpg", "20180306_100000.gif" }, f => File.WriteAllBytes(Media + f, Jpeg));
        // Booted without the scene; the test uses the local device service alone.
        Boot("TQ");
        LocalDeviceServiceBase local = Manager.GetLocalDeviceService();
        Assert.Equal(4, local.CheckLocalFiles().Count);
        // Photos only: 6 March 07:00 first, then 5 March 09:00 and 08:00. The upper-case ".PNG"
        // counts.
        Assert.Equal(new[] { "20180306_070000.jpg", "20180305_090000.PNG", "20180305_080000.jpg" }, Names(local.GetFiles(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_PHOTO)));
        // Day keys cover photos and videos, so the ".MP4" adds 4 March as the last day.
        Assert.Equal(new[] { "2018-3-6", "2018-3-5", "2018-3-4" }, Enumerable.Range(0, 3)
            .Select(i => local.GetFilesDicByCreateDay(RawFile.LocationFlags.Local, RawFile.FileType.VideoAndPhoto).GetKeyFromKeyIndex(i)));
        // The latest photo is the 6 March one, and it stays so after the order is reversed below.
        local.GetLatestFile(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_PHOTO, out List<RawFile> day, out int index);
        Assert.Equal("20180306_070000.jpg", day[index].getName());
        // 5 is out of range for the order and is stored as 1.
        local.SetFileOrder(5);
        Assert.Equal(1, local.GetFileOrder());
        // Order 1 reverses both the days and the files within each day.
        Assert.Equal(new[] { "20180305_080000.jpg", "20180305_090000.PNG", "20180306_070000.jpg" }, Names(local.GetFiles(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_PHOTO)));
        local.GetLatestFile(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_PHOTO, out day, out index);
        Assert.Equal("20180306_070000.jpg", day[index].getName());
        Assert.Empty(_Exceptions);
    }

    // Select-all acts on the shown tab and, once set, answers with every file of that type; a second
    // select-all clears it; a tap in delete mode toggles one file.
    [Fact]
    public void SelectionInDeleteModeFollowsSelectAllAndTaps()
    {
        Launch("TQ", "20180305_142530.jpg", "20180306_090000.jpg", "20180305_142531.mp4");
        Tap("_FileSystemToggle");
        Tap("Files/mToggleFileEdit");
        var local = Shown<PILocalFileListView>();
        // Select-all on the photo tab picks both photos, newest first, and leaves the video
        // unselected.
        Tap("mFileEditView/_SelectBtn");
        Assert.Equal(new[] { "20180306_090000.jpg", "20180305_142530.jpg" }, Names(local.GetSelectList()));
        Assert.False(Item("20180305_142531.mp4").IsSelected());
        Tap("mFileEditView/_SelectBtn");
        Assert.Empty(local.GetSelectList());
        Tap(Item("20180305_142530.jpg").mMainButton);
        Assert.Equal(new[] { "20180305_142530.jpg" }, Names(local.GetSelectList()));
        Tap(Item("20180305_142530.jpg").mMainButton);
        Assert.Empty(local.GetSelectList());
        Assert.Empty(_Exceptions);
    }

    [Theory]
    [InlineData("LORVEVEX", "oneD,twoD,spherein,sphereout,cylinderOut,normal,vr")]
    [InlineData("TQ", "sphereout,spherein,asteroid,vr,pano")]
    [InlineData("RZ", "spherein,sphereout,asteroid,pano")]
    [InlineData("USB", "spherein,sphereout,asteroid,pano")]
    [InlineData("YJ", "asteroid,spherein,sphereout,vr,pano,twoD,oneD,cylinderOut,normal")]
    public void EachBrandOffersItsViewModes(string brand, string modes)
    {
        Launch(brand);
        var view = UIViewSingleton<ViewModeView>.Instance;
        // Names of the form "_X_Toggle" split on '_' into "", X and "Toggle", so index 1 is the
        // mode name. The active toggles are read in child order, and _ShowGroup_Toggle is not a
        // mode.
        Assert.Equal(modes, string.Join(",", view.transform.Cast<Transform>()
            .Where(t => t.gameObject.activeSelf && t.name.EndsWith("_Toggle") && t.name != "_ShowGroup_Toggle").Select(t => t.name.Split('_')[1])));
        // The count the view reports must match the toggles shown, for example 5 for TQ.
        Assert.Equal(modes.Split(',').Length, view.GetAvaliableViewModeCount());
    }

    // App commands with no row: names in any case; v picks the RTSP field; G-sensor reads back as set;
    // a capture preset clears the others and sets its mode unless 0; slow record keeps the record mode.
    [Fact]
    public void TheSettingParserAppliesAppCommands()
    {
        Launch("RZ");
        // The item carries only the command name; v is the value, and s is the text used by string
        // fields.
        bool Do(string cmd, int v, string s = "") => PISettingDeviceParser.DoAppCmd(new SettingPageConfig.SettingItem { _CmdReq = cmd }, v, null, s);
        int Get(string cmd) => PISettingDeviceParser.GetAppCmdValue(new SettingPageConfig.SettingItem { _CmdReq = cmd });
        Assert.False(Do("APPSETTING_NO_SUCH", 1));
        // The lower-case name still sets the map type to 2, as read back below, although DoAppCmd
        // returns false for it.
        Assert.False(Do("appsetting_map_type", 2));
        Do("APPSETTING_VELOCITY_UNIT", 1);
        Assert.Equal((2, 1), (Get("APPSETTING_MAP_TYPE"), Get("APPSETTING_VELOCITY_UNIT")));
        Do("APPSETTING_VIDEO_GSENSOR", 1);
        Assert.Equal((true, 1), (Cache.GetUseGravity(), Get("APPSETTING_VIDEO_GSENSOR")));
        Do("APPSETTING_VIDEO_GSENSOR", 0);
        Assert.Equal((false, 0), (Cache.GetUseGravity(), Get("APPSETTING_VIDEO_GSENSOR")));
        Do("APPSETTING_SETUP_VIDEO_RTSP", 1, "25");
        Do("APPSETTING_SETUP_VIDEO_RTSP", 3, "ignored");
        var rtsp = new SettingPageConfig.SettingItem { _CmdReq = "APPSETTING_SETUP_VIDEO_RTSP" };
        // Field 1 holds "25" from the first call. Field 3 stays empty even though "ignored" was
        // passed with v 3. Field 2 holds a value that no call here sets.
        Assert.Equal(new[] { "", "25", "600000", "" }, Enumerable.Range(0, 4).Select(i => PISettingDeviceParser.GetAppCmdStringValue(rtsp, i)));
        Do("APPSETTING_SETUP_AUTO_CAPTURE", 5);
        Do("APPSETTING_SETUP_TIME_CAPTURE", 3);
        // Timed capture 3 clears the auto capture value set just before it to 0 and makes the
        // timer the current capture mode.
        Assert.Equal((3, 0, UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_TIMER), (Get("APPSETTING_SETUP_TIME_CAPTURE"), Get("APPSETTING_SETUP_AUTO_CAPTURE"), Cache.GetCurrentCaptureMode()));
        Do("APPSETTING_SETUP_TIME_CAPTURE", 0);
        // Timed capture 0 leaves no capture mode selected.
        Assert.Equal(UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_NULL, Cache.GetCurrentCaptureMode());
        Do("APPSETTING_SETUP_DURATION_RECORD", 2);
        Do("APPSETTING_SETUP_SLOW_RECORD", 0);
        // Slow record 0 after duration 2 keeps the duration at 2 and the record mode at RMT_LOOP.
        Assert.Equal((2, UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LOOP), (Get("APPSETTING_SETUP_DURATION_RECORD"), Cache.GetCurrentRecordMode()));
        Assert.Empty(_Exceptions);
    }
}
