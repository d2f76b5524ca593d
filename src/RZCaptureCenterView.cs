/*
 * Adjusts the capture center screen for RZ devices each time the view is enabled. It limits the
 * view modes, runs the base enable, and then restores the upside-down toggle from the UI state
 * cache without triggering its handler. Rendering is then forced to normal orientation with
 * gravity off, and the view-mode control is moved relative to this view.
 */
using CustomExtension;
using HardwareInterface;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RZCaptureCenterView : PICaptureCenterView
{
    public RZCaptureCenterView() : base()
    {

    }

    protected override void OnEnable()
    {
        // Uses the same four view modes that RZService.OnUILoadComplete sets.
        CoreFramework.UIViewSingleton<ViewModeView>.Instance.SetAvaliableViewMode(new VRView.ENUM_SHOWMESH_MODE[]
        {
                VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN,
                VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT,
                VRView.ENUM_SHOWMESH_MODE.SMT_ASTEROID,
                VRView.ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO
        });
        base.OnEnable();

        // The toggle is cleared and then set to the cached direction without notifying, so
        // OnToggleUpside does not fire.
        mUpsideToggle.ChangeValuewithoutNotify(false, OnToggleUpside);
        mUpsideToggle.ChangeValuewithoutNotify(
            MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCamDirDown(), OnToggleUpside);
        // Whatever the cached direction shown on the toggle, rendering is reset to not upside down
        // and gravity is turned off.
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetUpsideDown(false);
        MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetUseGravity(false);

        // Places the view-mode control relative to this view's transform, at offset (0, 317).
        CoreFramework.UIViewSingleton<ViewModeView>.Instance.SetPos(transform, new Vector2(0, 317));
    }
}
