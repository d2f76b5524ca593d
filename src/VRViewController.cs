/*
 * Routes four messages to the VRView instance: mode change, open or hide, camera direction and
 * gravity toggle. Listeners are added after base setup in Awake and removed after base cleanup in
 * OnDestroy.
 */
using CoreFramework;
using HardwareInterface;

public class VRViewController : Controller
{
    protected override void Awake()
    {
        base.Awake();
        Message.AddListener<C2C_Change_VRMode>(OnChangeVRMode);
        Message.AddListener<C2C_OpenCloseVRView>(OnOpenVRView);
        Message.AddListener<C2C_CamDirUpDown>(OnSetCamDir);
        Message.AddListener<C2C_OpenCloseGravity> (OnSetGravity);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Message.RemoveListener<C2C_Change_VRMode>(OnChangeVRMode);
        Message.RemoveListener<C2C_OpenCloseVRView>(OnOpenVRView);
        Message.RemoveListener<C2C_CamDirUpDown>(OnSetCamDir);
        Message.RemoveListener<C2C_OpenCloseGravity> (OnSetGravity);
    }

    private void OnChangeVRMode(C2C_Change_VRMode msg)
    {
        ViewInstance<VRView>().SetShowMeshMode(msg._Mode);
        // The mode is set before the rect; full screen uses the unit rect (0,0,1,1), otherwise the
        // message's own rect, with the message's background color either way.
        ViewInstance<VRView>().SetFullScreenMode((msg._IsFullScreen ? new UnityEngine.Rect(0, 0, 1, 1) : msg._CamSize), msg._BgColor);
    }

    private void OnOpenVRView(C2C_OpenCloseVRView msg)
    {
        if ( msg._IsShow ){
            ViewInstance<VRView>().Open( msg._ShowMeshMode );
        } else {
            ViewInstance<VRView>().Hide();
        }
    }

    private void OnSetCamDir(C2C_CamDirUpDown msg)
    {
        ViewInstance<VRView>().OnClickCamDirToggle(msg._b);
    }

    private void OnSetGravity(C2C_OpenCloseGravity msg)
    {
        ViewInstance<VRView>().OnClickGravityToggle(msg._b);
    }
}
