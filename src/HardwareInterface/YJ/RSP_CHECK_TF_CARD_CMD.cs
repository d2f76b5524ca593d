/*
 * Parses the device's capacity reply and stores the total and remaining figures on the connected
 * device under the TF card check command. ProcessRsp skips replies that contain "error", cuts out
 * the text between the last capacity key and the last ";\r\n", and splits it on slashes.
 */
using UnityEngine;
using HardwareInterface;
using CoreFramework;
using System;
using System.Collections;

namespace HardwareInterface.YJ
{
	public class RSP_CHECK_TF_CARD_CMD : HardwareInterface.RSP_CHECK_TF_CARD_CMD
	{
		private void SetDeviceTFCapacity(string itemValue)
		{
			long total = -1, remain = -1;
			;
			int recordQuality = -1;
			long clipperValue = 0;
			string[] item = itemValue.Split('/');
			recordQuality = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY);
			// Remaining is the fifth field times a factor from photo quality: 4 for 0, 1 for 1,
			// otherwise 0. At quality 0, 28718/true/true/true/20992 gives total 28718 and remain
			// 83968.
			if (recordQuality == 0)
			{
				clipperValue = 4;
			}
			else if (recordQuality == 1)
			{
				clipperValue = 1;
			}

			total = item[0].ToInt();
			remain = clipperValue * item[4].ToInt();

			Hashtable data = new Hashtable();
			data[@"total"] = total;
			data[@"remain"] = remain;

			MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD, data);

            // Both values at zero shows a locking insert-card prompt.
            if (total == 0 && remain == 0)
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName(@"capture_warning_card_insert"),
                        delegate ()
                        {

                        }, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);
            }
		}

		public override void ProcessRsp(object rawiomsg)
		{
			IOMsg iomsg = rawiomsg as IOMsg;
			if (iomsg != null)
			{
				if (!iomsg.StrData.Contains("error"))
				{
					// Reply result: status.camera.capacity:28718/true/true/true/20992;

					int capacityStart = iomsg.StrData.LastIndexOf("status.camera.capacity:") + 23;
					int capacityEnd = iomsg.StrData.LastIndexOf(";\r\n");

					// The start is the key position plus 23, the key's length, so the slice begins
					// right after the colon.
					int capacityLength = capacityEnd - capacityStart;
					string tflist = iomsg.StrData.Substring(capacityStart, capacityLength);

					SetDeviceTFCapacity(tflist);
				}
			}
		}
	}
}
