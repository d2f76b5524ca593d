/*
 * Builds the card-removal message by passing the raw command and its parameters unchanged to
 * IOMsg.SendIntValueCommond.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using HardwareInterface;
    using Newtonsoft.Json;

    public class REQ_REMOVE_TF_CARD_CMD : HardwareInterface.REQ_REMOVE_TF_CARD_CMD
	{
        public REQ_REMOVE_TF_CARD_CMD()
            : base()
        {

        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return IOMsg.SendIntValueCommond(rawCmd, inputparams);
        }
	}
}
