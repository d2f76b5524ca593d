using UnityEngine;

/// <summary>
/// Singleton with mostly empty hooks: StartCamera only sets a 30 fps target, and GetTexture returns
/// the mTexture field as it is.
/// </summary>
public class USBOneDeviceCamera : MonoSingleton<USBOneDeviceCamera>
{
  
    void Awake()
    {
    }

    public void UpdateFrame()
    {
    }


    Texture2D mTexture;
    public Texture2D GetTexture()
    {
        return mTexture;
    }
    AndroidJavaObject mCameraPanoObject;
    bool isPlaying = false;
    public void StartCamera()
    {
      
        Application.targetFrameRate = 30;

    }

    public void StopCamera()
    {
    }


    void OnApplicationPause(bool pause)
    {
     
    }
}
