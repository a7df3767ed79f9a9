/*
 * Keeps a single music player that survives scene loads and owns one AudioSource. Instance creates
 * a "Music Manager" object on first use, and Awake destroys any later copy. playClip and setVolume
 * change volume through iTween fades rather than setting it directly.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	private static MusicManager instance = null;
	
	public static MusicManager Instance 
	{
	    get 
		{
			if (instance != null)
			{
		        return instance;
			}
			else
			{
				return createInstance();
			}
	    }
	}

	public void Awake()
	{
		// A second manager, such as one placed in a loaded scene, removes its whole GameObject so
		// the first keeps playing.
		if ( instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		else
		{
			instance = this;
		}
		
		// Reuses an AudioSource already on the object and adds one only when none is present.
		audioSource = this.GetComponent<AudioSource>();
		
		if ( audioSource == null)
		{
			audioSource = this.gameObject.AddComponent<AudioSource>();
		}
		
		D.Log(audioSource);
		
		
		DontDestroyOnLoad(this.gameObject);
		
		audioSource.volume = MAX_VOLUME;
	}
	
	private static MusicManager createInstance()
	{
		GameObject go = new GameObject("Music Manager");

		MusicManager mm = go.AddComponent<MusicManager>();
		
		return mm;
	}

	public const float MAX_VOLUME = 0.5f;
	
	private AudioSource audioSource;
	
	public void stopMusic()
	{
		audioSource.Stop();
	}
	
	public void playClip( AudioClip clip, bool loopMusic=true )
	{
		if ( clip == null )
		{
			audioSource.Stop ();
			return;
		}
		
		audioSource.loop = loopMusic;
		
		audioSource.clip = clip;
		
		// Starts silent so the tween fades it up to MAX_VOLUME over two seconds with pitch 1.
		audioSource.volume = 0f;
		
		iTween.AudioTo (this.gameObject, MAX_VOLUME, 1f, 2f);
		
		audioSource.Play ();
	}
	
	public void setVolume( float pct )
	{
		setVolume (pct, 2);
	}
	
	public void setVolume( float pct, float time )
	{
		if ( audioSource == null ) {
			return;	
		}
		
		// Stops any running fade first, so an earlier playClip fade-in cannot override the new
		// target volume.
		iTween.Stop (this.gameObject);
		
		iTween.AudioTo (this.gameObject, pct, 1f, time);
	}
	
	public void muteAll (  )
	{
		// Sets the global listener volume, which silences every sound and not just this source;
		// the music source keeps its own volume.
		AudioListener.volume = 0;
	}
	
	public void unMuteAll ( )
	{
		AudioListener.volume = 1;
	}
}
