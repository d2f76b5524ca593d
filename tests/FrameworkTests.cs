/*
 * Checks two CoreFramework services under the EngineTest harness: typed message dispatch to
 * listeners, and reading an XML config file from the resources root.
 */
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
        // Both listeners are gone, so this false send must leave shown true; a removed listener
        // that still ran would set it false.
        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
        Assert.True(shown);
    }

    [Fact]
    public void ConfigReaderReadsEntriesInFileOrder()
    {
        string dir = Path.Combine(Root, "res", "Xml");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "onoff.xml"),
            "<onoff><item id=\"0\" name=\"off\" value=\"0\"/><item id=\"1\" name=\"on\" value=\"1\"/></onoff>");
        // The reader is given "Xml/onoff" relative to this root, without the .xml extension of the
        // file written above.
        Engine.ResourcesRoot = Path.Combine(Root, "res");
        var reader = new XmlConfigReader("Xml/onoff", false);
        var keys = reader.GetMainKeys();
        Assert.Equal(new[] { "off", "on" }, keys.ConvertAll(k => reader.GetValue<string>(k, "name")));
        Assert.Equal(1, reader.GetValue<int>(keys[1], "id"));
        // An attribute the item lacks reads as null, and a file that does not exist gives an empty
        // key list rather than an exception.
        Assert.Null(reader.GetValue<string>(keys[1], "param"));
        Assert.Empty(new XmlConfigReader("Xml/missing", false).GetMainKeys());
    }
}
