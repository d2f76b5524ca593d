/*
 * Builds a delete request only when the single argument is a RawFile, and also arms a six-second
 * timer keyed on this type; any other input returns null and arms nothing. If the delete response
 * does not cancel the timer in time, a failure toast and an unsuccessful delete broadcast follow.
 */
using UnityEngine;
using HardwareInterface;
using CoreFramework;

namespace HardwareInterface.YJ
{
	public class REQ_DELETE_FILE_CMD : HardwareInterface.REQ_DELETE_FILE_CMD
    {
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
			if (inputparams.Length == 1)
			{
				RawFile file = inputparams[0] as RawFile;
				if (file != null)
				{
                    MonoSingleton<TimerManager>.Instance.AddTimer<REQ_DELETE_FILE_CMD>(6f, OnTimeout);
                    return base.CreateMsg(rawCmd, file);
				}
			}			
			return null;
		}

        public void OnTimeout(params object[] arr)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName(@"delete_failed"));
            Message.Send<N_Broadcast_DeleteRemoteFile>(new N_Broadcast_DeleteRemoteFile { _Success = false });
        }
	}
}
