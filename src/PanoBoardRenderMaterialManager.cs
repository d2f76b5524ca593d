/*
 * Drives a pre-render camera that draws four PanoBoard surfaces into one shared RenderTexture, and
 * routes panoramic textures to those boards and to the VRView screen meshes. SetTextureMode stores
 * the mode and textures, then calls the private SetShowMode overload, which sets board visibility
 * from _CurShowMode and pushes materials to the boards and screen meshes. GetCurrentFrame captures
 * a frame by pointing the camera at a temporary texture. SaveThumb, ShiftCurrentFrame and
 * GetPanoTextureProcess build on that capture to write JPG files, then restore the pre-render size
 * or texture mode. Awake creates the render texture, so it must run before the other methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class PanoBoardRenderMaterialManager : MonoSingleton<PanoBoardRenderMaterialManager>
{
    /// <summary>
    /// Selects the visible boards in SetShowMode: PRERENDERTEXTURE shows left and right, RAW shows
    /// full, and Solo shows the solo board.
    /// </summary>
    public enum ESHOWMODE
    {
        PRERENDERTEXTURE,
        RAW,
        Solo,
    }

    /// <summary>
    /// Passed unchanged to PanoBoard.SetMaterialByType for all four boards; the screen meshes
    /// always receive EPM_NONE instead.
    /// </summary>
    public enum EPANOTEXTUREMODE
    {
        EPM_NONE,
        EPM_YUV,
        EMP_RGB,
        EPM_ALPHA420,
        EPM_ARGB,
        EMP_RGB_TWODEVICE
    }

    /// <summary>
    /// SetMaterial reads this when materials are rebuilt, and SetPreRenderTextureSize reads it to
    /// double the width of square sizes in Solo mode.
    /// </summary>
    public ESHOWMODE _CurShowMode = ESHOWMODE.PRERENDERTEXTURE;
    private EPANOTEXTUREMODE _CurrentTextureMode = EPANOTEXTUREMODE.EPM_NONE;

    public Camera mCameraPreRender = null;

    public GameObject mRenderGroup = null;

    [HideInInspector]
    public RenderTexture mPreRenderTexture = null;

    public PanoBoard mPanoBoardItemLeft = null;
    public PanoBoard mPanoBoardItemRight = null;

    public PanoBoard mPanoBoardItemFull = null;
    public PanoBoard mPanoBoardItemSolo = null;     //just for Solo


    #region Texture

    /// <summary>
    /// Holds the textures last passed to SetTextureMode; SaveThumb reads them back to restore
    /// materials after a capture.
    /// </summary>
    public Texture[] mPreTextureArr = null;
    #endregion

    //camera render to rt
    public static bool mGettingCurrentFrame = false;

    public delegate void GetPanoTextureAsyn(string url);

    /// <summary>
    /// Fallback UV parameter; ReSetUV stops retrying with an error log when even this string is
    /// rejected.
    /// </summary>
    private static readonly string defaultParam = "PE000160PIPIPIPIA28A9682E8B7F0CB295570F1629C95BE3EA13EC50A5AF0A9341E42EA0F82DFD24E4A698F44DF546EF2FD9881C23FADA565F546736B1CB7D5C81517A5FCE354C54FCD6EB3350776D72ECA1A0E164B9C7FDD8F2ADA6E90DBD3F941AEF8D71A6FA7C95E59FA8FF1A90629E4ACC667DE23018AB26EBE8AA6BD99B59B87E8198E9949B7C44820D16E7013A28145E746451DC0EB44F850C0EABC55067A20EA074B519A3E2C7DE05563E5F6CC311B3307901797";
    /// <summary>
    /// Last UV parameter string that both the left and right boards accepted.
    /// </summary>
    private string mCurParam = defaultParam;


    #region Method

    public RenderTexture GetRenderTexture()
    {
        return mPreRenderTexture;
    }

    public override void Awake()
    {
        base.Awake();
        // A 16x16 placeholder that SetPreRenderTextureSize later resizes; it is released here and
        // again before each resize, because dimensions are changed only on a released texture.
        mPreRenderTexture = new RenderTexture(16, 16, 0, RenderTextureFormat.ARGB32);
        mPreRenderTexture.Release();
        mPreRenderTexture.wrapMode = TextureWrapMode.Repeat;
        mPreRenderTexture.anisoLevel = 0;
        mCameraPreRender.targetTexture = mPreRenderTexture;
        // Because mCurParam starts as defaultParam, a null argument applies the default UV
        // parameter at startup.
        ReSetUV(null);
    }

    /// <summary>
    /// 0.5 1  flip x
    /// </summary>
    /// <param name="rate"></param>
    public void SetParentScale(float rate)
    {
        // Only the x scale of the camera's parent changes, so rate stretches the view horizontally
        // or, when negative, mirrors it.
        mCameraPreRender.transform.parent.localScale = new Vector3(rate, 1, 1);
    }

    /// <summary>
    /// Mirrors the full board by setting the _MainTex scale to -1. Repeat wrapping maps the
    /// resulting negative coordinates back into range, for example u 0.3 becomes -0.3, which
    /// samples at 0.7. The material is shared, so every renderer that uses it changes.
    /// </summary>
    public void SetXFlip(bool b)
    {
        if (b)
        {
            Material mat = mPanoBoardItemFull.gameObject.GetComponent<Renderer>().sharedMaterial;
            if (mat && mat.HasProperty("_MainTex") && mat.GetTexture("_MainTex") != null)
            {
                mat.GetTexture("_MainTex").wrapMode = TextureWrapMode.Repeat;
                mat.SetTextureScale("_MainTex", new Vector2(-1, 1));
            }
        }
        else
        {
            Material mat = mPanoBoardItemFull.gameObject.GetComponent<Renderer>().sharedMaterial;
            if (mat && mat.HasProperty("_MainTex") && mat.GetTexture("_MainTex") != null)
            {
                mat.SetTextureScale("_MainTex", new Vector2(1, 1));
            }
        }
    }

    /// <summary>
    /// Vertical counterpart of SetXFlip: it logs the wrap mode before and after forcing Repeat,
    /// then sets the v scale to -1.
    /// </summary>
    public void SetYFlip(bool b)
    {
        if (b)
        {
            ATrace.Log("SetYFlip First:" + mPanoBoardItemFull.gameObject.GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex").wrapMode);

            //fix 只有repeat模式能yflip
            mPanoBoardItemFull.gameObject.GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex").wrapMode = TextureWrapMode.Repeat;
            ATrace.Log("SetYFlip Second:" + mPanoBoardItemFull.gameObject.GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex").wrapMode);
            mPanoBoardItemFull.gameObject.GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MainTex", new Vector2(1, -1));
        }
        else
        {
            mPanoBoardItemFull.gameObject.GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MainTex", new Vector2(1, 1));
        }
    }

    /// <summary>
    /// Both branches reset the rotation first so repeated calls do not add up. The base pose is a
    /// 180-degree turn about up; upside-down adds a 180-degree roll about forward.
    /// </summary>
    public void SetUpsideDown(bool b)
    {
        if (b)
        {
            mCameraPreRender.transform.localRotation = Quaternion.identity;
            mCameraPreRender.transform.Rotate(Vector3.up, 180);
            mCameraPreRender.transform.Rotate(Vector3.forward, 180);
        }
        else
        {
            mCameraPreRender.transform.localRotation = Quaternion.identity;
            mCameraPreRender.transform.Rotate(Vector3.up, 180);
        }
    }

    /// <summary>
    /// Renders into a temporary ARGB32 target with 16-bit depth and reads it into an RGB24 texture,
    /// which drops alpha. Afterwards it restores the active texture and the camera's target. The
    /// caller owns the returned Texture2D and destroys it.
    /// </summary>
    public Texture2D GetCurrentFrame(int width, int height)
    {
        RenderTexture rttempTexture = RenderTexture.GetTemporary(width, height, 16, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default, 1);
        Texture2D result = new Texture2D(rttempTexture.width, rttempTexture.height, TextureFormat.RGB24, false);
        RenderTexture lastrt = RenderTexture.active;
        mCameraPreRender.targetTexture = rttempTexture;
        mGettingCurrentFrame = true;
        mCameraPreRender.Render();
        mGettingCurrentFrame = false;
        // ReadPixels reads from RenderTexture.active, so the capture target becomes active here
        // and lastrt is restored afterwards.
        RenderTexture.active = rttempTexture;
        result.ReadPixels(new Rect(0, 0, result.width, result.height), 0, 0);
        result.Apply();
        RenderTexture.active = lastrt;
        mCameraPreRender.targetTexture = mPreRenderTexture;
        RenderTexture.ReleaseTemporary(rttempTexture);
        return result;
    }

    /// <summary>
    /// A u offset of 0.5 shifts the full board's texture by half its width; GetCurrentIsShift reads
    /// this offset back.
    /// </summary>
    public void ShiftCurrentShow(bool b = false)
    {
        if (b)
            mPanoBoardItemFull._CurMaterial.SetTextureOffset("_MainTex", new Vector2(0.5f, 0));
        else
            mPanoBoardItemFull._CurMaterial.SetTextureOffset("_MainTex", new Vector2(0, 0));
    }

    /// <summary>
    /// Any non-zero x offset counts as shifted, not only 0.5.
    /// </summary>
    public bool GetCurrentIsShift()
    {
        if (mPanoBoardItemFull._CurMaterial.GetTextureOffset("_MainTex").x == 0)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Both captures run while the half-width offset is applied. tex1 is written over the file and
    /// shown while the thumbnail is captured, then tex2 replaces it as the material texture.
    /// </summary>
    public void ShiftCurrentFrame(HardwareInterface.RawFile file)
    {
        mPanoBoardItemFull._CurMaterial.SetTextureOffset("_MainTex", new Vector2(0.5f, 0));

        Texture2D tex1 = GetCurrentFrame(mPreRenderTexture.width, mPreRenderTexture.height);
        Texture2D tex2 = GetCurrentFrame(mPreRenderTexture.width, mPreRenderTexture.height);

        //切回左目
        mPanoBoardItemFull._CurMaterial.SetTextureOffset("_MainTex", new Vector2(0, 0));

        // Saved at JPG quality 100; any existing file at the location is deleted before writing.
        var bytes = tex1.EncodeToJPG(100);
        string path = file.getLocation();
        if (File.Exists(path))
            File.Delete(path);
        File.WriteAllBytes(path, bytes);

        // Showing tex1 here makes the thumbnail capture match the image just saved.
        SetTextureMode(GetTextureMode(), tex1);
        SaveThumb(file.getName(), file.getType());

        SetTextureMode(GetTextureMode(), tex2);
        // tex1 is destroyed only after the previous line has switched the materials and
        // mPreTextureArr to tex2.
        Object.Destroy(tex1);
    }

    /// <summary>
    /// select mat
    /// </summary>
    /// <param name="showMode"></param>
    public void SetShowMode(ESHOWMODE showMode)
    {
        // Only changes visibility; textures are applied by the private overload that SetMaterial
        // calls.
        _CurShowMode = showMode;
        mPanoBoardItemLeft.Show(showMode == ESHOWMODE.PRERENDERTEXTURE);
        mPanoBoardItemRight.Show(showMode == ESHOWMODE.PRERENDERTEXTURE);
        mPanoBoardItemFull.Show(showMode == ESHOWMODE.RAW);
        mPanoBoardItemSolo.Show(showMode == ESHOWMODE.Solo);
    }

    /// <summary>
    /// Keeps the mode and array so later captures can restore them, then reapplies materials for
    /// the current show mode.
    /// </summary>
    public void SetTextureMode(EPANOTEXTUREMODE texMode, params Texture[] texArr)
    {
        _CurrentTextureMode = texMode;
        mPreTextureArr = texArr;
        SetMaterial(_CurrentTextureMode, texArr);
    }

    public EPANOTEXTUREMODE GetTextureMode()
    {
        return _CurrentTextureMode;
    }

    public void GetPreRenderTextureSize(out int w, out int h)
    {
        w = mPreRenderTexture.width;
        h = mPreRenderTexture.height;
    }

    public void SetPreRenderTextureSize(int width, int height)
    {
        Debug.LogFormat("---------------------------SetPreRenderTextureSize w:{0} h:{1}", width, height);
        // Reallocates only when the size changes or the camera has lost its target. In Solo mode a
        // square request doubles its width, so 1024x1024 becomes 2048x1024.
        if (width != mPreRenderTexture.width               // old texture w
            || height != mPreRenderTexture.height          // old texture h
            || this.mCameraPreRender.targetTexture == null //empty targetTexture
            )
        {
            if (_CurShowMode == ESHOWMODE.Solo)
            {
                if (width == height)
                {
                    width = width * 2;
                }
            }
            // Width and height are set only after Release, on the same texture object that the
            // camera targets again below.
            mPreRenderTexture.Release();
            mPreRenderTexture.width = width;
            mPreRenderTexture.height = height;
            mPreRenderTexture.wrapMode = TextureWrapMode.Repeat;
            mPreRenderTexture.anisoLevel = 0;
            mCameraPreRender.targetTexture = mPreRenderTexture;

            mCameraPreRender.enabled = false;
            mCameraPreRender.enabled = true;
        }
    }

    public void SetMaterialMatrix(Matrix4x4 matrix, string matrixname)
    {
        mPanoBoardItemLeft.SetMaterialMatrix(matrix, matrixname);
        mPanoBoardItemRight.SetMaterialMatrix(matrix, matrixname);
        mPanoBoardItemFull.SetMaterialMatrix(matrix, matrixname);
        mPanoBoardItemSolo.SetMaterialMatrix(matrix, matrixname);
    }

    /// <summary>
    /// A coroutine that loads a local file through WWW, polling every 0.05 s. It renders the file
    /// through the RGB material at the image's own size and overwrites the file with the captured
    /// JPG at default quality. It then calls cb with the path. If WWW reports an error, nothing is
    /// written and cb is not called.
    /// </summary>
    public IEnumerator GetPanoTextureProcess(string url, GetPanoTextureAsyn cb)
    {
        string wwwurl = "file:///" + url;
        WWW www = new WWW(wwwurl);
        while (!www.isDone)
        {
            yield return new WaitForSeconds(0.05f);
        }

        if (string.IsNullOrEmpty(www.error))
        {
            // 4x4 placeholder; LoadImageIntoTexture replaces its contents with the decoded image.
            Texture2D texture1 = new Texture2D(4, 4, TextureFormat.RGB24, true);
            www.LoadImageIntoTexture(texture1);


            // The size is saved here so the pre-render texture can return to it after the
            // full-size capture.
            int orgSizew = this.mPreRenderTexture.width;
            int orgSizeh = this.mPreRenderTexture.height;

            if (texture1)
            {
                SetPreRenderTextureSize(texture1.width, texture1.height);
            }

            SetTextureMode(EPANOTEXTUREMODE.EMP_RGB, texture1);

            Texture2D mTexture = GetCurrentFrame(texture1.width, texture1.height);

            Object.DestroyImmediate(texture1);

            SetPreRenderTextureSize(orgSizew, orgSizeh);


            byte[] bytes = mTexture.EncodeToJPG();
            string savePath = url;
            File.WriteAllBytes(savePath, bytes);

            Object.Destroy(mTexture);

            if (cb != null)
            {
                cb(url);
            }
        }
    }

    /// <summary>
    /// downScale is the JPG quality and downSample divides the capture size: video uses 50 and 2,
    /// photo 25 and 3, and any other type 50 and 3. For example, a 3840x1920 photo becomes a
    /// 1280x640 thumbnail at quality 25. After the capture it restores the stored size, mode and
    /// textures, then writes to the local device service's thumb path.
    /// </summary>
    public void SaveThumb(string filename, HardwareInterface.RawFile.FileType type)
    {
        int downScale = 50;
        int downSample = 3;
        if (type == HardwareInterface.RawFile.FileType.TYPE_VIDEO)
        {
            downScale = 50;
            downSample = 2;
        }
        else if (type == HardwareInterface.RawFile.FileType.TYPE_PHOTO)
        {
            downScale = 25;
            downSample = 3;
        }

        int orgSizew;
        int orgSizeh;
        GetPreRenderTextureSize(out orgSizew, out orgSizeh);

        EPANOTEXTUREMODE mode = GetTextureMode();
        Texture[] textures = PanoBoardRenderMaterialManager.Instance.mPreTextureArr;

        Texture2D tex = GetCurrentFrame(GetRenderTexture().width / downSample,
            GetRenderTexture().height / downSample);

        SetPreRenderTextureSize(orgSizew, orgSizeh);

        SetTextureMode(mode, textures);

        var bytes = tex.EncodeToJPG(downScale);
        Object.Destroy(tex);
        string path = HardwareInterface.HardwareInterfaceManager.Instance.GetLocalDeviceService().GetThumbPath(filename);
        File.WriteAllBytes(path, bytes);
    }


    /// <summary>
    /// A null argument reapplies the current parameter. The right board is tried only if the left
    /// accepts the string, and the string becomes current only when both accept it. Otherwise it
    /// retries with mCurParam, and it stops with an error log only when the rejected text is
    /// defaultParam.
    /// </summary>
    public void ReSetUV(string text)
    {
        if (text == null)
            text = mCurParam;

        if (mPanoBoardItemLeft.ReSetUV(text) && mPanoBoardItemRight.ReSetUV(text))
        {
            mCurParam = text;
        }
        else
        {
            if (text == defaultParam)
            {
                Debug.LogError("Default Param Error!");
                return;
            }
            Debug.LogWarning("Camera Param Error! Fall Back !");
            ReSetUV(this.mCurParam);
        }
    }

    /// <summary>
    /// 只ReSetUV,但UV参数错误不会影响当前UV参数
    /// </summary>
    /// <param name="text"></param>
    public void ReSetUVMedia(string text)
    {
        // Success leaves mCurParam unchanged, so a later ReSetUV(null) returns to the camera
        // parameter; on failure the current parameter is reapplied.
        if (mPanoBoardItemLeft.ReSetUV(text) && mPanoBoardItemRight.ReSetUV(text))
        {
        }
        else
        {
            Debug.LogWarning("Media Param Error! Fall Back !");
            ReSetUV(this.mCurParam);
        }
    }
    #endregion

    #region Internal Method


    /// <summary>
    /// select mat
    /// </summary>
    /// <param name="texmode"></param>
    /// <param name="texArr"></param>
    private void SetMaterial(EPANOTEXTUREMODE texmode, params Texture[] texArr)
    {
        // Reuses _CurShowMode, so a texture change never changes which boards are visible.
        SetShowMode(_CurShowMode, texmode, texArr);
    }

    /// <summary>
    /// Order is visibility first, then board materials, then screen mesh materials.
    /// </summary>
    private void SetShowMode(ESHOWMODE showMode, EPANOTEXTUREMODE texmode, params Texture[] texArr)
    {
        SetShowMode(showMode);
        SetPanoBoardMeshMat(showMode, texmode, texArr);
        SetScreenMeshMat(showMode, texmode, texArr);
    }

    public void SetSoloBottomTexture(Texture2D tex)
    {
        // Uses Renderer.material, so the Bottom child gets its own material instance instead of
        // changing a shared one.
        mPanoBoardItemSolo.transform.FindChild("Bottom").GetComponent<Renderer>().material.mainTexture = tex;
    }

    public void SetSoloBottomHide()
    {
        // Only deactivates the child; SetSoloBottomTexture does not activate it again.
        mPanoBoardItemSolo.transform.FindChild("Bottom").gameObject.SetActive(false);
    }


    /// <summary>
    /// Every board receives the materials whether or not it is visible, so the public SetShowMode
    /// can switch boards without reapplying textures.
    /// </summary>
    private void SetPanoBoardMeshMat(ESHOWMODE showMode, EPANOTEXTUREMODE texmode, Texture[] texArr)
    {
        mPanoBoardItemLeft.SetMaterialByType(texmode, texArr);
        mPanoBoardItemRight.SetMaterialByType(texmode, texArr);
        mPanoBoardItemFull.SetMaterialByType(texmode, texArr);
        mPanoBoardItemSolo.SetMaterialByType(texmode, texArr);
    }

    private void SetScreenMeshMat(ESHOWMODE showMode, EPANOTEXTUREMODE texmode, Texture[] texArr)
    {
        //rgb
        texmode = EPANOTEXTUREMODE.EPM_NONE;

        List<ScreenMeshBase> l = VRView.Instance.GetAllScreenMesh();
        for (int i = 0; i < l.Count; ++i)
        {
            l[i].SetMaterialByType(texmode, texArr);
        }

    }

    #endregion
}
