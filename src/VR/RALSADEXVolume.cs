// Stand-in for the RALSADEX player's native volume control (SetValue(stream, index, level 0..1)): it keeps and logs the
// last level set per stream and index; there is no audio output to apply it to.
using System.Collections.Generic;
using UnityEngine;

public static class RALSADEXVolume
{
    private static readonly Dictionary<KeyValuePair<int, int>, float> _Values = new Dictionary<KeyValuePair<int, int>, float>();

    public static void SetValue(int stream, int index, float value)
    {
        _Values[new KeyValuePair<int, int>(stream, index)] = Mathf.Clamp01(value);
        Debug.LogFormat("RALSADEXVolume (stand-in, no audio): stream {0} index {1} level {2}", stream, index, Mathf.Clamp01(value));
    }
}
