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
    readonly List<Action> _Cleanup = new List<Action>();

    public RZUSBTests()
    {
        // USB boot asks the share server for its version: a closed local port answers at once.
        Environment.SetEnvironmentVariable("APP_SHARESERVER", "http://127.0.0.1:9");
    }

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("APP_SHARESERVER", null);
        _Cleanup.ForEach(a => a());
        WebCamTexture.TestDevices.Clear();
        WebCamTexture.TestFrames.Clear();
        base.Dispose();
    }

    List<T> Caught<T>() where T : Message
    {
        var list = new List<T>();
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
        Frames(3);
        _Exceptions.Clear();
        return GameObject.Find(brand + "Service");
    }

    static HardwareInterfaceManager Manager => MonoSingleton<HardwareInterfaceManager>.Instance;

    [Fact]
    public void RZConnectAndDisconnectFollowThePluginCallbacks()
    {
        GameObject rz = Launch("RZ");
        var found = Caught<RSP_SEARCH_DEVICE_CMD>();
        var offline = Caught<N2C_OfflineError>();
        var connectView = Caught<V2V_Show_ConnectView>();
        var tab = Caught<C2C_SetSwitchBar_Index>();

        rz.SendMessage("OnRZConnect", "");
        Assert.Single(found);
        Assert.NotNull(Manager.GetConnectDevice());

        rz.SendMessage("OnRZDisconnect", "Detached");
        Assert.Single(offline);
        Assert.True(connectView.Single()._b);
        Assert.Equal(0, tab.Single()._Index);
        Assert.False(Manager.IsOnline());
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void RZFirmwareVersionIsStoredAndAnUpgradeTakesTheCameraOffline()
    {
        GameObject rz = Launch("RZ");
        var offline = Caught<N2C_OfflineError>();
        rz.SendMessage("Connect");
        Assert.Equal("00000000", Manager.GetConnectDevice().GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION));

        rz.SendMessage("OnRZGetFwVersion", "1.2.3");
        rz.SendMessage("OnRZGetFwVersion", "Fail");
        Assert.Equal("1.2.3", Manager.GetConnectDevice().GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION));

        rz.SendMessage("OnRZUpgradeFirmware", "");
        Assert.Single(offline);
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
        rz.SendMessage("OnReciveResponseData", Encoding.UTF8.GetBytes("model_infotm\r\ncurrent.mode:Photo\r\n"));
        Assert.IsType<HardwareInterface.RZ.RSP_GET_CONFIG_CMD>(config.Single());
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void USBConnectAndDisconnectFollowThePluginCallbacks()
    {
        GameObject usb = Launch("USB");
        var found = Caught<RSP_SEARCH_DEVICE_CMD>();
        var offline = Caught<N2C_OfflineError>();
        var setOnline = Caught<N_Broadcast_SetOnline>();

        usb.SendMessage("OnUSBConnect", "attach");
        Assert.Single(found);

        usb.SendMessage("OnUSBDisconnect", "onDettach");
        Assert.Single(offline);
        Assert.False(setOnline.Single()._b);
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void USBBrightnessAndWhiteBalanceAreKeptOnTheDeviceAndAnswered()
    {
        Launch("USB");
        var brightness = Caught<RSP_SET_BRIGHTNESS_CMD>();
        var whiteBalance = Caught<RSP_SET_WHITE_BALANCE_CMD>();

        Manager.Req_Command(ENUM_COMMAND_DEF.REQ_SET_BRIGHTNESS, 3);
        Manager.Req_Command(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE, 2);

        Assert.Single(brightness);
        Assert.Single(whiteBalance);
        Assert.Equal(3, Manager.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_BRIGHTNESS));
        Assert.Equal(2, Manager.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE));
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void USBWebCameraShowsTheCameraFramesOnItsRenderers()
    {
        Launch("USB");
        var frame = new Texture2D(64, 32);
        WebCamTexture.TestDevices.Add(new WebCamDevice("cam0"));
        WebCamTexture.TestFrames["cam0"] = frame;
        var board = new GameObject("board").AddComponent<MeshRenderer>();
        board.sharedMaterial = new Material((Shader)null);
        // As the scene holds it: started on its own, drawing into the pano board.
        var camera = new GameObject("USBWebCamera").AddComponent<USBWebCamera>();
        camera.autostart = true;
        camera._Renderer = new Renderer[] { board };
        Frames(1);

        var live = Assert.IsType<WebCamTexture>(board.material.mainTexture);
        Assert.True(live.isPlaying);
        Assert.Equal(frame.width, live.width);
        Assert.Same(live, camera.GetTexture(0));
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void USBPhotoIsWrittenWithPanoramaXmpAndListedWithItsThumbnail()
    {
        Launch("USB");
        LocalDeviceServiceBase local = Manager.GetLocalDeviceService();
        RenderTexture rt = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetRenderTexture();

        MonoSingleton<USBCaptureHelper>.Instance.Capture();

        string path = Assert.Single(Directory.GetFiles(local.GetMediaPath(), "*.jpg"));
        byte[] bytes = File.ReadAllBytes(path);
        string text = Encoding.ASCII.GetString(bytes);
        Assert.Contains("<GPano:ProjectionType>equirectangular</GPano:ProjectionType>", text);
        Assert.Contains("<GPano:FullPanoWidthPixels>" + rt.width + "</GPano:FullPanoWidthPixels>", text);
        var decoded = new Texture2D(2, 2);
        Assert.True(decoded.LoadImage(bytes));
        Assert.Equal(rt.width, decoded.width);
        string name = Path.GetFileName(path);
        Assert.True(File.Exists(local.GetThumbPath(name)));

        RawFile listed = local.CheckLocalFiles().Single(f => f.getName() == name);
        Assert.Equal(DateTime.ParseExact(name.Substring(0, 19), "yyyy-MM-dd-HH-mm-ss", null), listed.getCreateTime());
        Assert.Equal(local.GetThumbPath(name), listed.getThumbLocal());
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void USBConfigReplyIsReadThroughMiniJSONAndMissingRangesAreZero()
    {
        Launch("USB");
        var config = Caught<RSP_GET_CONFIG_CMD>();
        RSP_GET_CONFIG_CMD cmd = Manager.GetRemoteDeviceService().GetCmd<RSP_GET_CONFIG_CMD>();

        cmd.ProcessRsp("{\"BrightnessMin\":1,\"BrightnessMax\":9,\"BrightnessDef\":\"5\",\"WhiteBlanceMin\":0,\"WhiteBlanceMax\":3,\"WhiteBlanceDef\":2}");
        Assert.Equal((1, 9, 5), (HardwareInterface.USB.REQ_SET_BRIGHTNESS_CMD.BrightnessMin,
            HardwareInterface.USB.REQ_SET_BRIGHTNESS_CMD.BrightnessMax, HardwareInterface.USB.REQ_SET_BRIGHTNESS_CMD.BrightnessDef));
        Assert.Equal((0, 3, 2), (HardwareInterface.USB.REQ_SET_WHITE_BALANCE_CMD.WhiteBlanceMin,
            HardwareInterface.USB.REQ_SET_WHITE_BALANCE_CMD.WhiteBlanceMax, HardwareInterface.USB.REQ_SET_WHITE_BALANCE_CMD.WhiteBlanceDef));

        cmd.ProcessRsp("{\"BrightnessMax\":4}");
        Assert.Equal((0, 4, 0), (HardwareInterface.USB.REQ_SET_BRIGHTNESS_CMD.BrightnessMin,
            HardwareInterface.USB.REQ_SET_BRIGHTNESS_CMD.BrightnessMax, HardwareInterface.USB.REQ_SET_BRIGHTNESS_CMD.BrightnessDef));
        Assert.Equal(0, HardwareInterface.USB.REQ_SET_WHITE_BALANCE_CMD.WhiteBlanceMax);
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
        service.SendMessage(callback, "OK");
        // The Connection view's screen-lock tip came first: the dialog waits until the user closes it.
        shown(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WITHTOGGLE).mButton.onClick.Invoke();
        Frames(1);

        PIConfirmMessageView dialog = shown(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_UNAUTHORIZED);
        Assert.False(Engine.QuitRequested);
        dialog.mButton.onClick.Invoke();
        Assert.True(Engine.QuitRequested);
        Assert.Empty(_Exceptions);
    }
}
