using System;
using UnityEngine;

public class BattleRewardManager : MonoBehaviour
{
	private bool spawned;

	public Camera uicamera;

	public GameObject backgroundImage;

	private float menuDelay = 0.5f;
	
	private void Start()
	{
		Time.timeScale = 1f;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			this.backgroundImage.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
			this.backgroundImage.transform.localPosition = new Vector3(-9795f, 376f, this.backgroundImage.transform.localPosition.z);
		}
		float num = (float)Screen.width / (float)Screen.height;
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			this.uicamera.orthographicSize = 320f;
		}
		else if (Mathf.Abs(num - AspectSize.NORMAL_ASPECT) < AspectSize.EPSILON)
		{
			this.uicamera.orthographicSize = 768f;
		}
		base.BroadcastMessage("UpdateCamera", SendMessageOptions.DontRequireReceiver);
	}

	private void Update()
	{
		if (!this.spawned)
		{
			this.menuDelay -= Time.deltaTime;
			if (this.menuDelay <= 0f && BattleOverData.mutliplayerBattleID <= 0)
			{
				this.spawned = true;
				this.OpenBattleRewardMenu();
			}
			else if (this.menuDelay <= 0f && BattleOverData.mutliplayerBattleID > 0)
			{
				this.spawned = true;
				this.OpenMultiBattleRewardMenu(BattleLoadData.multiCoinReward, BattleLoadData.multiShieldReward, 0);
			}
		}
	}

	public void OpenBattleRewardMenu()
	{
		GameObject gameObject;
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("IPhone/HexBattleRew_IPhone"));
		}
		else
		{
			gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefabs/Menus/HexBattleRewardMenu"));
		}
		gameObject.name = "HexBattleReward menu";
		gameObject.GetComponent<HexBattleRewardMenu>().Setup();
		this.PlaceMenu(gameObject, 50f, 50f);
		if (BattleOverData.completedQuestID == 1)
		{
			UserPrefKeys.SetInt("tutorial_batt_001", 0);
			GameObject gameObject2;
			if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
			{
				gameObject2 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("Tutorial/Tutorials_IPhone/Battles/001/Tutorial Manager B001"));
			}
			else
			{
				gameObject2 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("Tutorial/Tutorials/Battles/001/Tutorial Manager B001"));
			}
			gameObject2.GetComponent<TutorialSelector>().m_CurrentTutorial = 17;
			UserPrefKeys.SetInt("tutorial_batt_001", 1);
		}
	}

	public void OpenBattleRewardMenu2()
	{
		GameObject gameObject;
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("IPhone/HexBattleRew_IPhone2"));
		}
		else
		{
			gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefabs/Menus/HexBattleRewardMenu2"));
		}
		gameObject.name = "HexBattleReward menu2";
		gameObject.GetComponent<HexBattleRewardMenu2>().Setup();
		this.PlaceMenu(gameObject, 50f, 50f);
	}

	public void OpenMultiBattleRewardMenu(int coinR, int shieldR, int itemR)
	{
		GameObject gameObject;
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("IPhone/HexBattleRew_IPhone"));
		}
		else
		{
			gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefabs/Menus/HexBattleRewardMenu"));
		}
		gameObject.name = "HexBattleReward menu";
		gameObject.GetComponent<HexBattleRewardMenu>().MultiSetup(coinR, shieldR, itemR);
		this.PlaceMenu(gameObject, 50f, 50f);
	}

	private void PlaceMenu(GameObject obj, float xPer, float yPer)
	{
		if (xPer < 0f)
		{
			xPer = 0f;
		}
		else if (xPer > 100f)
		{
			xPer = 100f;
		}
		if (yPer < 0f)
		{
			yPer = 0f;
		}
		else if (yPer > 100f)
		{
			yPer = 100f;
		}
		float num = 0f;
		float num2 = 0f;
		if (obj.GetComponent<GameMenu>() != null)
		{
			num = obj.GetComponent<GameMenu>().getWidth() - obj.GetComponent<GameMenu>().getWidth() / 2f;
			num2 = obj.GetComponent<GameMenu>().getHeight() - obj.GetComponent<GameMenu>().getHeight() / 2f;
		}
		float num3 = 2f * this.uicamera.orthographicSize;
		float num4 = num3 * this.uicamera.aspect;
		float num5 = this.uicamera.transform.position.x - num4 / 2f + num;
		float num6 = this.uicamera.transform.position.x + num4 / 2f - num;
		float num7 = num5 + Mathf.Abs(num5 - num6) * (xPer * 0.01f);
		float num8 = this.uicamera.transform.position.y - this.uicamera.orthographicSize + num2;
		float num9 = this.uicamera.transform.position.y + this.uicamera.orthographicSize - num2;
		float num10 = num8 + Mathf.Abs(num8 - num9) * (yPer * 0.01f);
		float z = 90f;
		Vector3 position = new Vector3(num7, num10, z);
		obj.transform.position = position;
	}
}
