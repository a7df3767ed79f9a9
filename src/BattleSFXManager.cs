/*
 * Plays sound effects on a persistent singleton that rotates over five AudioSources, so up to five
 * clips can overlap before a source is reused. Instance creates the GameObject on first access,
 * and that component's Awake then registers itself and builds the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleSFXManager : MonoBehaviour
{
	private const int NUM_AUDIO_SOURCES = 5;
	static BattleSFXManager instance = null;
	LinkedList<AudioSource> audioSources = new LinkedList<AudioSource>();
	LinkedListNode<AudioSource> current;
	int counter = 0;
	
	public static BattleSFXManager Instance
	{
		get
		{
			if (instance != null)
			{
				return instance;
			}
			return createInstance();
		}
	}
	
	public void Awake()
	{
		// A second instance is destroyed so that only one pool of sources exists.
		if (instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
        instance = this;
		
		DontDestroyOnLoad(gameObject);
		
		for (int i = 0; i < NUM_AUDIO_SOURCES; i++){
			audioSources.AddLast(gameObject.AddComponent<AudioSource>());
		}
		
		current = audioSources.First;
	}
	
	private static BattleSFXManager createInstance()
	{
		GameObject go = new GameObject("Battle SFX Manager");
		BattleSFXManager newInstance = go.AddComponent<BattleSFXManager>();
		return newInstance;
	}
	
	/// <summary>
	/// The pointer advances before playing and wraps from the fifth source to the first. A null
	/// clip stops whichever source is next in turn instead of playing.
	/// </summary>
	public void playClip(AudioClip clip){
		counter += 1;
		if (current == null) return;
		if (current.Next == null){
			current = current.List.First;
		} else {
			current = current.Next;
		}
		
		if (clip == null){
			current.Value.Stop();
			return;
		}
		
		
		current.Value.clip = clip;
		current.Value.Play();
	}
}
