using UnityEngine;
using UnityEngine.UI;
using CoreFramework;

///录像界面
public class PIRecordView : UIView
{
}
