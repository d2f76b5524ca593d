/*
 * Shows video playback state and forwards user input to PIVideoPlayerController: the seek slider
 * seeks, and both the small and the big play buttons toggle playback. The controller's Update
 * calls the setters every frame, so they must not feed back into seeking. UpdateUI resets the view
 * for each new file.
 */
using HardwareInterface;
using UnityEngine;
using UnityEngine.UI;


public class PIVideoPlayerView : MediaPlayerViewBase
{
    public GameObject mWaitingObj; // 正在加载图片
    public Text mWaitingText; // 正在加载百分比
    public Slider mProgress;
    public Slider mBufferProgress;
    public Text mEndTime;
    public Text mCurrentTime;
    public Button mPlayPauseButton;
    public MultiStateButton _PlayPauseButton;

    public Button mBigPlayButton;
    public Button mVideoHardwareInfoBuffon;

    public PIVideoPlayerController _VideoPlayerController
    {
        get { return ControllerInstance<PIVideoPlayerController>(); }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        mProgress.onValueChanged.AddListener(OnProgressChanged);
        mPlayPauseButton.onClick.AddListener(OnPause);
        mBigPlayButton.onClick.AddListener(OnPlay);
    }

    protected override void OnDisable()
    {
        // This removes every listener on these controls, not only the ones added in OnEnable.
        mProgress.onValueChanged.RemoveAllListeners();
        mPlayPauseButton.onClick.RemoveAllListeners();
        mBigPlayButton.onClick.RemoveAllListeners();

        base.OnDisable();
        ShowBigPlayBtn(false);
    }

    public override void UpdateUI(RawFile file)
    {
        gameObject.SetActive(true);
        SetWaiting(true);
        ShowBigPlayBtn(false);

        mBufferProgress.value = 0;
        SetProgressValue (0);
    }

    private string mPlayDescription;
    private string mPauseDescription;

    protected void OnPlay()
    {
        _VideoPlayerController.TogglePlay();
    }

    private void OnPause()
    {
        _VideoPlayerController.TogglePlay();
    }

    private void OnProgressChanged(float progress)
    {
        _VideoPlayerController._PlayerDecoder.SetSeekBarValue(progress);
    }

    // 设置视频起始时间
	public void SetTime(int curTime, int endTime)
    {
        mCurrentTime.text = stringForTime(curTime);
        mEndTime.text = stringForTime(endTime);
    }

    public void SetPlayPauseButtonState(bool isPlaying)
    {
        // State 1 means playing and 0 means paused.
        _PlayPauseButton.SetState(isPlaying?1:0, false);
    }

    public void SetProgressValue(float v)
    {
        // Setting Slider.value fires onValueChanged when the value changes, so the listener is
        // detached around the assignment; otherwise each per-frame update would seek the decoder.
        mProgress.onValueChanged.RemoveAllListeners();
        mProgress.value = v;
        mProgress.onValueChanged.AddListener(OnProgressChanged);
    }

    public void UpdateBufferProgressValue()
    {
		mBufferProgress.value = _VideoPlayerController._PlayerDecoder.GetBufferingProgress();
    }

    /// <summary>
    /// 是否显示正在加载进度条
    /// </summary>
    /// <param name="isShow"></param>
    public void SetWaiting(bool isShow, float progress = 0)
    {
        mWaitingObj.SetActive(isShow);

        if (isShow)
        {
            // Truncates toward zero, so a progress of 0.456 shows 45.
            mWaitingText.text = (int) (progress*100) + "";
        }
    }
    /// <summary>
    /// 是否显视频中最大的开始播放按钮
    /// </summary>
    /// <param name="isShow"></param>
    public virtual void ShowBigPlayBtn(bool isShow)
    {
        mBigPlayButton.gameObject.SetActive(isShow);
    }

    public bool IsEndOfRecord(){
		// True once the seek slider passes 0.99, for example at 0.995 but not at 0.99.
		return mProgress.value > 0.99f;
    }

	// 将播放时间转换格式
    private string stringForTime(int timeMs)
    {
        // For example, 3725000 ms gives 1:02:05 and 65000 ms gives 01:05; integer division drops
        // the leftover milliseconds.
        int totalSeconds = timeMs / 1000;

        int seconds = totalSeconds % 60;
        int minutes = (totalSeconds / 60) % 60;
        int hours = totalSeconds / 3600;

        // Hours appear only once at least one full hour has passed.
        if (hours > 0)
            return string.Format("{0}:{1:D2}:{2:D2}", hours, minutes, seconds);

        return string.Format("{0:D2}:{1:D2}", minutes, seconds);
    }
}
