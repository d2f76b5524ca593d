using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Preview of the other side of the current mesh: a copy of the normal camera turned 180 degrees
/// about the vertical axis through the mesh, rendered into a RawImage.
/// </summary>
[RequireComponent(typeof(Camera))]
public class FlipCamera : MonoBehaviour
{
    /// <summary>
    /// How far the preview image moves up while SetUpDown(true) is in effect.
    /// </summary>
    public float mUpOffset;

    private RawImage _Image;
    private RenderTexture _Texture;
    private Vector2 _ImageDownPos;
    private bool _IsUp;

    public void StartFlipCamera(RawImage image)
    {
        Camera cam = GetComponent<Camera>();
        cam.CopyFrom(VRView.Instance.mNormalCamera);
        if (_Texture == null)
        {
            Rect r = image.rectTransform.rect;
            _Texture = new RenderTexture(Mathf.Max(1, (int)r.width), Mathf.Max(1, (int)r.height), 16);
        }
        cam.targetTexture = _Texture;
        cam.rect = new Rect(0, 0, 1, 1);
        cam.enabled = true;
        Place();

        if (_Image != image)
        {
            _Image = image;
            _ImageDownPos = image.rectTransform.anchoredPosition - (_IsUp ? new Vector2(0, mUpOffset) : Vector2.zero);
        }
        _Image.texture = _Texture;
        _Image.gameObject.SetActive(true);
    }

    public void StopFlipCamera()
    {
        GetComponent<Camera>().enabled = false;
        if (_Image != null)
        {
            _Image.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Raises the preview image by mUpOffset (true) or puts it back (false).
    /// </summary>
    public void SetUpDown(bool up)
    {
        _IsUp = up;
        if (_Image != null)
        {
            _Image.rectTransform.anchoredPosition = _ImageDownPos + (up ? new Vector2(0, mUpOffset) : Vector2.zero);
        }
    }

    void LateUpdate()
    {
        if (GetComponent<Camera>().enabled)
        {
            Place();
        }
    }

    private void Place()
    {
        Transform normal = VRView.Instance.mNormalCamera.transform;
        ScreenMeshBase mesh = VRView.Instance.GetActiveScreenMesh();
        Vector3 pivot = mesh != null ? mesh.transform.position : Vector3.zero;
        Quaternion turn = Quaternion.Euler(0, 180, 0);
        transform.position = pivot + turn * (normal.position - pivot);
        transform.rotation = turn * normal.rotation;
    }
}
