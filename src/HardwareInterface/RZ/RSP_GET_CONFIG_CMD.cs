/*
 * Applies a camera configuration reply to the connected device's stored settings. ProcessRsp
 * splits the reply text into lines and takes the text before the first ':' as the item name and
 * the rest, minus trailing ';', as its value. RefreshConfigItemValue then routes each known name
 * to a setter. Most setters map the camera's text to a zero-based index and write it with
 * SetValueByCmd, with unrecognised text becoming -1. Lines are applied in reply order, and the
 * capacity setter reads the photo quality, so an earlier photo.resolution line in the same reply
 * changes its result; the base handler runs last, with null.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using HardwareInterface;

namespace HardwareInterface.RZ
{
    public class RSP_GET_CONFIG_CMD : HardwareInterface.RSP_GET_CONFIG_CMD
    {
        static Dictionary<string, int> tn = null;
        static Dictionary<string, int> tp = null;

        public RSP_GET_CONFIG_CMD()
        {
        
        }

        public override void ProcessRsp(object rawiomsg)
        {
            string data = rawiomsg as string;
            object jsonData = MiniJSON.jsonDecode(data);
            Debug.Log("RSP_GET_CONFIG_CMD:" + data);

            // The reply is the camera's text, one "key:value" line per config item.
            IOMsg iomsg = rawiomsg as IOMsg;
            // Only an IOMsg argument is parsed; for any other object the config loop is skipped.
            if (iomsg != null)
            {
                // RemoveEmptyEntries drops the blank pieces between '\r' and '\n'. Header lines
                // such as cmdseq:10 also pass through but match no config name.
                foreach (string line in iomsg.StrData.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int colon = line.IndexOf(':');
                    // colon > 0 skips lines with no ':' or that start with one. Example:
                    // "video.resolution:1920x960;" gives the name video.resolution and the value
                    // 1920x960. Only the first ':' splits, so a value may itself contain colons,
                    // and TrimEnd removes every trailing ';'.
                    if (colon > 0)
                        RefreshConfigItemValue(line.Substring(0, colon), line.Substring(colon + 1).TrimEnd(';'));
                }
            }

            // All values have already been written above; the base handler receives null, not the
            // reply.
            base.ProcessRsp(null);
        }

        /* 新需求1121 */
        private void SetDeviceCurrentMode(string itemValue)
        {
            int itemValueInt = -1;
            switch (itemValue)
            {
                case "Photo":
                    itemValueInt = 0;
                    break;
                case "Video":
                    itemValueInt = 1;
                    break;
            }
            // Only "Photo" selects photo mode; "Video" and any unrecognised text (-1) fall through
            // to video mode. Both flags are written in either branch, so exactly one of them ends
            // up as 1.
            if (itemValueInt == 0)
            {
                HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, 1);
                HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, 0);
            }
            else
            {
                HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, 0);
                HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, 1);
            }
        }

        private void SetDeviceVideoResolution(string itemValue)
        {
            // Indices 0..3 are in the same order as the REQ_SET_RECORDER_QUALITY table in
            // SETPROPIOMsg, so a resolution read here and one sent when setting it use the same
            // index; unknown text sends -1.
            int itemValueInt = -1;
            switch (itemValue)
            {
                case "1920x960":
                    itemValueInt = 0;
                    break;
                case "1472x736@60":
                    itemValueInt = 1;
                    break;
                case "1472x736":
                    itemValueInt = 2;
                    break;
                case "960x480":
                    itemValueInt = 3;
                    break;
            }
            Debug.LogWarning("videoResolution: " + itemValueInt + itemValue);
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RECORDER_QUALITY, itemValueInt);
        }

        private void SetDeviceVideoRecordDuration(string itemValue)
        {
            // Off, 1 Minute, 3 Minutes and 5 Minutes become 0..3 and are stored as the recorder
            // duration; e.g. "3 Minutes" sends 2, and any other text sends -1.
            int itemValueInt = -1;
            switch (itemValue)
            {
                case "Off":
                    itemValueInt = 0;
                    break;
                case "1 Minute":
                    itemValueInt = 1;
                    break;
                case "3 Minutes":
                    itemValueInt = 2;
                    break;
                case "5 Minutes":
                    itemValueInt = 3;
                    break;
            }
            Debug.LogWarning("videoRecordDuration: " + itemValueInt + itemValue);
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DURATION, itemValueInt);
        }

        /// <summary>
        /// Off, 1s, 2s, 3s, 5s and 10s become 0..5; unknown values become -1.
        /// </summary>
        private void SetDeviceVideoTimeLapsed(string itemValue)
        {
            int itemValueInt = -1;
            switch (itemValue)
            {
                case "Off":
                    itemValueInt = 0;
                    break;
                case "1s":
                    itemValueInt = 1;
                    break;
                case "2s":
                    itemValueInt = 2;
                    break;
                case "3s":
                    itemValueInt = 3;
                    break;
                case "5s":
                    itemValueInt = 4;
                    break;
                case "10s":
                    itemValueInt = 5;
                    break;
            }
            Debug.LogWarning("videoTimeLapsed: " + itemValueInt + itemValue);
            // The index is stored under REQ_SET_SLOW_GRAPHY, including -1 for unknown text.
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_SLOW_GRAPHY, itemValueInt);
        }

        private void SetDeviceVideoRecordAudio(string itemValue)
        {
            int itemValueInt = -1;
            switch (itemValue)
            {
                case "Off":
                    itemValueInt = 0;
                    break;
                case "On":
                    itemValueInt = 1;
                    break;
            }
            Debug.LogWarning("recordAudio: " + itemValueInt + itemValue);
        }

        private void SetDevicePhotoResolution()
        {
            // The reported value is not read, and photo quality is set to index 1, which
            // SETPROPIOMsg maps to 1920x960. SetDeviceTFCapacity reads this index, so it sets the
            // capacity multiplier used by later lines.
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY, 1);
        }

        private void SetDeviceImageRotation(string itemValue)
        {
            // current.reverseimage Off and On become 0 and 1 under REQ_LIST_IMAGE_ROTATION; other
            // text sends -1.
            int itemValueInt = -1;
            switch (itemValue)
            {
                case "Off":
                    itemValueInt = 0;
                    break;
                case "On":
                    itemValueInt = 1;
                    break;
            }
            Debug.LogWarning("imageRotation: " + itemValueInt + itemValue);
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_LIST_IMAGE_ROTATION, itemValueInt);
        }

        private void SetDevicePhotoModeTimer(string itemValue)
        {
            // Off, 2s, 5s and 10s become 0..3; e.g. "5s" sends 2 under REQ_TIME_TAKE_PHOTO, and
            // unknown text sends -1.
            int itemValueInt = -1;
            switch (itemValue)
            {
                case "Off":
                    itemValueInt = 0;
                    break;
                case "2s":
                    itemValueInt = 1;
                    break;
                case "5s":
                    itemValueInt = 2;
                    break;
                case "10s":
                    itemValueInt = 3;
                    break;
            }
            Debug.LogWarning("photoModeTimer: " + itemValueInt + itemValue);
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, itemValueInt);
        }

        private void SetDevicePhotoModeAuto(string itemValue)
        {
            // Off, 3s, 10s, 15s, 20s and 30s become 0..5; e.g. "15s" sends 3 under
            // REQ_AUTO_TAKE_PHOTO.
            int itemValueInt = -1;
            switch (itemValue)
            {
                case "Off":
                    itemValueInt = 0;
                    break;
                case "3s":
                    itemValueInt = 1;
                    break;
                case "10s":
                    itemValueInt = 2;
                    break;
                case "15s":
                    itemValueInt = 3;
                    break;
                case "20s":
                    itemValueInt = 4;
                    break;
                case "30s":
                    itemValueInt = 5;
                    break;
            }
            Debug.LogWarning("photoModeAuto: " + itemValueInt + itemValue);
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_AUTO_TAKE_PHOTO, itemValueInt);
        }

        private void SetDevicePhotoModeNotion(string itemValue)
        {
            // photo.modesequence values Off, 3P/S, 5P/S, 7P/S and 10P/S become 0..4 under
            // REQ_NOTION_TAKE_PHOTO; e.g. "7P/S" sends 3.
            int itemValueInt = -1;
            switch (itemValue)
            {
                case "Off":
                    itemValueInt = 0;
                    break;
                case "3P/S":
                    itemValueInt = 1;
                    break;
                case "5P/S":
                    itemValueInt = 2;
                    break;
                case "7P/S":
                    itemValueInt = 3;
                    break;
                case "10P/S":
                    itemValueInt = 4;
                    break;
            }
            Debug.LogWarning("photoModeNotion: " + itemValueInt + itemValue);
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO, itemValueInt);
        }

        private void SetDeviceBatteryCharege(string itemValue)
        {
            int itemValueInt = -1;
            switch (itemValue)
            {
                case "0":
                    itemValueInt = 0;
                    break;
                case "1":
                    itemValueInt = 1;
                    break;
                case "2":
                    itemValueInt = 2;
                    break;
                case "3":
                    itemValueInt = 3;
                    break;
                case "4":
                    itemValueInt = 4;
                    break;
                case "5":
                    itemValueInt = 5;
                    break;
                case "6":
                    itemValueInt = 6;
                    break;
                case "7":
                    itemValueInt = 7;
                    break;
            }
            Debug.LogWarning("batteryCharge: " + itemValueInt + itemValue);
        }

        private void SetDeviceWhiteBalance(string itemValue)
        {
            // Auto, Daylight, Cloudy, Tungsten and Fluorescent become 0..4. The switch compares
            // exactly, so "auto" in lower case sends -1.
            int itemValueInt = -1;
            switch (itemValue)
            {
                case "Auto":
                    itemValueInt = 0;
                    break;
                case "Daylight":
                    itemValueInt = 1;
                    break;
                case "Cloudy":
                    itemValueInt = 2;
                    break;
                case "Tungsten":
                    itemValueInt = 3;
                    break;
                case "Fluorescent":
                    itemValueInt = 4;
                    break;
            }
            Debug.LogWarning("whiteBalance: " + itemValueInt + itemValue);
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE, itemValueInt);
        }

        private void SetDeviceLedFreq(string itemValue)
        {
            // Auto, 50HZ and 60HZ become 0..2; the same text in another letter case, such as
            // "50Hz", sends -1.
            int itemValueInt = -1;
            switch (itemValue)
            {
                case "Auto":
                    itemValueInt = 0;
                    break;
                case "50HZ":
                    itemValueInt = 1;
                    break;
                case "60HZ":
                    itemValueInt = 2;
                    break;
            }
            Debug.LogWarning("ledFreq: " + itemValueInt + itemValue);
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_LED_FREQ, itemValueInt);
        }

        private void SetDeviceLedSwitch(string itemValue)
        {
            // Off and On become 0 and 1 under REQ_LED_ON_OFF; other text sends -1.
            int itemValueInt = -1;
            switch (itemValue)
            {
                case "Off":
                    itemValueInt = 0;
                    break;
                case "On":
                    itemValueInt = 1;
                    break;
            }
            Debug.LogWarning("ledSwitch: " + itemValueInt + itemValue);
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_LED_ON_OFF, itemValueInt);
        }

        private void SetDeviceTFCapacity(string itemValue)
        {
            long totalM = -1;
            long remainM = -1;
            int curQualityIndex = -1;
            long remainPhotoNum = 0;

            // Expects at least five '/'-separated fields: field 0 becomes total and field 4 is the
            // base of remain. Fewer fields throw IndexOutOfRangeException.
            string[] capacity = itemValue.Split('/');

            curQualityIndex = HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY);
            // The multiplier comes from the current photo quality index: 4 for index 0, 1 for
            // index 1, and 0 for any other index, which makes remain 0.
            if (curQualityIndex == 0)
            {
                remainPhotoNum = 4;
            }
            else if (curQualityIndex == 1)
            {
                remainPhotoNum = 1;
            }

            totalM = capacity[0].ToInt();
            // Example: "3000/0/0/0/250" with quality index 0 gives total 3000 and remain 4 * 250 =
            // 1000.
            remainM = remainPhotoNum * capacity[4].ToInt();
            Debug.LogWarning("[total]: " + totalM + " [remain]: " + remainM);

            Hashtable itemValueDic = new Hashtable();
            itemValueDic["total"] = totalM;
            itemValueDic["remain"] = remainM;
            // Both values go as longs in one Hashtable keyed total and remain, stored under
            // REQ_CHECK_TF_CARD.
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD, itemValueDic);
        }

        private void RefreshConfigItemValue(string configItem, string itemValue)
        {
            // Names are matched exactly and case-sensitively; any other name, including reply
            // header keys such as pin, is ignored.
            switch (configItem)
            {
                case "current.mode":
                    SetDeviceCurrentMode(itemValue);
                    break;
                case "video.resolution":
                    SetDeviceVideoResolution(itemValue);
                    break;
                case "video.looprecording":
                    SetDeviceVideoRecordDuration(itemValue);
                    break;
                case "video.timelapsedimage":
                    SetDeviceVideoTimeLapsed(itemValue);
                    break;
                case "video.recordaudio":
                    SetDeviceVideoRecordAudio(itemValue);
                    break;
                case "photo.resolution":
                    SetDevicePhotoResolution();
                    break;
                case "current.reverseimage":
                    SetDeviceImageRotation(itemValue);
                    break;
                case "photo.modetimer":
                    SetDevicePhotoModeTimer(itemValue);
                    break;
                case "photo.modeauto":
                    SetDevicePhotoModeAuto(itemValue);
                    break;
                case "photo.modesequence":
                    SetDevicePhotoModeNotion(itemValue);
                    break;
                case "status.camera.battery":
                    SetDeviceBatteryCharege(itemValue);
                    break;
                case "photo.whitebalance":
                    SetDeviceWhiteBalance(itemValue);
                    break;
                case "setup.ledfreq":
                    SetDeviceLedFreq(itemValue);
                    break;
                case "setup.led":
                    SetDeviceLedSwitch(itemValue);
                    break;
                case "status.camera.capacity":
                    SetDeviceTFCapacity(itemValue);
                    break;
            }
        }
    }
}
