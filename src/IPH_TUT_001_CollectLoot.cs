/*
 * When its registered tutorial callback fires, it finds the object named collectButt. If that
 * object has a UIButton with a target script and a non-empty method name, it completes the
 * tutorial and then schedules that button method with zero delay, as a press would.
 */
using UnityEngine;

public class IPH_TUT_001_CollectLoot : TUT_Callback
	{
		private void Awake() {
			TUT_Callback.RegisterCallback(this);
		}

		public override void TheCallback() {
			D.Log("Locating GameObject: collectButt");
			GameObject go = GameObject.Find("collectButt");

			if (go != null) {
				UIButton button = go.GetComponent<UIButton>();

				if (button != null) {
					MonoBehaviour script = button.scriptWithMethodToInvoke;
					if (script != null) {
						string methodName = button.methodToInvoke;
						if (methodName != null && methodName.Length > 0) {
	                        D.Log("pressing collectButt");
                            GetTutorialContainer.CompleteTutorial();
							script.Invoke(methodName, 0);
						}
					}
				}
			}
		}
	}
