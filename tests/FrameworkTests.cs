using System.IO;
using CoreFramework;
using HardwareInterface;
using UnityEngine;
using Xunit;

public class FrameworkTests : EngineTest
{
    [Fact]
    public void MessageReachesTheListenersOfItsTypeOnly()
    {
        bool shown = false, connectView = false;
        System.Action<V2V_ShowHideSwitchBar> onBar = m => shown = m._b;
        System.Action<V2V_Show_ConnectView> onConnect = m => connectView = true;
        Message.AddListener(onBar);
        Message.AddListener(onConnect);
        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
        Assert.True(shown);
        Assert.False(connectView);
        Message.RemoveListener(onBar);
        Message.RemoveListener(onConnect);
        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
        Assert.True(shown);
    }

    [Fact]
    public void RemarkGivesTheWireTextOfAnEnumMember()
    {
        Assert.Equal("CMD_DISCOVER", HardwareInterface.TQ.IOTYPE.REQ_SEARCH_DEVICE.GetRemarkInfo());
        Assert.False(EnumExtension.HasRemark(HardwareInterface.TQ.IOTYPE.REQ_CONNECT_DEVICE));
        Assert.Equal(HardwareInterface.USB.IOCMDTYPE.GETFILELIST,
            EnumExtension.GetRemarkData<HardwareInterface.USB.IOCMDTYPE>(HardwareInterface.USB.IOTYPE.REQ_GET_FILE_LIST));
    }

    [Fact]
    public void ConfigReaderReadsEntriesInFileOrder()
    {
        string dir = Path.Combine(Root, "res", "Xml");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "onoff.xml"),
            "<onoff><item id=\"0\" name=\"off\" value=\"0\"/><item id=\"1\" name=\"on\" value=\"1\"/></onoff>");
        Engine.ResourcesRoot = Path.Combine(Root, "res");
        var reader = new XmlConfigReader("Xml/onoff", false);
        var keys = reader.GetMainKeys();
        Assert.Equal(new[] { "off", "on" }, keys.ConvertAll(k => reader.GetValue<string>(k, "name")));
        Assert.Equal(1, reader.GetValue<int>(keys[1], "id"));
        Assert.Null(reader.GetValue<string>(keys[1], "param"));
        Assert.Empty(new XmlConfigReader("Xml/missing", false).GetMainKeys());
    }
}

public class BootTests : EngineTest
{
    [Fact]
    public void BootRegistersTheBrandCommandsAndLoadsItsMainScene()
    {
        Boot("LORVEVEX");
        Frames(3);
        var service = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService();
        Assert.IsType<HardwareInterface.LORVEVEX.LORVEVEXService>(service);
        Assert.IsType<HardwareInterface.LORVEVEX.REQ_TAKE_PHOTO_CMD>(service.GetCmd<REQ_TAKE_PHOTO_CMD>());
        Assert.Equal("AppMain_LORVEVEX", LoadedScene);
    }
}
