/* Stand-in for the native "mappano" library (panorama mesh from a camera's encrypted calibration string), exporting
 * the entry points src/MeshUVHelper.cs declares. It decodes nothing: GenerateMeshByEncryptString reports failure
 * (-1) with no vertices and no triangles, and CopyMeshData has nothing to copy. */

int GenerateMeshByEncryptString(int cameraIndex, const char *encryptStr, int *vCount, int *tCount)
{
    *vCount = 0;
    *tCount = 0;
    return -1;
}

void CopyMeshData(void *vertices, void *uvs, void *colors, void *triangles)
{
}
