/*
 * Tests the RZ and USB brands by booting each brand's main scene and sending the plugin callbacks
 * to its service object with SendMessage. The tests then check the messages caught by Caught, the
 * connected device's cache, the navigation objects and the active dialogs. Listener removals and
 * log unsubscriptions go into _Cleanup, which Dispose runs along with clearing the environment
 * variables the tests set. GiveCameras supplies two camera directories for the USB preview and
 * photo tests. UI steps mostly go through Program.Deliver's typed lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CoreFramework;
using HardwareInterface;
using UnityEngine;
using Xunit;

// RZ and USB: the native plugins call the services by UnitySendMessage; here the test sends the
// same calls to the service objects the host built.
public class RZUSBTests : EngineTest
{
    /// <summary>
    /// Undo actions added as a test subscribes, run in Dispose before base.Dispose.
    /// </summary>
    readonly List<Action> _Cleanup = new List<Action>();

    public RZUSBTests()
    {
        // USB boot asks the share server for its version: a closed local port answers at once.
        Environment.SetEnvironmentVariable("APP_SHARESERVER", "http://127.0.0.1:9");
    }

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("APP_SHARESERVER", null);
        Environment.SetEnvironmentVariable("WEBCAM_DIR", null);
        Environment.SetEnvironmentVariable("RZ_REPLY_DIR", null);
        // Removes every listener and handler the test added, so none survives into the next test.
        _Cleanup.ForEach(a => a());
        base.Dispose();
    }

    List<T> Caught<T>() where T : Message
    {
        var list = new List<T>();
        // The same delegate instance is kept for RemoveListener in the cleanup.
        Action<T> add = list.Add;
        Message.AddListener(add);
        _Cleanup.Add(() => Message.RemoveListener(add));
        return list;
    }

    // Boots the brand with its main scene (whose nav view calls OnUILoadComplete) and returns the
    // service object the plugin calls; exceptions of the scene's own start are not this test's.
    GameObject Launch(string brand)
    {
        Boot(brand, withScene: true);
        // Three frames let the scene's start and the nav view's OnUILoadComplete run.
        Frames(3);
        // Clears exceptions from the scene's own start so only those the test causes are counted.
        _Exceptions.Clear();
        // The object is named after the brand, e.g. "RZService"; Find returns null if the scene
        // has none.
        return GameObject.Find(brand + "Service");
    }

    static HardwareInterfaceManager Manager => MonoSingleton<HardwareInterfaceManager>.Instance;

    // The tester's two USB cameras for the WebCamTexture stand-in, each with one 64x32 frame.
    void GiveCameras()
    {
        foreach (string cam in new[] { "left", "right" })
        {
            // Each directory name is the camera's device name, and each holds one frame named
            // 0.png.
            Directory.CreateDirectory(Path.Combine(Root, "cams", cam));
            // Two 64x32 frames give the 128x32 board and photo width checked later.
            File.WriteAllBytes(Path.Combine(Root, "cams", cam, "0.png"), new Texture2D(64, 32).EncodeToPNG());
        }
        Environment.SetEnvironmentVariable("WEBCAM_DIR", Path.Combine(Root, "cams"));
    }

    static PIConfirmMessageView[] Dialogs() =>
        UnityEngine.Object.FindObjectsOfType<PIConfirmMessageView>().Where(v => v.gameObject.activeSelf).ToArray();

    [Fact]
    public void RZConnectAndDisconnectFollowThePluginCallbacks()
    {
        GameObject rz = Launch("RZ");
        var found = Caught<RSP_SEARCH_DEVICE_CMD>();
        var offline = Caught<N2C_OfflineError>();
        var connectView = Caught<V2V_Show_ConnectView>();
        var tab = Caught<C2C_SetSwitchBar_Index>();

        // An empty argument still counts as a connect.
        rz.SendMessage("OnRZConnect", "");
        Assert.Equal(RSP_SEARCH_DEVICE_CMD.ESEARCHSTATE.ECS_FIND_DEVICE, found.Single()._State);
        Assert.NotNull(Manager.GetConnectDevice());
        Assert.True(Manager.IsOnline());
        Assert.NotNull(GameObject.Find("Nav/Capture"));

        rz.SendMessage("OnRZDisconnect", "Detached");
        Assert.Single(offline);
        // A disconnect shows the connect view, moves the switch bar to tab 0 and swaps the nav
        // from Capture to Connect.
        Assert.True(connectView.Single()._b);
        Assert.Equal(0, tab.Single()._Index);
        Assert.False(Manager.IsOnline());
        Assert.NotNull(GameObject.Find("Nav/Connect"));
        Assert.Null(GameObject.Find("Nav/Capture"));
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void RZFirmwareVersionIsStoredAndAnUpgradeTakesTheCameraOffline()
    {
        GameObject rz = Launch("RZ");
        var offline = Caught<N2C_OfflineError>();
        // "Connect" with no argument leaves the firmware version at its initial "00000000".
        rz.SendMessage("Connect");
        Assert.Equal("00000000", Manager.GetConnectDevice().GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION));

        rz.SendMessage("OnRZGetFwVersion", "1.2.3");
        // "Fail" is not stored, so the version stays "1.2.3".
        rz.SendMessage("OnRZGetFwVersion", "Fail");
        Assert.Equal("1.2.3", Manager.GetConnectDevice().GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION));

        rz.SendMessage("OnRZUpgradeFirmware", "");
        Assert.Single(offline);
        // After the upgrade's offline message a new version is still stored.
        rz.SendMessage("OnRZGetFwVersion", "1.2.4");
        Assert.Equal("1.2.4", Manager.GetConnectDevice().GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION));
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void RZConfigReplyIsKnownByItsContentAndReachesTheListeners()
    {
        GameObject rz = Launch("RZ");
        var config = Caught<RSP_GET_CONFIG_CMD>();
        rz.SendMessage("OnRZConnect", "");
        // Lines are split on CRLF as key:value pairs; the first line marks the text as the config
        // reply, so it is typed as the RZ config command.
        rz.SendMessage("OnReciveResponseData", Encoding.UTF8.GetBytes("model_infotm\r\ncurrent.mode:Photo\r\nvideo.timelapsedimage:10s\r\n"));
        Assert.IsType<HardwareInterface.RZ.RSP_GET_CONFIG_CMD>(config.Single());
        // current.mode:Photo stores photo mode 1.
        Assert.Equal(1, Manager.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE));
        // Off, 1s, 2s, 3s, 5s, 10s are 0..5.
        Assert.Equal(5, Manager.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_SLOW_GRAPHY));
        // A reply that names no command is skipped.
        rz.SendMessage("OnReciveResponseData", Encoding.UTF8.GetBytes("hello\r\n"));
        Assert.Empty(_Exceptions);
    }

    // A photo tap goes through RZService to the plugin stand-in as the message text; the reply the tester wrote for
    // its cmdseq comes back on a later frame and closes the waiting dialog. With no reply file the dialog stays.
    [Fact]
    public void RZPhotoRequestReachesThePluginAndItsReplyClosesTheDialog()
    {
        // The reply file is named by the request's cmdseq, 39.
        string reply = Path.Combine(Root, "39.txt");
        File.WriteAllText(reply, "pin:222222\r\ncmdfrom:camera\r\ncmdseq:39\r\ncmd_type:action\r\ncmd_num:1\r\nok;\r\n");
        // Set before Launch so the plugin side finds the reply directory.
        Environment.SetEnvironmentVariable("RZ_REPLY_DIR", Root);
        var sent = new List<string>();
        Action<string, string> onLog = (level, text) => sent.Add(text);
        Engine.LogMessage += onLog;
        // The log handler is removed in cleanup even if an assertion fails first.
        _Cleanup.Add(() => Engine.LogMessage -= onLog);
        GameObject rz = Launch("RZ");
        // Closes the Connection view's screen-lock tip first, which would otherwise be the only
        // active dialog.
        Dialogs().Single().mButton.onClick.Invoke();
        rz.SendMessage("OnRZConnect", "ok");
        var photo = Caught<RSP_TAKE_PHOTO_CMD>();

        Program.Deliver("_CaptureBtn OnPointerClick");
        // The request text appears in the log with its fields joined by " | ".
        Assert.Contains(sent, t => t.EndsWith("cmdseq:39 | cmd_type:action | cmd_num:2 | action.shutter.press:photo;camera:0;"));
        // The waiting dialog is open until the reply is read.
        Assert.Single(Dialogs());
        // The reply is read one frame later, which types the response as RZ's and closes the
        // dialog.
        Frames(1);
        Assert.IsType<HardwareInterface.RZ.RSP_TAKE_PHOTO_CMD>(photo.Single());
        Assert.Empty(Dialogs());

        File.Delete(reply);
        // Without the reply file, 61 frames pass so the capture button works again, as in the USB
        // photo test.
        Frames(61);
        Program.Deliver("_CaptureBtn OnPointerClick");
        Frames(2);
        // No second response arrives and the dialog stays open.
        Assert.Single(photo);
        Assert.Single(Dialogs());
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void USBConnectAndDisconnectFollowThePluginCallbacks()
    {
        GameObject usb = Launch("USB");
        var found = Caught<RSP_SEARCH_DEVICE_CMD>();
        var offline = Caught<N2C_OfflineError>();
        var setOnline = Caught<N_Broadcast_SetOnline>();

        // Any argument counts as an attach; the device is found and the nav moves to Capture.
        usb.SendMessage("OnUSBConnect", "attach");
        Assert.Equal(RSP_SEARCH_DEVICE_CMD.ESEARCHSTATE.ECS_FIND_DEVICE, found.Single()._State);
        Assert.True(Manager.IsOnline());
        Assert.NotNull(GameObject.Find("Nav/Capture"));

        usb.SendMessage("OnUSBDisconnect", "onDettach");
        Assert.Single(offline);
        // The disconnect broadcasts online false along with the offline error.
        Assert.False(setOnline.Single()._b);
        Assert.NotNull(GameObject.Find("Nav/Connect"));
        Assert.Null(GameObject.Find("Nav/Capture"));
        Assert.Empty(_Exceptions);
    }

    // Picked in the capture page's rows, as typed lines reach them (after the screen-lock tip is closed): a row opens
    // its options, an option's toggle sets it.
    [Fact]
    public void USBBrightnessAndWhiteBalanceAreKeptOnTheDeviceAndAnswered()
    {
        GiveCameras();
        Launch("USB").SendMessage("OnUSBConnect", "attach");
        var brightness = Caught<RSP_SET_BRIGHTNESS_CMD>();
        var whiteBalance = Caught<RSP_SET_WHITE_BALANCE_CMD>();

        // Closes the tip, opens the capture page, then picks row 1's fourth option and row 2's
        // third option, which store 3 and 2.
        foreach (string line in new[] { "mButton OnPointerClick", "_CaptureToggle OnPointerClick", "_ClickBtn#1 OnPointerClick", "mToggle#4 OnPointerClick",
            "mCloseBtn OnPointerClick", "_ClickBtn#2 OnPointerClick", "mToggle#3 OnPointerClick" })
        {
            Program.Deliver(line);
            // Two frames after each line let the opened options or the closed list appear before
            // the next tap.
            Frames(2);
        }

        // One answer for each setting.
        Assert.Single(brightness);
        Assert.Single(whiteBalance);
        Assert.Equal(3, Manager.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_BRIGHTNESS));
        Assert.Equal(2, Manager.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE));
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void USBPreviewPutsTheCameraFramesOnThePanoBoard()
    {
        GiveCameras();
        GameObject usb = Launch("USB");
        usb.SendMessage("OnUSBConnect", "attach");
        // One frame after connect starts the cameras' textures.
        Frames(1);

        PanoBoardRenderMaterialManager board = MonoSingleton<PanoBoardRenderMaterialManager>.Instance;
        // The board's textures are the two cameras' WebCamTextures in directory order.
        WebCamTexture[] live = board.mPreTextureArr.Cast<WebCamTexture>().ToArray();
        Assert.Equal(new[] { "left", "right" }, live.Select(t => t.deviceName));
        Assert.All(live, t => Assert.True(t.isPlaying));
        // The two 64x32 frames sit side by side, giving 128x32.
        Assert.Equal((128, 32), (board.GetRenderTexture().width, board.GetRenderTexture().height));
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void USBPhotoButtonWritesAPanoramaJpegListedWithItsThumbnail()
    {
        GiveCameras();
        GameObject usb = Launch("USB");
        // The user closes the Connection view's screen-lock tip, connects, and the buttons wake a second later.
        Dialogs().Single().mButton.onClick.Invoke();
        usb.SendMessage("OnUSBConnect", "attach");
        // 61 frames pass the second after which the buttons become usable.
        Frames(61);
        LocalDeviceServiceBase local = Manager.GetLocalDeviceService();

        GameObject.Find("_CaptureBtn").SendMessage("OnPointerClick", new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        Frames(2);

        // The capture closes its dialog and writes exactly one JPEG.
        Assert.Empty(Dialogs());
        string path = Assert.Single(Directory.GetFiles(local.GetMediaPath(), "*.jpg"));
        byte[] bytes = File.ReadAllBytes(path);
        // Read as ASCII only to find the panorama metadata tags inside the file.
        string text = Encoding.ASCII.GetString(bytes);
        Assert.Contains("<GPano:ProjectionType>equirectangular</GPano:ProjectionType>", text);
        Assert.Contains("<GPano:FullPanoWidthPixels>128</GPano:FullPanoWidthPixels>", text);
        var decoded = new Texture2D(2, 2);
        // The file must still decode as an image 128 pixels wide.
        Assert.True(decoded.LoadImage(bytes));
        Assert.Equal(128, decoded.width);
        string name = Path.GetFileName(path);
        Assert.True(File.Exists(local.GetThumbPath(name)));

        RawFile listed = local.CheckLocalFiles().Single(f => f.getName() == name);
        // The first 19 characters of the name, in the format yyyy-MM-dd-HH-mm-ss, are the listed
        // creation time.
        Assert.Equal(DateTime.ParseExact(name.Substring(0, 19), "yyyy-MM-dd-HH-mm-ss", null), listed.getCreateTime());
        Assert.Equal(local.GetThumbPath(name), listed.getThumbLocal());
        // A second photo of the same second whose suffix carries it past the hour is listed at the next hour.
        File.WriteAllBytes(Path.Combine(local.GetMediaPath(), "2020-01-31-12-59-59_1.jpg"), bytes);
        // The suffix 1 is taken as one more second: 12:59:59 plus 1 s is 13:00:00.
        Assert.Equal(new DateTime(2020, 1, 31, 13, 0, 0), local.CheckLocalFiles().Single(f => f.getName() == "2020-01-31-12-59-59_1.jpg").getCreateTime());
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void USBConfigReplyIsReadThroughMiniJSONAndMissingRangesAreZero()
    {
        Launch("USB");
        var config = Caught<RSP_GET_CONFIG_CMD>();
        RSP_GET_CONFIG_CMD cmd = Manager.GetRemoteDeviceService().GetCmd<RSP_GET_CONFIG_CMD>();

        // The default brightness is given as the string "5" and still read as 5; the white balance
        // keys are spelled "WhiteBlance".
        cmd.ProcessRsp("{\"BrightnessMin\":1,\"BrightnessMax\":9,\"BrightnessDef\":\"5\",\"WhiteBlanceMin\":0,\"WhiteBlanceMax\":3,\"WhiteBlanceDef\":2}");
        Assert.Equal((1, 9, 5), (HardwareInterface.USB.REQ_SET_BRIGHTNESS_CMD.BrightnessMin,
            HardwareInterface.USB.REQ_SET_BRIGHTNESS_CMD.BrightnessMax, HardwareInterface.USB.REQ_SET_BRIGHTNESS_CMD.BrightnessDef));
        Assert.Equal((0, 3, 2), (HardwareInterface.USB.REQ_SET_WHITE_BALANCE_CMD.WhiteBlanceMin,
            HardwareInterface.USB.REQ_SET_WHITE_BALANCE_CMD.WhiteBlanceMax, HardwareInterface.USB.REQ_SET_WHITE_BALANCE_CMD.WhiteBlanceDef));

        cmd.ProcessRsp("{\"BrightnessMax\":4}");
        // Keys missing from a reply reset the static values to 0 rather than keeping the previous
        // 1 and 5.
        Assert.Equal((0, 4, 0), (HardwareInterface.USB.REQ_SET_BRIGHTNESS_CMD.BrightnessMin,
            HardwareInterface.USB.REQ_SET_BRIGHTNESS_CMD.BrightnessMax, HardwareInterface.USB.REQ_SET_BRIGHTNESS_CMD.BrightnessDef));
        // White balance is absent from the second reply, so its maximum also drops to 0.
        Assert.Equal(0, HardwareInterface.USB.REQ_SET_WHITE_BALANCE_CMD.WhiteBlanceMax);
        // Both replies reach the listeners, including the partial one.
        Assert.Equal(2, config.Count);
    }

    [Theory]
    [InlineData("RZ", "OnRZCheckIC")]
    [InlineData("USB", "OnUSBCheckIC")]
    public void CheckICRefusesAnyAnswerButOkAndTheDialogQuits(string brand, string callback)
    {
        Func<PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW, PIConfirmMessageView> shown = type =>
            UnityEngine.Object.FindObjectsOfType<PIConfirmMessageView>().Single(v => v.mType == type && v.gameObject.activeSelf);
        GameObject service = Launch(brand);
        // Even "OK" counts as a refusal and leads to the unauthorized dialog.
        service.SendMessage(callback, "OK");
        // The Connection view's screen-lock tip came first: the dialog waits until the user closes it.
        shown(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WITHTOGGLE).mButton.onClick.Invoke();
        Frames(1);

        PIConfirmMessageView dialog = shown(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_UNAUTHORIZED);
        // Nothing requests a quit until the dialog's button is pressed.
        Assert.False(Engine.QuitRequested);
        dialog.mButton.onClick.Invoke();
        Assert.True(Engine.QuitRequested);
        Assert.Empty(_Exceptions);
    }
}
