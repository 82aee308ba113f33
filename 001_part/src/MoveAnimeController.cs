/*
 * Plays a list of animation clips on this object one after another, with a stop animation played
 * on a platform object before each clip. Update steps through MOVE_START, MOVE_START_WAIT and
 * MOVING. Each cycle plays the stop clip, waits for it to finish, then starts the next clip and
 * waits for that to end. After the last clip the index wraps to 0, and without repeat the state
 * becomes END.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveAnimeController : GfMonoBehaviour {

    /// <summary>
    /// MOVE_START is the enum default, so the sequence begins on the first Update.
    /// </summary>
    private enum Status { MOVE_START, MOVE_START_WAIT, MOVING, END }
    private const string stopAnimeName = "stopAnime";

    [SerializeField]
    private List<AnimationClip> clipList;
    [SerializeField]
    private AnimationClip stopAnime;
    [SerializeField]
    private GameObject platformGameObject;
    [SerializeField]
    private bool repeat = false;

    private int animationIndex = 0;
    private Animation transformAnimeControler;
    private Animation platformAnimeControler;
    private Status _status;
    private Status status {
        get { return _status; }
        set { _status = value; }
    }

    void Start()
    {
       transformAnimeControler = gameObject.AddComponent<Animation>();
       transformAnimeControler.playAutomatically = false;
       // Animation runs in the physics step, so moving colliders stay in step with physics.
       transformAnimeControler.animatePhysics    = true;

       platformAnimeControler = platformGameObject.AddComponent<Animation>();
       platformAnimeControler.playAutomatically = false;
       platformAnimeControler.animatePhysics    = true;

       int count = 0;
       // Null entries get no clip but still advance count, so the clip at index i is always named
       // i.
       foreach (AnimationClip clip in clipList) { 
            if (clip) {   
                // Clips are named by their list index, the index Update plays them by.
                transformAnimeControler.AddClip (clip, count.ToString());
            }
            count++;
        }

        if (stopAnime) {
            platformAnimeControler.AddClip(stopAnime, stopAnimeName);
        }

    }

    void Update()
    {
        switch (status) {
            case Status.MOVE_START:
                if (stopAnime) {
                    platformAnimeControler.Play(stopAnimeName);
                }
                status = Status.MOVE_START_WAIT;
                break;
            case Status.MOVE_START_WAIT:
                if (! platformAnimeControler.isPlaying) {
                    status = Status.MOVING;
                    // アニメーション開始.
                    if (transformAnimeControler && clipList.Count > animationIndex && clipList[animationIndex]) {
                       transformAnimeControler.Play(animationIndex.ToString());
                    }
                    animationIndex++;
                    if (animationIndex >= clipList.Count) {
                        animationIndex = 0;
                        // With two clips and repeat off: the first cycle plays clip 0 and the
                        // index becomes 1; the second plays clip 1, the index wraps to 0 and the
                        // state becomes END while clip 1 is still playing.
                        if (!repeat) {
                            status = Status.END;
                        }
                    }
                }
                break;
            case Status.MOVING:
                if (transformAnimeControler && ! transformAnimeControler.isPlaying) {
                    status = Status.MOVE_START;
                }
                break;
            case Status.END:
                break; 
        }

    }
}
