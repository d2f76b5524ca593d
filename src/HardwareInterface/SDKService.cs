/*
 * Scene-wide singleton that holds a message Text, an AVPro Video MediaPlayer, and protected flags
 * for initialisation and recording.
 */
using CoreFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using RenderHeads.Media.AVProVideo;

namespace HardwareInterface
{
    namespace SDK
    {
        public class SDKService : MonoSingleton<SDKService>
        {
            public Text _MessageText;
            public MediaPlayer _MediaPlayer;
            protected bool _HasInit;
            protected bool _IsRecording;
        }
    }

}
