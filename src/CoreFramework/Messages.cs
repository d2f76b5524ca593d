/*
 * Declares the message types whose identity alone routes them to Message listeners. Subclasses of
 * Simple_Msg carry no data and are sent with Simple_Msg.Send<T>(). Subclasses of Bool_Base_Msg
 * carry one bool in _b, set by Bool_Base_Msg.Send<T>(b). The rest derive directly from Message,
 * and the sender fills their fields before calling Send.
 */
using CoreFramework;
using UnityEngine;

public class N2C_OfflineError : Simple_Msg { }
public class N2C_KeepOnline : Simple_Msg { }
/// <summary>
/// AppMain listens for this to start the hardware manager's scene switch.
/// </summary>
public class N2C_SERVICE_INIT_COMPLETE : Simple_Msg { }
/// <summary>
/// Derives from Message with no fields, so it is sent as an instance rather than through
/// Simple_Msg.Send&lt;T&gt;().
/// </summary>
public class N2C_ShowRemoteEventView : Message { }
public class N_Broadcast_GetLocalFiles : Simple_Msg { }
public class N_Broadcast_ShowMeshModeChanged : Simple_Msg { }
public class N_Broadcast_UISceneLoadComplete : Simple_Msg { }
public class N_Broadcast_SetOnline : Bool_Base_Msg { }
public class V2V_Show_FileSystem : Simple_Msg { }
public class V2V_Show_CaptureCenter : Simple_Msg { }
public class V2V_Show_DeviceInfo : Simple_Msg { }
public class V2V_CheckFileList_Empty : Simple_Msg { }
public class V2V_ShowHideSwitchBar : Bool_Base_Msg { }
public class V2V_Show_ConnectView : Bool_Base_Msg { }
public class V2V_Enable_CaptureFunctionBar : Bool_Base_Msg { }
public class C2C_OpenCaptureCenterView : Simple_Msg { }
public class C2C_OpenConnectionView : Message { }
public class C2C_CamDirUpDown : Bool_Base_Msg { }
public class C2C_OpenCloseGravity : Bool_Base_Msg { }
public class C2C_DownlodingFile : Bool_Base_Msg { }
public class C2C_TFCardPullOut : Bool_Base_Msg { }

public class V2V_FileList_Empty : Bool_Base_Msg
{
    public object _Sender;
}

public class N_Broadcast_DeleteRemoteFile : Message
{
    public bool _Success;
}

public class N_Broadcast_ChangeDeviceOrientation : Message
{
    public DeviceOrientation _Orientation;
}

public class N_Broadcast_ChangeScreenOrientation : Message
{
    public ScreenOrientation _Orientation;
}

public class C2C_SetSwitchBar_Index : Message
{
    public int _Index;
}

public class C2C_Playing_File_Full_Screen : Message
{
    public bool _IsFullScreen;
}

public class C2C_Delelte_VideoFile : Message
{
    public string FilePath;
}
