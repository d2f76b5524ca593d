/// <summary>
/// Exposes the pose's Set methods publicly by forwarding them to the base class, and adds
/// SetRightHanded, which transforms a matrix with flipZ before storing it.
/// </summary>
public class StabilizationMutablePose3D : StabilizationPose3D
{
    public StabilizationMutablePose3D()
    : base()
    {
    }

    public void Set(UnityEngine.Vector3 position, UnityEngine.Quaternion orientation)
    {
        base.Set(position, orientation);
    }

    public void Set(UnityEngine.Matrix4x4 matrix)
    {
        base.Set(matrix);
    }

    public void SetRightHanded(UnityEngine.Matrix4x4 matrix)
    {
        // The matrix is multiplied by flipZ on both sides before it is stored through
        // Set(Matrix4x4).
        this.Set(StabilizationPose3D.flipZ * matrix * StabilizationPose3D.flipZ);
    }
}
