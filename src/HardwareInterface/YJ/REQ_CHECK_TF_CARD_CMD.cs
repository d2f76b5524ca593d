using UnityEngine;

namespace HardwareInterface.YJ
{
	/// <summary>
	/// Returns null, so no request message is produced.
	/// </summary>
	public class REQ_CHECK_TF_CARD_CMD : HardwareInterface.REQ_CHECK_TF_CARD_CMD
    {
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{		
			return null;
		}

	}
}
