/*
 * Opens up to devicenum web cameras and binds each one to the renderer at the same index. Cameras
 * stop on disable and on destroy. CaptureRaw copies each renderer's main texture into an RGBA32
 * texture and writes it as a quality-100 JPG named by timestamp and index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using System.IO;

public class USBWebCamera : MonoSingleton<USBWebCamera>
{
	/// <summary>
	/// Sized to devicenum by StartCamera; entries past the number of connected devices stay null.
	/// </summary>
	[HideInInspector]
    public WebCamTexture[] _WebCamTexture;
    public int devicenum = 2;
    public bool autostart = false;

    public Renderer[] _Renderer;

	// Use this for initialization
	void Start () 
    {
        if (autostart)
            StartCamera();
	}

    void OnDisable()
    {
        StopCamera();
    }

    public Texture GetTexture(int index)
    {
        return _WebCamTexture[index];
    }

    public void StartCamera()
    {
        // With no devices, it returns before the array is created.
        if (WebCamTexture.devices.Length == 0)
            return;
        _WebCamTexture = new WebCamTexture[this.devicenum];
        Debug.Log("===================================================:Devices = " + WebCamTexture.devices.Length);

		for (int i = 0; i < this.devicenum; i++)
		{
            // For example, with devicenum 2 and one device, only index 0 is filled.
            if (i >= WebCamTexture.devices.Length)
                break;
            string webCamName = WebCamTexture.devices[i].name;
			_WebCamTexture[i] = new WebCamTexture (webCamName, 1920, 1920);			
			_WebCamTexture[i].filterMode = FilterMode.Bilinear;
			_WebCamTexture[i].wrapMode = TextureWrapMode.Clamp;

            // A camera with no matching renderer still plays but is not shown anywhere.
            if (i < _Renderer.Length)
                _Renderer[i].material.mainTexture = _WebCamTexture[i];
            _WebCamTexture[i].Play();
		}    
    }

    public void StopCamera()
    {
        for (int i = 0; i < this.devicenum; i++)
        {
            // Bounded by both devicenum and the array length; entries are set to null, so a second
            // call, as OnDisable followed by OnDestroy makes, finds nothing to stop.
            if (i >= _WebCamTexture.Length)
                break;
            if (_WebCamTexture[i])
            {
                _WebCamTexture[i].Stop();
                _WebCamTexture[i] = null;
            }
        }   
        
    }

	// Update is called once per frame
	void Update () 
    {
	}


    protected override void OnDestroy()
    {
        base.OnDestroy();

        StopCamera();
    }

    public void CaptureRaw()
    {
        System.DateTime dtNow = System.DateTime.Now;
        // All files from one call share this timestamp and differ only by the renderer index.
        string fileNameDate = dtNow.ToString("yyyy-MM-dd-HH-mm-ss");
        var texes = new List<Texture>();
        foreach (var renderer in _Renderer)
        {
            texes.Add(renderer.sharedMaterial.mainTexture);
        }
        
        if (texes != null)
        {
            for (int i = 0; i < texes.Count; i++)
            {
                Texture tex = texes[i];
                if (tex)
                {
                    Texture2D tex2d = new Texture2D(tex.width, tex.height, TextureFormat.RGBA32, false);
                    tex2d.filterMode = FilterMode.Bilinear;
                    tex2d.wrapMode = TextureWrapMode.Clamp;
                    ATrace.Log("--------------------------CaptureRaw:" + tex2d.width + ":" + tex2d.height);

                    byte[] data = null;
                    if(tex as Texture2D)
                    {
                        tex2d.SetPixels((tex as Texture2D).GetPixels());
                        tex2d.Apply();
                    }
                    if (tex as WebCamTexture)
                    {
                        tex2d.SetPixels((tex as WebCamTexture).GetPixels());
                        tex2d.Apply();
                    }
                    if(tex as RenderTexture)
                    {
                        // A RenderTexture is read through the active render target, and the target
                        // is reset to null afterwards.
                        RenderTexture.active = tex as RenderTexture;
                        tex2d.ReadPixels(new Rect(0.0f, 0.0f, tex.width, tex.height), 0, 0);
                        RenderTexture.active = null;
                        tex2d.Apply();
                    }
                    if (tex2d)
                    {
                        data = tex2d.EncodeToJPG(100);
                        string file = fileNameDate + "_" + i + ".jpg";
                        // WriteAllBytes does not create directories, so the main/media folder must
                        // already exist.
                        string path = Application.persistentDataPath + "/main/media/" + file;
                        ATrace.Log("USBWebCamera CaptureRaw:" + path);
                        System.IO.File.WriteAllBytes(path, data);
                        Destroy(tex2d);
                    }
                }
            }
        }
    }

}
