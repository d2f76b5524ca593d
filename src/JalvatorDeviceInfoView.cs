/*
 * Switches the device info screen between its setting containers and an embedded map download
 * view, and registers a back handler while the map view is shown.
 */
using HardwareInterface;
using HardwareInterface.Jalvator;
using UnityEngine;

public class JalvatorDeviceInfoView : PIDeviceInfoView
{
    
    public MapDownloadView _mapDownloadView;

    protected override void OnEnable()
    {
        base.OnEnable();
        _mapDownloadView.gameObject.SetActive(false);
    }
    public void ShowMapDownloadView()
    {
        Debug.LogFormat("showMapdownloadview");
        _MainSettingContainer.gameObject.SetActive(false);
        _SubSettingContainer.gameObject.SetActive(false);
        _mapDownloadView.gameObject.SetActive(true);
        // Each push must be matched by the PopOnBack in MapDownloadBack, which is what lets the
        // back action leave the map view.
        AppMain.Instance.PushOnBack(this.MapDownloadBack);

    }
    public void MapDownloadBack()
    {
        Debug.LogFormat("OnMapDownloadBack()");
        AppMain.Instance.PopOnBack();
        _MainSettingContainer.gameObject.SetActive(true);
        // Only the main container comes back; the sub container stays hidden after going back.
        _SubSettingContainer.gameObject.SetActive(false);
        _mapDownloadView.gameObject.SetActive(false);

    }
}
