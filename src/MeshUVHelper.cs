/*
 * Builds a Unity mesh from geometry made by the native mappano library in two calls.
 * GenerateMeshByEncryptString computes the mesh and reports vertex and triangle-index counts, then
 * CopyMeshData writes the data into arrays sized from those counts, so the calls must run in that
 * order.
 */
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
    /// Not read in this class; PanoBoard reads it to choose between alpha and plain shader
    /// variants.
    /// </summary>
    public bool _IsResetMeshUV = true;

    /// <summary>
    /// Builds the mesh for camera cameraIndex from the calibration string. Returns false, leaving
    /// the mesh as it was, when the library rejects the string.
    /// </summary>
    public bool SetMeshUV(int cameraIndex, string encryptStr, ref MeshFilter meshFilter)
    {
        int vCount, tCount;
        if (GenerateMeshByEncryptString(cameraIndex, encryptStr, out vCount, out tCount) < 0 || vCount <= 0 || tCount <= 0)
        {
            return false;
        }
        var vertices = new Vector3[vCount];
        var uvs = new Vector2[vCount];
        var colors = new Color[vCount];
        var triangles = new int[tCount];
        // Pinning stops the garbage collector from moving the arrays while native code writes
        // through their addresses; the finally block frees all four handles even if the copy
        // throws.
        var handles = new[] { GCHandle.Alloc(vertices, GCHandleType.Pinned), GCHandle.Alloc(uvs, GCHandleType.Pinned), GCHandle.Alloc(colors, GCHandleType.Pinned), GCHandle.Alloc(triangles, GCHandleType.Pinned) };
        try
        {
            CopyMeshData(handles[0].AddrOfPinnedObject(), handles[1].AddrOfPinnedObject(), handles[2].AddrOfPinnedObject(), handles[3].AddrOfPinnedObject());
        }
        finally
        {
            foreach (var h in handles)
            {
                h.Free();
            }
        }
        Mesh mesh = meshFilter.mesh;
        // Clearing first lets a mesh with a different vertex count take the new triangles without
        // old indices pointing past the new vertex array.
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.colors = colors;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        return true;
    }
}
