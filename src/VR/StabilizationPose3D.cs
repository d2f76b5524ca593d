using UnityEngine;

/// <summary>
/// A position and orientation, kept together with the matching transform matrix.
/// </summary>
public class StabilizationPose3D
{
    /// <summary>
    /// Mirrors Z; flipZ * m * flipZ converts a matrix between right- and left-handed frames.
    /// </summary>
    public static readonly Matrix4x4 flipZ = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, -1));

    protected Vector3 position;
    protected Quaternion orientation = Quaternion.identity;
    protected Matrix4x4 matrix = Matrix4x4.identity;

    protected void Set(Vector3 position, Quaternion orientation)
    {
        this.position = position;
        this.orientation = orientation;
        matrix = Matrix4x4.TRS(position, orientation, Vector3.one);
    }

    protected void Set(Matrix4x4 matrix)
    {
        this.matrix = matrix;
        position = matrix.GetColumn(3);
        orientation = matrix.rotation;
    }
}
