/*
 * Represents one row in the offline map list. Show binds a MapDataItem and sets button visibility
 * from its state, and the buttons either start a download or remove the map through
 * JalvatorService. Progress arrives on a static UnityAndroidProxy event that is subscribed in
 * Awake, so every row receives every event and filters by map name before changing its own
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using HardwareInterface.Jalvator;
using UnityEngine.Events;

public class JalvatorOfflineMapItem : MonoBehaviour
{
    public Text mTitle;
    public Text mSize;
    public Button mDownloadButton;
    public Button mDeletedButton;
    public Slider mProgress;
    MapDataItem data;
    /// <summary>
    /// Holds the last status received for this row's map.
    /// </summary>
    public int i;
    /// <summary>
    /// Set once a completed download (status 4) has been shown, so the success toast appears only
    /// once; status 2 clears it again.
    /// </summary>
    public bool isDownload = false;

    void Awake()
    {
        // This handler is never unsubscribed here, so it stays on the static event after the row is
        // destroyed.
        UnityAndroidProxy.OnOfflineMapDownloadProgress += OnOfflineMapDownloadProgress;
    }
    public void Show(MapDataItem item)
    {
        data = item;
        mTitle.text = data.getName();
        mSize.text = data.getSize();

        mDownloadButton.onClick.AddListener(OnDownloadClick);
        mDeletedButton.onClick.AddListener(OnDeletedClick);



        // None shows the download button, Downloaded shows the delete button, and Downloading
        // hides both; TobeUpdated leaves the buttons as they were.
        switch (data.getMapItemState())
        {
            case MapDataItem.MapItemStatus.None:
                mDownloadButton.gameObject.SetActive(true);
                mDeletedButton.gameObject.SetActive(false);
                break;
            case MapDataItem.MapItemStatus.Downloading:
                mDownloadButton.gameObject.SetActive(false);
                mDeletedButton.gameObject.SetActive(false);
                break;
            case MapDataItem.MapItemStatus.Downloaded:
                mDownloadButton.gameObject.SetActive(false);
                mDeletedButton.gameObject.SetActive(true);
                break;
            case MapDataItem.MapItemStatus.TobeUpdated:
                break;
        }
    }

    void OnOfflineMapDownloadProgress(int status, int progress, string name)
    {
        Debug.LogFormat("当前{0}item的状态是:{1},progress:{2}",name,status,progress);
        // Only this row's map: status 2 hides both buttons; status 4 shows the delete button.
        if (data == null || name != data.getName())
        {
            return;
        }
        // Statuses other than 2 and 4 are only logged and stored.
        i=status;
        if (i == 2)
        {
            Debug.LogFormat("当前{0}item的状态是:{1}",name,status);
            mDownloadButton.gameObject.SetActive(false);
            mDeletedButton.gameObject.SetActive(false);
            isDownload = false;
        }
        else if (i == 4 && isDownload == false)
        {
            Debug.LogFormat("当前{0}item的状态是:{1}",name,status);
            UIViewSingleton<PIToastView>.Instance.Show("[" + name + "]下载成功");
            mDownloadButton.gameObject.SetActive(false);
            mDeletedButton.gameObject.SetActive(true);
            isDownload = true;
        }
    }

    /// <summary>
    /// Hides both buttons until progress events restore one, shows a start toast and asks the
    /// service to download this map, passing the item's province flag.
    /// </summary>
    void OnDownloadClick()
    {

        mDownloadButton.gameObject.SetActive(false);
        mDeletedButton.gameObject.SetActive(false);
        UIViewSingleton<PIToastView>.Instance.Show("[" + data.getName() + "]开始下载...");


        JalvatorService.instance.StartDownloadMap(data.getName(), data.getIsProvince());
        Debug.LogFormat("{0}item开始进行下载...", data.getName());
    }

    /// <summary>
    /// Requests removal of the map and hides the whole row immediately after the request.
    /// </summary>
    void OnDeletedClick()
    {
        UIViewSingleton<PIToastView>.Instance.Show("[" + data.getName() + "] 删除中...");
        JalvatorService.instance.RemoveDownloadedMap(data.getName());

        Debug.LogFormat("{0}item删除中", data.getName());
        this.transform.gameObject.SetActive(false);
    }
}
