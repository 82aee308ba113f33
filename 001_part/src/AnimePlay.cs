/*
 * Destroys this object, or its parent when killParent is set, once its Animation stops playing.
 */
using System;
using Rev;
using UnityEngine;

public class AnimePlay : GfMonoBehaviour
{
    [SerializeField]
    bool killParent;

    void Update()
    {
        if (!animation.isPlaying)
        {
            UnityEngine.Object.Destroy(
                killParent ? transform.parent.gameObject : gameObject);

        }
    }
}
