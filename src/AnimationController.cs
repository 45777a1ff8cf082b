/*
 * Plays named clip groups on the legacy animation component. Start indexes animationGroups by Key,
 * PlayGroup plays a group's first clip and queues the rest, and Update flags isDone once the Idle
 * group's first clip is playing. Reset clears both flags before the next action.
 */
using System;
using Boo.Lang.Runtime;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimationController : MonoBehaviour
{
    public AnimSet[] animationGroups;
    public AnimGroup PlayOnStart;
    private Dictionary<AnimGroup, AnimSet> Anims;
    public AnimGroup CurrentAnim;
    public bool isAnimating;
    public bool isDone;

    public AnimationController()
    {
        Anims = new Dictionary<AnimGroup, AnimSet>();

    }

    public virtual void Start()
    {
        foreach (AnimSet animSet in animationGroups)
        {
            animSet.Initialize();
            // A later set with the same Key replaces an earlier one.
            Anims[animSet.Key] = animSet;
        }
        if (Anims.ContainsKey(PlayOnStart))
        {
            animation.Play(Anims[PlayOnStart].Clips[0]);
            Anims[PlayOnStart].PlaySound();
            for (int index = 1; index < Anims[PlayOnStart].Clips.Length; ++index)
                animation.PlayQueued(Anims[PlayOnStart].Clips[index]);
        }
    }

    public virtual void PlayGroup(AnimGroup Key)
    {
        switch (Key)
        {
            // Tell groups play without touching isAnimating or isDone, so they never count as an
            // action to wait for.
            case AnimGroup.TellAttack:
                break;
            case AnimGroup.TellBlock:
                break;
            case AnimGroup.TellBreak:
                break;
            default:
                isAnimating = true;
                isDone = false;
                break;
        }
        if (Anims.ContainsKey(Key))
        {
            // Play starts clip 0 at once and clips 1 and up follow in order through PlayQueued;
            // for example, three clips run 0, then 1, then 2.
            animation.Play(Anims[Key].Clips[0]);
            CurrentAnim = Key;
            Anims[Key].PlaySound();
            for (int index = 1; index < Anims[Key].Clips.Length; ++index)
                animation.PlayQueued(Anims[Key].Clips[index]);
        }
        else
            Debug.LogWarning(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Trying to play unassigned animation group ", Key), ". Please assign the group clips in the inspector."));
    }

    public virtual void Update()
    {

        // This needs an Idle group; a started action counts as finished as soon as Idle's first
        // clip is playing.
        if (isAnimating && !isDone && (animation.IsPlaying(Anims[AnimGroup.Idle].Clips[0])))
            isDone = true;
    }

    public virtual void HitToggle(bool bVal)
    {
    }

    public virtual void Reset()
    {
        isAnimating = false;
        isDone = false;
    }

    public new void Main()
    {
    }
}
