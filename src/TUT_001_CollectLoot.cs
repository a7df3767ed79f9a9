/*
 * Registers as a tutorial callback on wake. When called back, it finds the object named
 * collectButtEE and schedules that button's configured method with zero delay. It also saves the
 * tutorial_batt_001 key and completes the tutorial.
 */
using UnityEngine;

public class TUT_001_CollectLoot : TUT_Callback
{
	void Awake()
	{
		TUT_Callback.RegisterCallback(this);
	}
	
	public override void TheCallback()
	{
		D.Log("Locating GameObject: collectButtEE");
		GameObject go = GameObject.Find("collectButtEE");
		if(go != null)
		{
			UIButton btn = go.GetComponent<UIButton>();
			if(btn != null)
			{
				MonoBehaviour mono = btn.scriptWithMethodToInvoke;
				if (mono != null)
				{
					string method = btn.methodToInvoke;
					
					// Every lookup above must succeed; otherwise the callback does nothing and the
					// tutorial is left open.
					if (method != null && method.Length > 0)
					{
						D.Log("pressing collectButt");
						UserPrefKeys.SetInt("tutorial_batt_001", 1);
						mono.Invoke(method, 0f);
						GetTutorialContainer.CompleteTutorial();
					}
				}
			}
		}
	}
}
