using UnityEngine;

/// <summary>
/// A character's sound set: its action sounds by number, and the sounds its hits make on a target
/// (an attack's hitSoundNum picks one).
/// </summary>
[System.Serializable]
public class CharSounds
{
	public AudioClip[] soundFX;
	public AudioClip[] getHitSounds;
}
