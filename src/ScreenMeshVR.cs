/*
 * VR stereo mesh that forces landscape-left while enabled and restores the previous orientation
 * when disabled. A mode change runs a coroutine on TimerManager that waits for a landscape screen.
 * It then enables Cardboard and the VR camera, cycles the camera object across frames, turns VR
 * mode on and broadcasts full screen. Closing records that the last exit was from VR.
 */
using UnityEngine;
using System.Collections;
using HardwareInterface;
using CoreFramework;

public class ScreenMeshVR : ScreenMeshBase {
    private ScreenOrientation _LastScreenOrientation;
	void OnEnable () { 
        _LastScreenOrientation = Screen.orientation;
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }
    void OnDisable () { 
        Screen.orientation = _LastScreenOrientation;
    }
    public override void Hide(){
        if (gameObject.activeInHierarchy) {
            CancelInvoke();
        }
        base.Hide();
    }

	public override void OnShowMeshModeChange(){
        MonoSingleton<TimerManager>.Instance.StartCoroutine((SetVRCameraObjActivity()));
	}

    IEnumerator SetVRCameraObjActivity()
    {
        yield return 0;

        // Still taller than wide: a new coroutine takes over next frame and this one ends, so the
        // check repeats once per frame until rotation completes.
        if (Screen.height > Screen.width)
        {
            MonoSingleton<TimerManager>.Instance.StartCoroutine((SetVRCameraObjActivity()));
        }
        else
        {
            Cardboard.SDK.enabled = true;
            VRView.Instance.EnableVRCamera(true);
            VRView.Instance.mVRCameraObj.SetActive(false);
            yield return 0;
            VRView.Instance.mVRCameraObj.SetActive(true);
            yield return 0;
            VRView.Instance.mVRCameraObj.SetActive(false);
            yield return 0;
            VRView.Instance.mVRCameraObj.SetActive(true);
            Cardboard.SDK.VRModeEnabled = true;
            Message.Send(new C2C_Playing_File_Full_Screen() { _IsFullScreen = true });
        }
    }
   

	public override void OnClose(){
        MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetIsLastExitVR( true );
    }
}
