/*
 * Plays a character's sound effects through a small ring of AudioSources, so several clips can
 * overlap instead of cutting each other off. Awake adds the sources to this GameObject and parks
 * the ring cursor on the first one. Each playClip call advances the cursor, wrapping at the end,
 * and plays or stops the source it lands on. The parameterless playSoundN methods look up slot N
 * of the assigned clip array and pass it on, doing nothing when the slot is out of range.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharSoundController : MonoBehaviour 
{
	/// <summary>
	/// Number of sources created in Awake. At most this many clips sound at once; the next call
	/// reuses the oldest source and cuts it off.
	/// </summary>
	private const int NUM_AUDIO_SOURCES = 5;
	/// <summary>
	/// Supplies the soundFX array read by every playSoundN method; it may be left null, and those
	/// methods then return quietly.
	/// </summary>
	public CharSounds sounds;
	/// <summary>
	/// The ring is owned by this component. current marks the source used last, and playClip moves
	/// it forward before using it.
	/// </summary>
	LinkedList<AudioSource> audioSources = new LinkedList<AudioSource>();
	LinkedListNode<AudioSource> current;
	
	/// <summary>
	/// Must run before any playClip call; until then current is null and playClip does nothing.
	/// </summary>
	public void Awake()
	{
		for(int i = 0; i < NUM_AUDIO_SOURCES; i++)
		{
			audioSources.AddLast(gameObject.AddComponent<AudioSource>());
		}
		current = audioSources.First;
	}
	
	public void playClip(AudioClip clip)
	{
		
		if(current == null) return;
		
		// Wrapping from the last node back to the first makes the list a ring. Because Awake
		// leaves current on the first source, the first call plays on source 2, then 3, 4, 5, 1, 2
		// and so on.
		if(current.Next == null)
		{
			current = current.List.First;
		}
		else
		{
			current = current.Next;
		}
		// A null clip still uses up a slot: the newly chosen source is stopped instead of played,
		// which silences whatever it last held.
		if(clip == null)
		{
			current.Value.Stop();
			return;
		}
		// Assigning the clip replaces anything that source was still playing, so with five sources
		// the sixth call interrupts the first call's sound.
		current.Value.clip = clip;
		current.Value.Play();
	}
	
	/// <summary>
	/// Each playSoundN plays soundFX[N] when the array has more than N entries; for example,
	/// playSound3 needs a length of at least 4.
	/// </summary>
	public void playSound0()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 0) return;
		playClip(sounds.soundFX[0]);
	}
	public void playSound1()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 1) return;
		playClip(sounds.soundFX[1]);
	}
	public void playSound2()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 2) return;
		playClip(sounds.soundFX[2]);
	}
	public void playSound3()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 3) return;
		playClip(sounds.soundFX[3]);
	}
	public void playSound4()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 4) return;
		playClip(sounds.soundFX[4]);
	}
	public void playSound5()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 5) return;
		playClip(sounds.soundFX[5]);
	}
	public void playSound6()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 6) return;
		playClip(sounds.soundFX[6]);
	}
	public void playSound7()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 7) return;
		playClip(sounds.soundFX[7]);
	}
	public void playSound8()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 8) return;
		playClip(sounds.soundFX[8]);
	}
	public void playSound9()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 9) return;
		playClip(sounds.soundFX[9]);
	}
	public void playSound10()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 10) return;
		playClip(sounds.soundFX[10]);
	}
	public void playSound11()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 11) return;
		playClip(sounds.soundFX[11]);
	}
	public void playSound12()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 12) return;
		playClip(sounds.soundFX[12]);
	}
	public void playSound13()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 13) return;
		playClip(sounds.soundFX[13]);
	}
	public void playSound14()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 14) return;
		playClip(sounds.soundFX[14]);
	}
	public void playSound15()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 15) return;
		playClip(sounds.soundFX[15]);
	}
	public void playSound16()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 16) return;
		playClip(sounds.soundFX[16]);
	}
	public void playSound17()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 17) return;
		playClip(sounds.soundFX[17]);
	}
	public void playSound18()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 18) return;
		playClip(sounds.soundFX[18]);
	}
	public void playSound19()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 19) return;
		playClip(sounds.soundFX[19]);
	}
	public void playSound20()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 20) return;
		playClip(sounds.soundFX[20]);
	}
	public void playSound21()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 21) return;
		playClip(sounds.soundFX[21]);
	}
	public void playSound22()
	{
		if(sounds == null) return;
		if(sounds.soundFX == null || sounds.soundFX.Length <= 22) return;
		// Slot 22 is the highest one these methods reach, so any soundFX entries past it are never
		// played through them.
		playClip(sounds.soundFX[22]);
	}
}
