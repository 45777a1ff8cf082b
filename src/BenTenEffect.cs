/*
 * Plays the effect's clip through the audio manager, but skips the call while the source from the
 * previous call is still playing, so repeated calls don't stack copies of the sound.
 */
using UnityEngine;
using JalsaLio.NonMonobehaviourClass;

[System.Serializable]
public class BenTenEffect : FunEffects {
    public override void PlaySound() {
        if (asource != null && asource.isPlaying) {
            return;
        }
        if (audioClip) {
            asource = Audio.Manager.PlayAudioClip(audioClip, loopAudio);
        }
    }
}
