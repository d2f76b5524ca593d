/*
 * Base view for MediaPlayerControllerBase; UpdateUI and DeInit do nothing until a subclass
 * overrides them.
 */
using UnityEngine;

public class MediaPlayerViewBase : CoreFramework.UIView
{
    public MediaPlayerControllerBase _ThisController
    {
        get
        {
            return ControllerInstance<MediaPlayerControllerBase>();
        }
    }

    public virtual void UpdateUI(HardwareInterface.RawFile file = null)
    {

    }

    public virtual void DeInit()
    {

    }
}
