// The scenes as their files would hold them. An entry is "<path>:<component>,... <field>=<value> ...":
// the object at the path (from a scene root; "~name" a prefab, as Resources.Load("name") or a field
// "<Class>.<field>" finds it), its components, values of their fields and properties ("@path" an object, "@./path"
// one below this object, ";" between array items; a UnityEvent takes "@path:Class.Method", a listener the scene holds),
// "options=" a Dropdown's options and "inactive". Fields not set here are filled by Program.Fill.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public static partial class Program
{
    /// <summary>
    /// Each name becomes an inactive child "&lt;name&gt;Service" of HardwareInterfaceManager in the
    /// boot scene, holding the component HardwareInterface.&lt;name&gt;.&lt;name&gt;Service. For
    /// "TQ" that is HardwareInterfaceManager/TQService with HardwareInterface.TQ.TQService, and a
    /// later entry sets its ServerIP. TypeOf throws when no such class exists, so a name added here
    /// without a matching namespace and class stops the boot scene from building. "RALSADEX" is
    /// absent because Main turns that brand into "USB" before anything is built.
    /// </summary>
    static readonly string[] Brands = { "LORVEVEX", "TQ", "RZ", "USB", "YJ", "Jalvator" };

    // Components the scene keeps next to another one (the code gets them with GetComponent).
    static readonly Dictionary<string, string[]> Companions = new Dictionary<string, string[]>
    {
        { "DropDownControl", new[] { "Dropdown" } },
        { "UIViewSwitchToggle", new[] { "Toggle" } },
        { "ScrollSnap", new[] { "ScrollRect" } },
        { "LocalizedText", new[] { "Text" } },
        { "PIFileListView", new[] { "ScrollRectEx" } },
        { "PIToastView", new[] { "Animation" } },
        { "PISettingScrollView", new[] { "ScrollRect" } },
        { "PIDeviceInfoDynamicPageView", new[] { "ScrollRect" } },
        { "RZSettingScrollView", new[] { "ScrollRect" } },
        { "USBSettingScrollView", new[] { "ScrollRect" } },
        { "MeshItemBase", new[] { "MeshFilter", "MeshRenderer" } },
    };

    // The boot scene; a camera's address the scene sets comes from the host's settings (AppSettings).
    static string[] BootScene => new[]
    {
        "AppMain:AppMain",
        "AppMain/DefaultResManager:DefaultResManager",
        "AppMain/UNDLTool:UNDLTool",
        "AppMain/ServerVersionCheck:ServerVersionCheck",
        "AppMain/Canvas:RectTransform,Canvas,CanvasScaler",
        "AppMain/Canvas/Share:PIShareManager blurEffect=null",
        "AppMain/Canvas/Confirm:PIConfirmMessageViewManager",
        "~PIConfirmMessageViewManager._Prefab:PIConfirmMessageView",
        "~PIConfirmMessageViewManager._Counter:PIConfirmMessageView",
        "~PIConfirmMessageViewManager._DescriptionPrefab:DescriptionConfirmMessageView",
        "~PIShareManager._viewPrefab:PIShareView",
        "~USBService._OverrideMessageViewPrefab:PIConfirmMessageView",
        "AppMain/VRView:VRView,VRViewController",
        "AppMain/VRView/mNormalCamera:Camera",
        "AppMain/VRView/mVRCameraObj/Left:Camera",
        "AppMain/VRView/mVRCameraObj/Right:Camera",
        "AppMain/PanoBoard:PanoBoardRenderMaterialManager",
        "AppMain/PanoBoard/PreRender/mCameraPreRender:Camera",
        "AppMain/PanoBoard/mPanoBoardItemLeft:PanoBoard _TextureIndex=0",
        "AppMain/PanoBoard/mPanoBoardItemRight:PanoBoard _TextureIndex=1",
        "AppMain/PanoBoard/mPanoBoardItemFull:PanoBoard",
        "AppMain/PanoBoard/mPanoBoardItemSolo:PanoBoard",
        "AppMain/PanoBoard/mPanoBoardItemSolo/Bottom:MeshRenderer",
        "AppMain/VRView/Renderers/onepano/_Clone:MeshFilter,MeshRenderer",
        "AppMain/VRView/Renderers/spherein _Head=@AppMain/VRView/mVRCameraObj/Head",
        "HardwareInterfaceManager:HardwareInterface.HardwareInterfaceManager,HardwareInterface.LocalDeviceServiceBase,UIStateCacheServiceBase",
    }.Concat(new[] { ("spherein", "Spherein", "SPHERE_IN"), ("sphereout", "Sphereout", "SPHERE_OUT"), ("onepano", "OneEyePano", "ONE_EYE_PANO"),
        ("asteroid", "Asteroid", "ASTEROID"), ("vr", "VR", "VR"), ("oned", "OneD", "ONED"), ("twod", "TwoD", "TWOD"),
        ("cylinderout", "Cylinderout", "CYLINDER_OUT"), ("normal", "Normal", "NORMAL"), ("singleleft", "SingleLeft", "SINGLE_Left"),
        ("singleright", "SingleRight", "SINGLE_Right") }
        .Select(m => "AppMain/VRView/Renderers/" + m.Item1 + ":ScreenMesh" + m.Item2 + " mShowMeshMode=SMT_" + m.Item3))
    .Concat(Brands.Select(b => "HardwareInterfaceManager/" + b + "Service:HardwareInterface." + b + "." + b + "Service inactive"))
    .Append("HardwareInterfaceManager/TQService ServerIP=" + AppSettings.Get("tq_server_ip", "192.168.100.1"))
    .ToArray();

    // The screens every brand's scene has (PI classes, which a brand's scene swaps for its own).
    static readonly string[] Shell = new[]
    {
        "UI/UICamera:Camera,Animator,PIBlurCamera tag=UICamera",
        "UI/Canvas:RectTransform,Canvas,CanvasScaler",
        "UI/Canvas/ViewModeView:ViewModeView",
    }.Concat(new[] { "asteroid", "spherein", "sphereout", "vr", "pano", "twoD", "oneD", "cylinderOut", "normal" }
        .SelectMany(m => new[] { "UI/Canvas/ViewModeView/_" + m + "_Toggle:Toggle group=@UI/Canvas/ViewModeView", "UI/Canvas/ViewModeView/_" + m + "_Toggle/Checkmark:" })).Concat(new[]
    {
        "UI/Canvas/Toast:PIToastView mTitle=@./Top;@./Bottom",
        "UI/Canvas/ZMConfirm:PIZMConfirmMessageViewManager",
        "~PIZMConfirmMessageViewManager._Prefab:PIZMConfirmMessageView",
        "UI/Canvas/Upload:UploadView",
        "UI/Canvas/ItemOption:PIItemOptionView",
        "~PIItemOptionView.mItemPrefab:PIItemOptionItemView",
        "~PIItemOptionView.mItemInputPrefab:PIItemOptionInputItemView",
        "~PIItemOptionView.mItemTextPrefab:PIItemOptionTextItemView",
        "~PIItemOptionView.mItemSliderPrefab:PIItemOptionSliderItemView",
        "~PIDeviceInfoDynamicPageView._MultiOptionItemPrefab:PIDeviceInfoItemMultiOptionView",
        "~PIDeviceInfoDynamicPageView._SimpleItemPrefab:PIDeviceInfoItemSimpleView",
        "~PIDeviceInfoDynamicPageView._StaticItemPrefab:PIDeviceInfoItemBaseView",
        "~PIDeviceInfoDynamicPageView._ToggleItemPrefab:PIDeviceInfoItemToggleView",
        "~PIDeviceInfoDynamicPageView._InputItemPrefab:PIDeviceInfoItemInputView",
        "~PIDeviceInfoDynamicPageView._TextItemPrefab:PIDeviceInfoItemTextView",
        "~PIDeviceInfoDynamicPageView._TextItemListPrefab:PIDeviceInfoItemInputListView",
        "~PIDeviceInfoDynamicPageView._SubTablePrefab:PIDeviceInfoItemSubTableView",
        "~PIDeviceInfoDynamicPageView._mapDLItemListPrefab:JalvatorMapDownloadItemView",
        "~PIDeviceInfoDynamicPageView._PasswordSettingPrefab:PIDeviceInfoItemPasswordSettingView",
        "~PIFileListView._ItemsTemplate:PIFileItemView",
        "~PIFileListView.mCreateTimeBarPrefab:",
        "~PIFileListView.mCreateTimeBarPrefab/Text:Text",
        "UI/Canvas/Nav:PIMainNavView,PIMainNavController _FirstView=@./Connect _SwitchBar=@./SwitchBar"
            + " _Toggles=@./SwitchBar/_CaptureToggle;@./SwitchBar/_FileSystemToggle;@./SwitchBar/_SettingToggle",
        "UI/Canvas/Nav/SwitchBar:PISwitchBar",
        "UI/Canvas/Nav/SwitchBar/_CaptureToggle:UIViewSwitchToggle _View=@UI/Canvas/Nav/Capture",
        "UI/Canvas/Nav/SwitchBar/_FileSystemToggle:UIViewSwitchToggle _View=@UI/Canvas/Nav/Files",
        "UI/Canvas/Nav/SwitchBar/_SettingToggle:UIViewSwitchToggle _View=@UI/Canvas/Nav/Device",
        "UI/Canvas/Nav/Connect:PIConnectionView,PIConnectionController",
        "UI/Canvas/Nav/Files:PIFileSystemController,PIFileSystemView _FirstView=null inactive",
        "UI/Canvas/Nav/Files/_LocationDropdown:DropDownControl options=phone;camera",
        "UI/Canvas/Nav/Device:PIDeviceInfoView,PIDeviceInfoController inactive",
        "UI/Canvas/Nav/Player:PIPlayerView,PIPlayerController inactive",
        "UI/Canvas/Nav/Player/mBackBtn:Button onClick=@UI/Canvas/Nav/Player:PIPlayerController.BackToPreView",
        "UI/Canvas/Nav/Player/Players/Video:PIVideoPlayerView,PIVideoPlayerController",
        "UI/Canvas/Nav/Player/Players/Photo:PIPhotoPlayerView,PIPhotoPlayerController",
        "UI/Canvas/Nav/Capture:PICaptureCenterView,PICaptureCenterController RZViewModeView=null inactive",
    }).ToArray();

    // The photo/video capture bar: a snap scroll of two pages with a foot toggle each.
    static readonly string[] PICapture =
    {
        "UI/Canvas/Nav/Capture/Bar:PICaptureView _FootPage=@./Foot/Photo;@./Foot/Video _CaptureLoopControlItem=@./_Snap/Content/Photo _RecordLoopControlItem=@./_Snap/Content/Video",
        "UI/Canvas/Nav/Capture/Bar/_Snap:ScrollSnap",
        "UI/Canvas/Nav/Capture/Bar/_PreMediaGo:Button,RawImage",
        "UI/Canvas/Nav/Capture/Bar/_PhotoSettingScrollView:PISettingScrollView _TableTitleName=setting_photo",
        "UI/Canvas/Nav/Capture/Bar/_VideoSettingScrollView:PISettingScrollView _TableTitleName=setting_video",
        "~PISettingScrollView._ItemPrefab:PISettingScrollItemView",
    };

    // Phone and camera file lists, each two pages (photos, videos) in a snap scroll; the camera's starts hidden.
    static readonly string[] PIFiles = new[] { "Local:PILocalFileListView", "Remote:PIRemoteFileListView inactive" }.SelectMany(l => new[]
    {
        "UI/Canvas/Nav/Files/" + l + " mImageFileLayoutElement=@./Pages/Content/mImageListView mVideoFileLayoutElement=@./Pages/Content/mVideoListView",
        "UI/Canvas/Nav/Files/" + l.Split(':')[0] + "/Pages:ScrollSnap",
        "UI/Canvas/Nav/Files/" + l.Split(':')[0] + "/Pages/Content/mImageListView:PIFileListView,LayoutElement",
        "UI/Canvas/Nav/Files/" + l.Split(':')[0] + "/Pages/Content/mVideoListView:PIFileListView,LayoutElement",
    }).ToArray();

    // The rows a setting's option pop-up (WTPIItemOptionView, RZWTPIItemOptionView) makes: quality rows, whose
    // toggle shows its background when off, and exposure (brightness) rows.
    static string[] WTRows(string view) => new[]
    {
        "~" + view + ".WTQualityItemPrefab:WTQualityItem mParentDeviceInfoItemBaseView=null",
        "~" + view + ".WTQualityItemPrefab/mToggle:USBToggle targetGraphic=@./Background _ParentItem=null",
        "~" + view + ".WTQualityItemPrefab/mToggle/Background:Image",
        "~" + view + ".WTEVItemPrefab:WTEVItem mParentDeviceInfoItemBaseView=null",
    };

    /// <summary>
    /// Keys are the names LoadScene receives, and an absent name makes it return false. Shell,
    /// PICapture and PIFiles are initialized in text order before this dictionary, so moving them
    /// below it would leave them null here. The RALSADEX filter drops an entry only when a listed
    /// name is the last path segment, the one before ' ' or ':'. So
    /// "UI/Canvas/Nav/Files:PIFileSystemController,..." goes, but
    /// "UI/Canvas/Nav/Files/_LocationDropdown:DropDownControl ..." stays, and the later added
    /// entries give components to the objects Path already made for it.
    /// </summary>
    static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
    {
        { "AppMain_PI", Shell.Concat(PICapture).Concat(PIFiles).ToArray() },
        { "AppMain_TQ", Shell.Concat(PICapture).Concat(PIFiles).ToArray() },
        { "AppMain_LORVEVEX", Replace(Shell.Concat(PICapture).Concat(PIFiles).ToArray(), "PICaptureCenterController:LORVEVEXCaptureCenterController",
            "PICaptureView:LORVEVEXCaptureView", "PIFileSystemView:LORVEVEXFileSystemView") },
        { "AppMain_RZ", Replace(Shell, "ViewModeView:RZViewModeView", "PICaptureCenterView:RZCaptureCenterView",
            "PIConnectionView:RZConnectionView", "PIFileSystemView:RZFileSystemView", "PIFileSystemController:RZFileSystemController",
            "PIPlayerView:RZPlayerView").Select(e => e.Replace("/ViewModeView", "/RZViewModeView")).Concat(new[]
        {
            "UI/Canvas/Nav/Capture/Bar:RZCaptureView",
            "UI/Canvas/Nav/Capture/Settings:RZSettingScrollView _TableTitleName=setting_camera",
            "~RZSettingScrollView._ItemPrefab:RZSettingScrollItemView",
            "UI/Canvas/WTItemOption:RZWTPIItemOptionView",
            "UI/Canvas/Nav/Files/List:RZFileListView",
            "UI/Canvas/FileEdit:RZFileEditView",
        }).Concat(WTRows("RZWTPIItemOptionView")).ToArray() },
        { "AppMain_USB", Replace(Shell, "PICaptureCenterView:USBCaptureCenterView", "PIConnectionView:USBConnectionView",
            "PIFileSystemView:USBFileSystemView", "PIFileSystemController:USBFileSystemController", "PIFileItemView:USBFileItemView").Concat(new[]
        {
            "UI/Canvas/Nav/Capture/Bar:USBCaptureView _FootPage=@./_FootPageContent/Photo;@./_FootPageContent/Video;@./_FootPageContent/Rtsp",
            "UI/Canvas/Nav/Capture/Bar/_PreMediaGo/Button:Button",
            "UI/Canvas/Nav/Capture/Settings:USBSettingScrollView _TableTitleName=setting_camera",
            "~USBSettingScrollView._ItemPrefab:USBSettingScrollItemView",
            "UI/Canvas/WTItemOption:WTPIItemOptionView",
            "UI/Canvas/Nav/Files/List:USBFileListView",
            "UI/Canvas/FileEdit:USBFileEditView",
            "USBWebCamera:USBWebCamera autostart=true",
        }).Concat(WTRows("WTPIItemOptionView")).ToArray() },
        { "AppMain_Jalvator", Replace(Shell.Concat(PIFiles).ToArray(), "ViewModeView:JalvatorViewModeView",
            "PIItemOptionView:JalvatorItemOptionView", "PIMainNavController:JalvatorMainNavController",
            "PICaptureCenterView:JalvatorCaptureCenterView", "PIFileSystemView:JalvatorFileSystemView",
            "PIFileSystemController:JalvatorFileSystemController", "PILocalFileListView:JalvatorLocalFileListView",
            "PIRemoteFileListView:JalvatorRemoteFileListView", "PIDeviceInfoView:JalvatorDeviceInfoView",
            "PIDeviceInfoController:JalvatorDeviceInfoController", "PIPlayerView:JalvatorPlayerView",
            "PIPlayerController:JalvatorPlayerController", "PIVideoPlayerController:JalvatorVideoPlayerController",
            "PIFileItemView:JalvatorFileItemView", "PIItemOptionItemView:JalvatorItemOptionItemView",
            "PIDeviceInfoItemSimpleView:JalvatorDeviceInfoItemSimpleView", "PIDeviceInfoItemToggleView:JalvatorDeviceInfoItemToggleView",
            "PIDeviceInfoItemMultiOptionView:JalvatorDeviceInfoItemMultiOptionView").Concat(new[]
        {
            "UI/Canvas/Nav/Files/Local/Pages/Content/mEventListView:PIFileListView",
            "UI/Canvas/Nav/Files/Remote/Pages/Content/mEventListView:PIFileListView",
            "~TintMask:",
            "~offlineMapItem:JalvatorOfflineMapItem",
            "~downloading:",
            "~tobeupdated:",
            "~downloaded:",
            "UI/Canvas/Nav/Capture/Bar:JalvatorCaptureView",
            "UI/Canvas/Nav/Device/_MainSettingContainer:JalvatorDeviceInfoDynamicPageView",
            "UI/Canvas/Nav/Device/_SubSettingContainer:JalvatorDeviceInfoDynamicPageView",
        }).ToArray() },
        // The desktop viewer of local files (a USB build): no camera screens; the file screen holds the list, the
        // folder choice, the language panel (CN/EN toggles), version and help; RalsadexMsg runs the conversions.
        { "AppMain_RALSADEX", Replace(Shell.Where(e => !Regex.IsMatch(e, "^UI/Canvas/Nav[ :]|/(Connect|Capture|_CaptureToggle|Files|mBackBtn)[ :]")).ToArray(),
            "PIPlayerView:RALSADEXPlayerView", "PIPhotoPlayerView:RALSADEXPhotoPlayerView", "PIVideoPlayerView:RALSADEXVideoPlayerView",
            "PIFileItemView:RALSADEXFileItemView,Image", "PIDeviceInfoController:RALSADEXSoound").Concat(new[]
        {
            "UI/Canvas/Nav:PIMainNavView,PIMainNavController _FirstView=@./Files _SwitchBar=@./SwitchBar _Toggles=@./SwitchBar/_FileSystemToggle;@./SwitchBar/_SettingToggle",
            "UI/Canvas/Nav/Files:RALSADEXFileSystemController,RALSADEXFileSystemView mLanguageToggles=@./Language/Panel/Cn;@./Language/Panel/En",
            "UI/Canvas/Nav/Files/List:RALSADEXFileListView",
            "UI/Canvas/Nav/Files/Folder:SelectFilesAdress",
            "UI/Canvas/Nav/Files/Language:RALSADEXLanguae languageToggle=@./Panel",
            "UI/Canvas/Nav/Files/Language/Panel inactive",
            "UI/Canvas/Nav/Files/Language/Panel/Cn:Toggle group=@UI/Canvas/Nav/Files/Language/Panel",
            "UI/Canvas/Nav/Files/Language/Panel/En:Toggle group=@UI/Canvas/Nav/Files/Language/Panel",
            "UI/Canvas/FileEdit:RALSADEXFileEditView",
            "UI/Canvas/Convert:HardwareInterface.RalsadexMsg",
        }).ToArray() },
    };

    // A brand's scene: the PI one with "<PI class>:<brand class>" swapped in its entries.
    static string[] Replace(string[] scene, params string[] pairs)
    {
        // The lookarounds limit a swap to a whole class name in an entry's component list,
        // preceded by ':' or ',' and followed by ',', ' ' or the end. Path segments,
        // "~Class.field" prefab keys and a listener's "Class.Method" keep the PI name, which is
        // why the RZ scene renames "/ViewModeView" in a separate pass. Pairs apply in order, each
        // to the previous result: "PIPlayerView:RZPlayerView" turns
        // "UI/Canvas/Nav/Player:PIPlayerView,PIPlayerController inactive" into
        // "UI/Canvas/Nav/Player:RZPlayerView,PIPlayerController inactive". Since prefab keys stay
        // unchanged, Prefab reaches "PIItemOptionView.mItemPrefab" from JalvatorItemOptionView
        // only if PIItemOptionView is among its base classes.
        return scene.Select(e => pairs.Aggregate(e, (s, p) =>
            Regex.Replace(s, "(?<=[:,])" + p.Split(':')[0] + "(?=[, ]|$)", p.Split(':')[1]))).ToArray();
    }
}
