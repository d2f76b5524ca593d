/*
 * Message payloads for the VR view and the file player. They derive directly from Message, so
 * listeners registered for Message also receive them.
 */
using System.Collections.Generic;
using CoreFramework;
using HardwareInterface;
using UnityEngine;

public class C2C_Change_VRMode : Message
{
    public VRView.ENUM_SHOWMESH_MODE _Mode;
    public bool _IsFullScreen;
    public Rect _CamSize;
    public Color _BgColor;
}

public class C2C_OpenCloseVRView : Message
{
    public bool _IsShow;
    public VRView.ENUM_SHOWMESH_MODE _ShowMeshMode;
}

public class C2C_Show_Player : Message
{
    public List<RawFile> _Files;
    public int _StartIndex;
    public RawFile.LocationFlags _Loc;
}

public class C2C_Play_File : Message
{
    public List<RawFile> _Files;
    public int _StartIndex;
    public RawFile.LocationFlags _Loc;
}
