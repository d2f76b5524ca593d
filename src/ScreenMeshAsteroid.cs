/*
 * Screen mesh whose Rotate follows the base rule but applies negated yaw and pitch, so the same
 * drag turns it the opposite way, with the pitch clamp and flip handling unchanged.
 */
using UnityEngine;
using HardwareInterface;
public class ScreenMeshAsteroid : ScreenMeshBase {
    public override Vector2 Rotate(Vector2 angle, Vector2 delta)
    {
        bool dir = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCamDirDown();
        if (dir) {
            angle.x -= delta.x;
        } else {
            angle.x += delta.x;
        }
        angle.y = Mathf.Clamp(angle.y + delta.y, mMinY, mMaxY);
        transform.localRotation = (dir ? mFlipOrgQuaternion : mOrgQuaternion);

        transform.Rotate(Vector3.up, -angle.x, Space.Self);
        transform.Rotate(Vector3.right, -angle.y, Space.World);
        return angle;
    }
}
