/*
 * Forwards the TF card check request unchanged to the base command builder.
 */
using UnityEngine;

namespace HardwareInterface.YJ
{
	public class REQ_CHECK_TF_CARD_CMD : HardwareInterface.REQ_CHECK_TF_CARD_CMD
    {
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{		
			return base.CreateMsg(rawCmd, inputparams);
		}

	}
}
