/*
 * Toast singleton that writes one string into every mTitle text and plays a slide animation chosen
 * by screen shape; Awake sets the instance directly.
 */
using UnityEngine;
using CoreFramework;
using UnityEngine.UI;

public class PIToastView : UIViewSingleton<PIToastView>
{
    public Text[] mTitle;

    protected override void Awake()
    {
        _instance = this;
    }

    public void Show(string str)
    {
        foreach (Text t in mTitle)
        {
            t.text = str;
        }

        // Taller than wide plays the top clip; square or landscape plays the bottom one.
        if (Screen.height > Screen.width)
        {
            GetComponent<Animation>().Play("TosatTop");
        }
        else
        {
            GetComponent<Animation>().Play("TosatButtom");
        }
    }

    public void ShowLocalizedText(string localizedKey) {
        string value = Singleton<LocalizationConfig>.Instance.GetStringByName(localizedKey);
        Show(value);
    }

    public void OnWindowsSizeChanged()
    {
        // Hides every direct child while the view itself stays active.
        foreach (Transform t in transform) {
            t.gameObject.SetActive(false);
        }
    }
}
