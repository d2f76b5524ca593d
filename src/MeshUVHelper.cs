using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class MeshUVHelper : MonoBehaviour
{
    public const string dllName = "mappano";

    [DllImport(dllName)]
    private static extern int GenerateMeshByEncryptString(int cameraIndex, string encryptStr, out int vCount, out int tCount);

    [DllImport(dllName)]
    private static extern void CopyMeshData(IntPtr vertices, IntPtr uvs, IntPtr colors, IntPtr triangles);

    /// <summary>
    /// When true, the RGB and YUV modes in PanoBoard switch to their alpha shader variants.
    /// </summary>
    public bool _IsResetMeshUV = true;
}
