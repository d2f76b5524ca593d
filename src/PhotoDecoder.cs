/*
 * Downloads an image with WWW, turns it into a texture and hands it to the panorama board
 * material. Load(url) runs the download as a coroutine on DecoderManager, and on success that
 * coroutine calls Load(Texture2D) and then the success callback. Deinit destroys the held texture
 * and disposes the request, which also makes any running download exit.
 */
using System;
using System.Collections;
using UnityEngine;

public class PhotoDecoder : DecoderBase
{
    public Action<Texture2D> onLoadSuc;
    public Action<string, string> onLoadFailed;
    public Action<float> onProgress;

    public override DecoderManager.ENUMDECODERSTATE _DecoderState
    {
        get { return DecoderManager.ENUMDECODERSTATE.EDS_PHOTO_FILE; }
    }
    Texture2D _CurrentTexture;

    WWW mWWW;

    public override void Init()
    {
        base.Init();
        // Photos are shown without a horizontal flip.
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetXFlip(false);
    }
    public override void Load(string url, bool autoPlay = true)
    {
        // The coroutine runs on the DecoderManager singleton. The callbacks are captured when Load
        // is called, so changing them afterwards does not affect a load already running.
        DecoderManager.Instance.StartCoroutine(IEOpenPhoto(url, onLoadSuc, onLoadFailed,onProgress));
    }

    public override void Load(Texture2D tex)
    {
        if (tex)
        {
            var width = tex.width ;
            var height = tex.height ;
            ShrinkSize(ref width,ref height);
            // The previous photo texture is destroyed before the new one is kept, so only one
            // texture is held at a time.
            if (_CurrentTexture)
            {
                GameObject.Destroy(_CurrentTexture);
            }
            _CurrentTexture = tex;
            SetMaterial(width, height, PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB, tex);
        }
    }

    /// <summary>
    /// Caps only the width at the device limit and scales the height to keep the aspect ratio: with
    /// a limit of 8192, a 16384 by 8192 image becomes 8192 by 4096. Only the size passed to
    /// SetMaterial changes, not the texture itself.
    /// </summary>
    void ShrinkSize(ref int width,ref int height)
    {
        if (width > SystemInfo.maxTextureSize)
        {
            Debug.LogWarning("Shrink Texture Size: " + width + "  "+ height +" ; Max Texture width:"+SystemInfo.maxTextureSize);
            var aspect = (float) height/width;
            height =Mathf.CeilToInt( SystemInfo.maxTextureSize*aspect );
            width = SystemInfo.maxTextureSize;
            
        }
        
    }

    public override void Deinit()
    {
        if (_CurrentTexture)
        {
            GameObject.Destroy(_CurrentTexture);
        }
        DeInitWWW();
        base.Deinit();
    }

    private void DeInitWWW()
    {
        if (mWWW != null)
        {
            mWWW.Dispose();
            mWWW = null;
        }
    }


    IEnumerator IEOpenPhoto(string url, Action<Texture2D> onLoadSuc, Action<string, string> onLoadFailed, Action<float> onProgress = null)
    {
        // Disposing the earlier request lets that request's coroutine see that mWWW has changed,
        // so it exits.
        DeInitWWW();
        mWWW = new WWW(url);
        var www = mWWW;
        // Progress is reported every 0.05 seconds until the download is done or until another load
        // or Deinit replaces mWWW.
        while (mWWW == www && !www.isDone)
        {
            onProgress.Excute(www.progress);
            yield return new WaitForSeconds(0.05f);
        }
        if (mWWW != www)
        {
            Debug.LogWarning("Photo Load WWW is Release!");
            yield break;
        }


        if (string.IsNullOrEmpty(mWWW.error))
        {

            // LoadImageIntoTexture resizes this 4x4 placeholder to the image's size. If the result
            // is wider than the device limit, the image is loaded again into a texture created
            // with mipmaps.
            var t2 = new Texture2D(4, 4, TextureFormat.RGB24, false);
            mWWW.LoadImageIntoTexture(t2);
            if (t2.width > SystemInfo.maxTextureSize)
            {
                GameObject.Destroy(t2);
                t2 = new Texture2D(4, 4, TextureFormat.RGB24, true);
                mWWW.LoadImageIntoTexture(t2);
            }
            Load(t2);
            onLoadSuc.Excute(t2);
        }
        else
        {
            onLoadFailed.Invoke(url, mWWW.error);
        }


    }
}
