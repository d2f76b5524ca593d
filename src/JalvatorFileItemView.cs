/*
 * Renders one file entry in a list: thumbnail, date and size line, a video tag for dynamic files,
 * and positions that shift right in delete mode. StartRequestThumb registers the item as the
 * file's thumbnail listener and requests a thumbnail once no file list request is pending;
 * OnThumbnailFileReady then loads the result through a name-keyed texture cache with a queue that
 * keeps insertion order for eviction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using HardwareInterface;
using HardwareInterface.Jalvator;
using static HardwareInterface.Jalvator.Utils;
using UnityEngine;
using UnityEngine.UI;

public class JalvatorFileItemView : PIFileItemView
{
    DicRes<string, Vector2> _elementPos;

    public GameObject unreadTag;

    /// <summary>
    /// The normal and edit positions are recorded from wherever the image and description sit on
    /// first read; later moves do not update them.
    /// </summary>
    DicRes<string, Vector2> elementPos
    {
        get
        {
            if (_elementPos == null)
            {
                _elementPos = new DicRes<string, Vector2>();
                _elementPos.Set("image", mImage.rectTransform.anchoredPosition);
                _elementPos.Set("image_edit", GetEditPosition(mImage.rectTransform));
                _elementPos.Set("desc", mDesc.rectTransform.anchoredPosition);
                _elementPos.Set("desc_edit", GetEditPosition(mDesc.rectTransform));
            }
            return _elementPos;
        }
    }

    protected override void Start()
    {
        base.Start();

        if (mFile.getType() == RawFile.FileType.TYPE_DYNAMIC)
        {
            mVideoTag.SetActive(true);
        }
    }

    public override void OnThumbnailFileReady(string url)
    {
        // Ignores the result if the item is inactive, has no image, or the file has no thumbnail
        // listener, which StartRequestThumb sets.
        if (this.gameObject.activeInHierarchy && mFile._ThumbnailListener != null && mImage)
        {
            // Names ending in lower-case ".bmp" are decoded by GetTextureFormName here; all other
            // names go to the base handler.
            if (url.EndsWith(".bmp"))
            {
                mImage.texture = GetTextureFormName(url);
            }
            else
            {
                base.OnThumbnailFileReady(url);
            }
        }
    }

    public override void UpdateView(EFileOperationType operationtype, RawFile file = null, float progress = 0)
    {
        base.UpdateView(operationtype, file, progress);

        if (mFile != null)
        {
            mDesc.text = string.Format("{0} {1}", getCreateTimeDayTimeString(mFile.getCreateTime()), HardwareInterfaceManager.getFileSizeInByte2M(mFile.getSize()));
        }
        else
        {
            Debug.Log("updateView rawfile null");
        }

        // Delete mode uses the positions shifted right; every other operation type restores the
        // recorded ones.
        if (operationtype == EFileOperationType.FOT_DEL)
        {
            mImage.rectTransform.anchoredPosition = elementPos.Get("image_edit");
            mDesc.rectTransform.anchoredPosition = elementPos.Get("desc_edit");
        }
        else
        {
            mImage.rectTransform.anchoredPosition = elementPos.Get("image");
            mDesc.rectTransform.anchoredPosition = elementPos.Get("desc");
        }


    }

    protected override IEnumerator StartRequestThumb()
    {

        if (mFile.getType() == RawFile.FileType.TYPE_VIDEO && mFile.LocalExist())
        {
        }

        yield return 0;
        mFile._ThumbnailListener = this;

        // Polls once per frame, so the thumbnail request goes out only after the file list request
        // has finished.
        while (JalvatorService.isReqFileList)
        {
            yield return null;
        }
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL, mFile);
    }

    string getCreateTimeDayTimeString(DateTime dt)
    {
        // Month, day, hour, minute and second are padded to two digits, giving year-MM-DD
        // HH:MM:SS.
        return string.Format("{0}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}",
            dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
    }

    Vector2 GetEditPosition(RectTransform rt)
    {
        var x = rt.anchoredPosition.x;
        var y = rt.anchoredPosition.y;
        // Moves 80 units right and keeps y; for example, (10, 0) becomes (90, 0).
        return new Vector2(x + 80, y);
    }

    protected override Texture2D GetTextureFormName(string name)
    {
        Texture2D texture;
        if (mNameToTexture.TryGetValue(name, out texture))
        {
            return texture;
        }

        // A missing file returns the shared default icon, which is not cached, so the file is
        // checked again on the next call.
        if (!File.Exists(name)){
            return MonoSingleton<DefaultResManager>.Instance._DefaultFileIcon;
        }

        // Once over 50 entries, the oldest texture is destroyed and removed before adding another.
        if (mNameToTexture.Count > 50)
        {
            string oldest = mCacheOrder.Dequeue();
            UnityEngine.Object.Destroy(mNameToTexture[oldest]);
            mNameToTexture.Remove(oldest);
        }
        if (name.ToLower().Contains(".bmp"))
        {
            using (FileStream fs = File.OpenRead(name))
            {
                if (fs.Length < 54)
                {
                    return MonoSingleton<DefaultResManager>.Instance._DefaultFileIcon;
                }
                var bytes = new byte[54];
                var rawBytes = new byte[fs.Length - 54];
                fs.Read(bytes, 0, 54);
                fs.Read(rawBytes, 0, rawBytes.Length);
                var width = 0;
                var height = 0;
                try
                {
                    // Width and height are the 32-bit values at offsets 18 and 22 of the 54-byte
                    // BMP header; the rest of the file is loaded as RGB24 pixel data.
                    width = BitConverter.ToInt32(bytes, 18);

                    height = BitConverter.ToInt32(bytes, 22);

                    texture = new Texture2D(width, -height, TextureFormat.RGB24, false);

                    texture.LoadRawTextureData(rawBytes);
                    texture.Apply();
                }
                catch (Exception e)
                {
                    // Any failure while building the texture logs the sizes read and returns the
                    // default icon without caching it.
                    Debug.LogFormat("wid:{0}, height:{1}", width, height);

                    Debug.Log(e.ToString());
                    return MonoSingleton<DefaultResManager>.Instance._DefaultFileIcon;
                }

            }
        }
        else
        {
            texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(name), true);
        }

        // Only loaded textures enter the cache, and the name is queued at the same moment, so the
        // queue and the dictionary stay in step for eviction.
        if (texture)
        {
            mNameToTexture.Add(name, texture);
            mCacheOrder.Enqueue(name);
        }

        return texture;
    }

}
