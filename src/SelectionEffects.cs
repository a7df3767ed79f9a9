/*
 * Awake makes the latest instance the static one. setNextIndex cycles through effects, for example
 * 0, 1, 2, 0 with three effects. getCurrentEffect instantiates the "s"+index prefab from
 * Resources.
 */
using UnityEngine;

public class SelectionEffects : MonoBehaviour
{
	public GameObject[] effects;
	public static SelectionEffects instance;
	private int index = 0;
	
	void Awake()
	{
		D.bLog("SELECTION EFFECTS INSTANCE SET");
		instance = this;
	}
	
	public void setNextIndex()
	{
		index++;
		if ( index > effects.Length - 1 )
		{
			index = 0;
		}
	}
	
	public GameObject getCurrentEffect()
	{
		return Instantiate(Resources.Load("Battle/Prefabs/Effects/s" + index)) as GameObject;
	}
}
