using UnityEngine;

public class TutWebTextSwap : MonoBehaviour {

	public SpriteText aText;
	public string newString;

	// Use this for initialization
	void Start ()
	{
		D.LogWarning ("[TAP SELECTOR 1]");
	}

}
