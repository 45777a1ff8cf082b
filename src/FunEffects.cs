using UnityEngine;

namespace JalsaLio.NonMonobehaviourClass
{
	// A sound effect: its clip, whether it loops, and the source playing it.
	[System.Serializable]
	public class FunEffects
	{
		public AudioClip audioClip;
		public AudioSource asource;
		public bool loopAudio;

		public virtual void PlaySound() {}
	}
}
