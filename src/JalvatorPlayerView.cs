/*
 * Player view for Jalvator files. It hides the gravity and full-screen toggles, keeps the delete
 * button locked while the file on screen is downloading, and shows a map-playback button when a
 * matching time-location text file exists. UpdateUI stores that text file's name in videoFileName,
 * and onMapPlayBack later pairs it with the current play time in seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CoreFramework;
using CustomExtension;
using DG.Tweening;
using HardwareInterface;
using HardwareInterface.Jalvator;
using RSP_REQUEST_FILE_CMD = HardwareInterface.RSP_REQUEST_FILE_CMD;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JalvatorPlayerView : PIPlayerView
{
    public Button mPlaybackMap;
    private static bool isPlaybackMap = false;

    string videoFilePath;
    string videoFileName;

    protected override void OnEnable()
    {
        base.OnEnable();
        // The gravity toggle is kept hidden here, in UpdateTopToggle and on VR mode changes.
        mGravityToggle.gameObject.SetActive(false);

        mPlaybackMap.onClick.AddListener(onMapPlayBack);
        Message.AddListener<RSP_REQUEST_FILE_CMD>(OnDownloadProgressCallback);
    }

    protected override void OnDisable()
    {
        Message.RemoveListener<RSP_REQUEST_FILE_CMD>(OnDownloadProgressCallback);
        mPlaybackMap.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Only hides the two toggles whenever the VR mode changes; the base handler is not called.
    /// </summary>
    protected override void OnChangeVRMode(C2C_Change_VRMode msg)
    {
        if (mGravityToggle)
        {
            mGravityToggle.gameObject.SetActive(false);
        }

        if (mFullScreenToggle)
        {
            mFullScreenToggle.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the upside-down toggle from the cached camera-direction state.
    /// </summary>
    protected override void UpdateTopToggle()
    {
        mUpsideToggle.ChangeValuewithoutNotify(
            HardwareInterfaceManager.Instance.GetUIStateCacheService().GetCamDirDown(),
            OnToggleUpside);

        if (mGravityToggle)
        {
            mGravityToggle.gameObject.SetActive(false);
        }

        if (mFullScreenToggle)
        {
            mFullScreenToggle.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reacts only to download events for the active player's current file. Inside that match,
    /// isCurFileChange is true, so start and progress events set interactable to false and lock
    /// delete. Success, cancel or failure unlock it.
    /// </summary>
    private void OnDownloadProgressCallback(RSP_REQUEST_FILE_CMD cmd)
    {
        var curFile = this.ControllerInstance<PIPlayerController>()._ActivePlayerController._CurFile;
        var isCurFileChange = cmd._File == curFile;
        if (isCurFileChange)
        {
            switch (cmd._State)
            {
                case RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_SUCCESS:
                case RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_CANCEL:
                case RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_FAIL:
                    {
                        mDeleteBtn.interactable = true;
                        break;
                    }
                case RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_START:
                    {
                        mDeleteBtn.interactable = !isCurFileChange;
                        break;
                    }
                case RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_PROGRESS:
                    {
                        mDeleteBtn.interactable = !isCurFileChange;
                        break;
                    }
            }
        }
    }

    public override void UpdateUI(List<RawFile> listFile, RawFile file, RawFile.LocationFlags location)
    {
        base.UpdateUI(listFile, file, location);

        // Delete starts out enabled for each shown file; a later start or progress event for that
        // file locks it again.
        mDeleteBtn.interactable = true;

        isShowHideMapbt(file);

    }

    /// <summary>
    /// Polls the end time up to five times at 0.1 s intervals (0.5 s in all) while it reads
    /// "00:00". It then removes the first colon and compares the resulting number to 20: "00:15"
    /// gives 15 and shows share, while "01:05" gives 105 and hides it. A null end time shows share,
    /// and a failed parse leaves 0, which also shows it.
    /// </summary>
    IEnumerator VideoTimeCheckup()
    {
        string EndTime = this.ControllerInstance<JalvatorVideoPlayerController>().getEndTime();
        if (EndTime == null)
        {
            mShareBtn.gameObject.SetActive(true);
            yield break;
        }
        int i = 0;
        while (EndTime == "00:00" && i < 5)
        {
            yield return new WaitForSeconds(.1f);
            EndTime = this.ControllerInstance<JalvatorVideoPlayerController>().getEndTime();
            Debug.LogFormat("JalvatorVideo ---> 视频结束时间:{0}", EndTime);
            i++;
        }
        EndTime = EndTime.Remove(EndTime.IndexOf(":"), 1);
        int endTime = -1;
        Int32.TryParse(EndTime, out endTime);
        if (endTime <= 20)
        {
            mShareBtn.gameObject.SetActive(true);
        }
        else
        {
            mShareBtn.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Builds the text file name from the part of the name before its first dot, so "ABC.MP4" gives
    /// "ABC.txt", and keeps it for onMapPlayBack. The map button is shown only if that file exists
    /// at the service's time-location path.
    /// </summary>
    void isShowHideMapbt(RawFile file)
    {
        string fileName = file.getName();
        fileName = fileName.Remove(fileName.IndexOf("."));
        videoFileName = fileName + ".txt";

        videoFilePath = HardwareInterfaceManager.Instance.GetLocalDeviceService().GetTimeLocationPath(videoFileName);
        Debug.LogFormat("读取路径:{0}", videoFilePath);

        if (File.Exists(videoFilePath))
        {

            mPlaybackMap.gameObject.SetActive(true);
        }
        else
        {
            mPlaybackMap.gameObject.SetActive(false);
        }
    }

    public void onMapPlayBack()
    {
        string curTime = this.ControllerInstance<JalvatorVideoPlayerController>().getCurTime();
        if (curTime == null)
        {
            return;
        }
        // Converts the colon-separated time to seconds, e.g. "01:23" gives 83.
        int intTime = 0;
        // Each part multiplies the running total by 60 before adding itself, so "01:02:03" gives
        // 3723; a part that fails to parse counts as 0.
        foreach (string part in curTime.Split(':'))
        {
            int value = 0;
            Int32.TryParse(part, out value);
            intTime = intTime * 60 + value;
        }

        // The result looks like "ABC.txt 83": the file name and the whole seconds, separated by a
        // space.
        string TimeData = videoFileName + " " + intTime.ToString();
        Debug.LogFormat("当前视频名字:{0}", TimeData);
        onMapPress(TimeData);

    }

    public void onMapPress(string TimeData)
    {
        this.ControllerInstance<JalvatorVideoPlayerController>().VideoPlayer();
        
        Debug.LogFormat("ShowPlaybackMapView: Unity ---> Android");
    }
}
