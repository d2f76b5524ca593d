/*
 * A popup that lists the options of one setting as toggle rows and lets the user pick one. A
 * single instance is kept in a static field, and the popup hides itself in Awake. Show reads the
 * setting's current value, becomes visible, removes the previous rows and builds one row per
 * option. The prefab used for the rows depends on the setting's control type, and the row whose
 * index equals the current value starts selected. Closing hides the popup and pops the back
 * handler that OnEnable pushed.
 */
using CoreFramework;
using HardwareInterface;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WTPIItemOptionView : UIView
{
    #region Public Variables
    static WTPIItemOptionView inst;

    public static WTPIItemOptionView Instance
    {
        get
        {
            // Set in Awake; if it is still null, the first WTPIItemOptionView found in the scene
            // is cached.
            if (inst == null)
            {
                inst = FindObjectOfType<WTPIItemOptionView>();
                return inst;
            }
            return inst;
        }
        
    }

    public Text mTitle;

    public Transform mItemRoot;

    public GameObject WTQualityItemPrefab;

    public GameObject WTEVItemPrefab;

    public GameObject WTAudioItemPrefab;

    public GameObject WTInputItemPrefab;

    public ToggleGroup mToggleGroup;

    public Button mCloseBtn;

    /// <summary>
    /// Show appends each created row to the list for its control type.
    /// </summary>
    public List<WTQualityItem> QualityPrefabeArr;


    public List<WTEVItem> EVPrefabArr;

    public List<WTAudioItem> AudioPrefabArr;
    public List<WTInputItem> InputPrefabArr;

    ENUM_COMMAND_DEF EnumType;

    #endregion





    #region Override Methods

    protected override void Awake()
    {
        inst = this;
        // The popup starts hidden, and Show activates it.
        this.gameObject.SetActive(false);
        base.Awake();
    }
    protected override void OnEnable()
    {
        base.OnEnable();

        mCloseBtn.onClick.AddListener(OnClose);

        // OnBack is pushed to the app's back handling each time the popup becomes active.
        MonoSingleton<AppMain>.Instance.PushOnBack(OnBack);
    } 

    protected override void OnDisable()
    {
        base.OnDisable();

        // Only click listeners are removed here; the back handler is popped in OnClose.
        mCloseBtn.onClick.RemoveAllListeners();
    }

    #endregion

    #region Public Methods

    public void Show(SettingPageConfig.SettingItem item,PIDeviceInfoItemBaseView parentbaseview = null)
    {
        ENUM_COMMAND_DEF cmd = item._EnumCmdReq;
        int itemIntValueFromCmd = PISettingDeviceParser.GetIntValueByCmd(cmd);
        // -1 means no value is stored for this command, so the selected index comes from the
        // app-side value instead: from the setting itself when no parent view is given, otherwise
        // from the parent view.
        if (itemIntValueFromCmd == -1)
        {
            if (parentbaseview == null)
            {
                // show by resolutionex and fovex value from json.
                itemIntValueFromCmd = PISettingDeviceParser.GetAppCmdValue(item);
            }
            else
            {
                // show just by resolution ex parse list..
                itemIntValueFromCmd = PISettingDeviceParser.GetAppCmdValue(parentbaseview);
            }
        }
        this.gameObject.SetActive(true);

        // clear items..
        foreach (Transform item2 in mItemRoot)
        {
            //xxxxxxxxxxxxxx[刷新节点移除]xxxxxxxxxxxxxx

            if (item2.name != "Top")
            {
                // Unity destroys objects at the end of the frame, so the old rows still exist
                // while the new ones are added below.
                Destroy(item2.gameObject);
            }





        }

        // fill table
        mTitle.text = Singleton<LocalizationConfig>.Instance.GetStringByName(item._Title);
        // One row per option, and the loop index becomes the row's value. With a current value of
        // 1, the second row starts selected, and choosing the fourth row applies 3.
        for (int i = 0; i < item._OptionTable._Items.Count; i++)
        {

            //如果是HorizontalText生成相应的Item
            if (item._ControlType == "HorizontalText")
            {
                GameObject itemPrefab = Instantiate(WTQualityItemPrefab);
                itemPrefab.transform.SetParent(mItemRoot,false);
                WTQualityItem qualityItem = itemPrefab.GetComponent<WTQualityItem>();
                qualityItem.mParentDeviceInfoItemBaseView = parentbaseview;
                qualityItem.mValue = i;
                qualityItem.mCmd = item._EnumCmdReq;
                SettingPageConfig.OpionTable.OptionItem op = item._OptionTable._Items[i];
                // All rows share one ToggleGroup, so turning one on turns the others off.
                qualityItem.mToggle.group = mToggleGroup;
                qualityItem.mOptionItem = op;
                qualityItem.mItem = item;
                if (i == itemIntValueFromCmd)
                {
                    // Quality rows get their initial state through _InitIsOn rather than isOn, and
                    // each one gets an explicit true or false.
                    qualityItem.mToggle._InitIsOn = true;
                }
                else
                {
                    qualityItem.mToggle._InitIsOn = false;
                }

                QualityPrefabeArr.Add(qualityItem);
               

            }
            //如果是TextImage生成相应的Item
            else if (item._ControlType == "TextImage")
            {
                GameObject itemPrefab = Instantiate(WTEVItemPrefab);
                itemPrefab.transform.SetParent(mItemRoot, false);
                WTEVItem evItem = itemPrefab.GetComponent<WTEVItem>();

                evItem.mParentDeviceInfoItemBaseView = parentbaseview;
                evItem.mValue = i;
                evItem.mCmd = item._EnumCmdReq;
                SettingPageConfig.OpionTable.OptionItem op = item._OptionTable._Items[i];
                evItem.mToggle.group = mToggleGroup;
                evItem.mOptionItem = op;
                evItem.mItem = item;
                if (i == itemIntValueFromCmd)
                {
                    // Other row types set isOn only for the matching index, after mItem and mValue
                    // are already assigned.
                    evItem.mToggle.isOn = true;
                }

                EVPrefabArr.Add(evItem);
            }
            //如果是OnlyImage生成相应的Item
            else if (item._ControlType == "OnlyImage")
            {
                GameObject itemPrefab = Instantiate(WTAudioItemPrefab);
                itemPrefab.transform.SetParent(mItemRoot, false);
                WTAudioItem audioitem = itemPrefab.GetComponent<WTAudioItem>();

                audioitem.mParentDeviceInfoItemBaseView = parentbaseview;
                audioitem.mValue = i;
                audioitem.mCmd = item._EnumCmdReq;
                SettingPageConfig.OpionTable.OptionItem op = item._OptionTable._Items[i];
                audioitem.mToggle.group = mToggleGroup;
                audioitem.mOptionItem = op;
                audioitem.mItem = item;
                if (i == itemIntValueFromCmd)
                {
                    audioitem.mToggle.isOn = true;
                }

                AudioPrefabArr.Add(audioitem);
            }

            //如果是InputTable生成相应的Item
            else if (item._ControlType == "InputTable")
            {
                GameObject itemPrefab = Instantiate(WTInputItemPrefab);
                itemPrefab.transform.SetParent(mItemRoot, false);
                WTInputItem inputitem = itemPrefab.GetComponent<WTInputItem>();

                inputitem.mParentDeviceInfoItemBaseView = parentbaseview;
                inputitem.mValue = i;
                inputitem.mCmd = item._EnumCmdReq;
                SettingPageConfig.OpionTable.OptionItem op = item._OptionTable._Items[i];
                inputitem.mToggle.group = mToggleGroup;
                inputitem.mOptionItem = op;
                inputitem.mItem = item;
                if (i == itemIntValueFromCmd)
                {
                    inputitem.mToggle.isOn = true;
                }

                InputPrefabArr.Add(inputitem);
            }

        }
    }

    #endregion


    #region Private Methods

    //! On click close btn..
    void OnClose()
    {
        Hide();
        // Pops the back handler pushed in OnEnable; OnBack only hides.
        MonoSingleton<AppMain>.Instance.PopOnBack();
    }

    // on back to hide itself..
    void OnBack()
    {
        Hide();
    }

    #endregion
}
