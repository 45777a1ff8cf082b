/*
 * Names a group of animation clips with an optional sound. Initialize must run before PlaySound,
 * which does nothing when no clip was loaded from "Audio/" plus audioKey.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AnimSet
{
    public AnimGroup Key;
    public string audioKey;
    public bool loopAudio;
    public string[] Clips;
    private AudioClip audioClip;

    public virtual void Initialize()
    {
        if (!string.IsNullOrEmpty(audioKey)) audioClip = (AudioClip) UnityEngine.Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition("Audio/", audioKey));
        return;
    }

    public virtual void PlaySound()
    {
        if (audioClip) Audio.PlaySound(audioClip, loopAudio);
        return;
    }
}
