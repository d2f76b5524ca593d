using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface
{
    namespace SDK
    {
        /// <summary>
        /// Message with no payload signalling a texture change.
        /// </summary>
        public class TextureChangeMessage : Simple_Msg
        {
        }
        class TextureListener : AndroidJavaProxy
        {
            /// <summary>
            /// The Java interface name is passed as written.
            /// </summary>
            public TextureListener() : base("com.pi.encode.TextureListener")
            {

            }

            //interface method implementation
            public void onDrawframe()
            {

            }
        }
    }
}
