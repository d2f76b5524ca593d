/*
 * Gives services a MonoBehaviour base with four empty, overridable lifecycle hooks: Init, Deinit,
 * ReInit and ReDeinit.
 */
using UnityEngine;

namespace HardwareInterface
{
	public class ServiceBase:MonoBehaviour
	{
        public virtual void Init()
        {
        }

        public virtual void Deinit()
        {
        }

        public virtual void ReInit()
        {
        }

        public virtual void ReDeinit()
        {
        }
    }
}
