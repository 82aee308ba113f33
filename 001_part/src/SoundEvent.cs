/*
 * Calls AddAudioSource in Awake; PlaySE forwards a sound-effect name to SoundControl.
 */
using UnityEngine;

public class SoundEvent : GfMonoBehaviour
{
    void Awake()
    {
        AddAudioSource();
    }

    void PlaySE(string seName)
    {
        SoundControl.PlaySE(seName);
    }
}
