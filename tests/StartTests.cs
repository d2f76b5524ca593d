using System;
using System.Collections.Generic;
using HardwareInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The start as the README runs it: the host's boot scene, the brand's main scene as the host builds
// it, and a tap delivered as the host delivers a typed line.
public class StartTests : EngineTest
{
    public StartTests()
    {
        // No camera answers: the brands start offline, on their connection screen.
        foreach (var (name, value) in Settings)
        {
            Environment.SetEnvironmentVariable(name, value);
        }
    }

    static readonly (string, string)[] Settings =
    {
        ("APP_SHARESERVER", "http://127.0.0.1:9"), ("APP_TQ_SERVER_IP", "127.0.0.2"),
        ("APP_YJ_CAMERA_IP", "127.0.0.2"), ("APP_JALVATOR_CAM_IP", "127.0.0.2"),
    };

    public override void Dispose()
    {
        foreach (var (name, _) in Settings)
        {
            Environment.SetEnvironmentVariable(name, null);
        }
        base.Dispose();
    }

    [Theory]
    [InlineData("LORVEVEX", "AppMain_LORVEVEX")]
    [InlineData("TQ", "AppMain_TQ")]
    [InlineData("RZ", "AppMain_RZ")]
    [InlineData("USB", "AppMain_USB")]
    [InlineData("YJ", "AppMain_PI")]
    [InlineData("Jalvator", "AppMain_Jalvator")]
    public void EachBrandBootsIntoItsMainSceneWithNoExceptionLogged(string brand, string scene)
    {
        Boot(brand, withScene: true);
        Frames(10);
        Assert.Equal(scene, LoadedScene);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<PIConnectionView>());
        Assert.Empty(_Exceptions);
    }

    // A tap as the host delivers the line "_FileSystemToggle OnPointerClick" (RZ: no camera
    // answers by itself, so nothing else switches the screen meanwhile).
    [Fact]
    public void ATapOnTheFilesTabShowsTheFileScreen()
    {
        Boot("RZ", withScene: true);
        Frames(3);
        GameObject.Find("_FileSystemToggle").SendMessage("OnPointerClick", new PointerEventData(EventSystem.current));
        Frames(2);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<RZFileSystemView>());
        Assert.Null(UnityEngine.Object.FindObjectOfType<PIConnectionView>());
        Assert.Empty(_Exceptions);
    }

    [Fact]
    public void SwitchHardwareStartsTheNamedServiceAndLoadsItsScene()
    {
        Boot("LORVEVEX", withScene: true);
        Frames(3);
        MonoSingleton<HardwareInterfaceManager>.Instance.SwitchHardware("YJService");
        Frames(5);
        Assert.IsType<HardwareInterface.YJ.YJService>(MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService());
        Assert.Equal("AppMain_PI", LoadedScene);
        Assert.Empty(_Exceptions);
    }
}
