using UnityEngine;

/// <summary>
/// Base of every decoder that DecoderManager holds: the manager calls Init when the decoder
/// becomes current, Process once a frame while it is, and Deinit when it stops.
/// </summary>
public abstract class DecoderBase : MonoBehaviour
{
    public abstract DecoderManager.ENUMDECODERSTATE _DecoderState { get; }

    public virtual void Init()
    {
    }

    public virtual void Deinit()
    {
    }

    public virtual void Process()
    {
    }

    public virtual void Load(string url, bool autoPlay = true)
    {
    }

    public virtual void Load(Texture2D tex)
    {
    }

    /// <summary>
    /// Hands the decoded textures to the panorama material and sizes the pre-render target to the
    /// frame.
    /// </summary>
    protected void SetMaterial(int width, int height, PanoBoardRenderMaterialManager.EPANOTEXTUREMODE mode, params Texture[] textures)
    {
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetTextureMode(mode, textures);
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetPreRenderTextureSize(width, height);
    }
}
