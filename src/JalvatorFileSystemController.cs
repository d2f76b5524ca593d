/*
 * While enabled, listens for a request to show remote events and answers by switching the file
 * list to the device and to dynamic files.
 */
using CoreFramework;
using HardwareInterface.Jalvator;

public class JalvatorFileSystemController : PIFileSystemController
{
    protected override void OnEnable()
    {
        base.OnEnable();
        Message.AddListener<N2C_ShowRemoteEventView>(OnShowRemoteEventView);

    }
    protected override void OnDisable()
    {
        base.OnDisable();
        Message.RemoveListener<N2C_ShowRemoteEventView>(OnShowRemoteEventView);
    }

    void OnShowRemoteEventView(N2C_ShowRemoteEventView msg)
    {
        // The location is switched to the device first, and only then is the view told to filter
        // to dynamic files.
        ChangeFileLocation(EFileOperationLocation.FOL_DEVICE);
        this.ViewInstance<JalvatorFileSystemView>().ChangeToRemoteEventView();
    }

}
