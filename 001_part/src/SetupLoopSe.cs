/*
 * Calls the inherited AddAudioSourceLoop helper once, when Unity runs Awake.
 */
using UnityEngine;

public class SetupLoopSe : GfMonoBehaviour
{
    void Awake()
    {
        AddAudioSourceLoop();
    }
}
