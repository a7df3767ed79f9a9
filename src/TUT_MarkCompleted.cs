/*
 * Registers as a callback, advances the tutorial at start, and completes the tutorial when called
 * back.
 */
using UnityEngine;

public class TUT_MarkCompleted : TUT_Callback
{
	void Start()
	{
		TUT_Callback.RegisterCallback(this);

		if (GetTutorialContainer != null)
		{
			GetTutorialContainer.Next();
		}
	}
	
	public override void TheCallback()
	{
		D.LogWarning("TUTTTTTTTTTTTT COMPLETE: (atut)");
		GetTutorialContainer.CompleteTutorial();
	}
}
