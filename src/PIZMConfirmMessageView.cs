/*
 * One popup with a title, several text fields, a progress slider and OK, Cancel and escape
 * buttons. The public Show picks a layout from which callbacks are given: a progress view when
 * there are none, an OK-only view, a timed view that closes itself and then runs the OK callback,
 * or an OK-and-Cancel view. Each button handler goes through Close, which destroys the object. It
 * then tells PIZMConfirmMessageViewManager to close, so the next queued popup can appear.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PIZMConfirmMessageView : MonoBehaviour
{
    public Text mTitle;
    public Text mSliderTitle;
    public Text mZMWord;
    public Text mZMTex;
    public Slider mSlider;
    public Button mEacBtn;
    public Button mButton;
    public Button mButtonCancel;


    public GameObject mAniImage;

    protected OK mOK;
    protected OK mCancel;
    public delegate void OK();

    CrudeElapsedTimer timer = new CrudeElapsedTimer(1);

    void Awake() {

        // Optional controls start hidden, and each Show variant turns on only the ones it uses.
        mEacBtn.gameObject.SetActive(false);
        mButton.gameObject.SetActive(false);
        mButtonCancel.gameObject.SetActive(false);
        mSlider.gameObject.SetActive(false);
    }
    void OnEnable()
    {
        //给按钮添加响应事件
        mButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickOK));
        mButtonCancel.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCancel));
        mEacBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickEsc));
    }
    void OnDisable() 
    {
        // RemoveAllListeners pairs with OnEnable, so enabling again does not stack duplicate
        // handlers.
        mButton.onClick.RemoveAllListeners();
        mButtonCancel.onClick.RemoveAllListeners();
        mEacBtn.onClick.RemoveAllListeners();
    }
    void Update() 
    {
        if (timer != null)
        {
            timer.Advance(Time.deltaTime);
            if (timer.TimeOutCount > 0)
            {
                if (Input.GetKey(KeyCode.Escape))
                {
                    OnClickCancel();
                }
            }
        }
    }
    protected void HideAll()
    {
        mButton.gameObject.SetActive(false);
        mButtonCancel.gameObject.SetActive(false);
    }
    
    

    public void Show(string title, string zmword,string zmstr, string des,bool sliBool,int sliderValue,OK ok = null, OK cancel = null,float timeout = -1)
    {
        // With no callbacks, the progress layout is used. With only ok and timeout -1, an OK
        // button shows zmstr. With only ok and any other timeout, the timed layout is used, which
        // schedules a close only when the timeout is positive. Any cancel callback, with or
        // without ok, gives the OK-and-Cancel layout.
        if (ok == null && cancel == null)
        {
            Show(title, zmword ,zmstr, des, sliBool, sliderValue, timeout);
        }
        else if (cancel == null)  // show OK
        {
            if (timeout == -1)
            {
                Show(zmstr, ok);
            }
            else
            {
                Show(zmstr, timeout,ok);
            }
        }
        else  //show OK and Cancel
        {
            Show(title, zmstr, des, ok, cancel);
        }
    }
    // 倒计时显示
    void Show(string tilte,string zmword ,string zmstr, string des, bool sliBool, float sliderValue, float timeout)
    {
        // In the progress layout, the slider shows only when sliBool is set and the escape button
        // always shows. A positive timeout closes the popup later with no callback.
        HideAll();
       
        gameObject.SetActive(true);

        if (sliBool == true)
        {
            mSlider.gameObject.SetActive(true);
        }
        else
        {
            mSlider.gameObject.SetActive(false);
        }
        mTitle.text = tilte;
        mZMWord.text = zmword;
        mZMTex.text = zmstr;
        mSliderTitle.text = des;
        mSlider.value = sliderValue;

        mEacBtn.gameObject.SetActive(true);

        if (timeout > 0)
        {
            StartCoroutine(WaitToClose(timeout, null));
        }
    }

    // 等待
    void Show(string zmstr, float timeout, OK ok)
    {
        HideAll();
        gameObject.SetActive(true);
        mSliderTitle.text = zmstr;
        if (timeout > 0)
        {
            StartCoroutine(WaitToClose(timeout, ok));
        }
    }
    /// <summary>
    /// After sec seconds the popup closes, the callback runs if there is one, and the manager is
    /// told to move on.
    /// </summary>
    IEnumerator WaitToClose(float sec, OK action)
    {
        yield return new WaitForSeconds(sec);
        Close();
        if (action != null)
        {
            action();
        }
        MonoSingleton<PIZMConfirmMessageViewManager>.Instance.Close();
    }
    void Show(string zmstr, OK ok)
    {
        HideAll();
        gameObject.SetActive(true);
       
        mButton.gameObject.SetActive(true);
        mSliderTitle.text = zmstr;
        // Stored for OnClickOK; mCancel keeps whatever it held before.
        mOK = ok; 
    }
    // 确认删除
    void Show(string title, string zmstr, string des, OK ok, OK cancel)
    {
        HideAll();
        gameObject.SetActive(true);
      
        if (ok != null)
        {
            mButton.gameObject.SetActive(true);
        }
        else
        {
            mButton.gameObject.SetActive(false);
        }
        if (cancel != null)
        {
            mButtonCancel.gameObject.SetActive(true);
        }
        else
        {
            mButtonCancel.gameObject.SetActive(false);
        }
        mTitle.text = title;
        mZMTex.text = zmstr;
    
        mSliderTitle.text = des;
        // A null ok leaves any earlier mOK in place, while mCancel is always overwritten, even
        // with null.
        if (ok != null)
        {
            mOK = ok;
        }
        mCancel = cancel;
    }
    // 确认文件上传
    void ShowBool(string title, string zmstr, string des, bool sliBool, int sliderValue, OK ok, OK cancel)
    {
        HideAll();
        mSlider.gameObject.SetActive(false);           //确认文件上传不要进度条
        mEacBtn.gameObject.SetActive(true);             //取消按键显示

        gameObject.SetActive(true);
        if (ok != null)
        {
            mButton.gameObject.SetActive(true);
        }
        else
        {
            mButton.gameObject.SetActive(false);
        }
        if (cancel != null)
        {
            mButtonCancel.gameObject.SetActive(true);
        }
        else
        {
            mButtonCancel.gameObject.SetActive(false);
        }
        mTitle.text = title;
        mZMTex.text = zmstr;
        mSliderTitle.text = des;
        mSlider.value = sliderValue;
        if (ok != null)
        {
            mOK = ok;
        }
        mCancel = cancel;
    }
    /// <summary>
    /// Pending WaitToClose coroutines are stopped, so a timed close cannot also fire after the
    /// button.
    /// </summary>
    void OnClickOK()
    {
        Close();
        if (mOK != null)
        {
            mOK();
        }
        StopAllCoroutines();
        MonoSingleton<PIZMConfirmMessageViewManager>.Instance.Close();
    }
    void OnClickCancel()
    {
        Close();
        if (mCancel != null)
        {
            mCancel();
        }
        StopAllCoroutines();
        MonoSingleton<PIZMConfirmMessageViewManager>.Instance.Close();
        MonoSingleton<PIShareManager>.Instance.LockScreen = false;       //关闭进度条取消上传后锁屏解锁
    }
    /// <summary>
    /// The escape button runs the OK callback, not the cancel one, and leaves the share screen lock
    /// unchanged.
    /// </summary>
    void OnClickEsc()
    {
        Close();
        if (mOK != null)
        {
            mOK();
        }
        StopAllCoroutines();
        MonoSingleton<PIZMConfirmMessageViewManager>.Instance.Close();
    }
    /// <summary>
    /// Updates a popup that is already shown, for progress refreshes; it always makes the slider
    /// visible.
    /// </summary>
    public void ZMSetTitle(string zmword, string zmstr, string des, float sliderValue)
    {
        mZMWord.text = zmword;
        mSlider.gameObject.SetActive(true);
        mZMTex.text = zmstr;
        mSliderTitle.text = des;
        mSlider.value = sliderValue;
    }
    /// <summary>
    /// Each popup is used once: closing destroys the object, and the manager creates a new one for
    /// the next Show.
    /// </summary>
    public void Close()
    {
        CancelInvoke();
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
