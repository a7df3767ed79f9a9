/*
 * Sets up the post-battle scene and, after a short countdown, spawns a reward menu chosen by
 * device quality and places it in the UI camera's view. Start restores time scale, frees unused
 * assets, adjusts the background and camera size for phone layouts, then broadcasts UpdateCamera
 * down the hierarchy. Update counts menuDelay down once, then opens the multiplayer menu when
 * BattleOverData.mutliplayerBattleID is positive and the normal menu otherwise. Each open method
 * instantiates a prefab, runs its setup and hands it to PlaceMenu, which turns percentage
 * coordinates into a world position.
 */
using System;
using UnityEngine;

public class BattleRewardManager : MonoBehaviour
{
	/// <summary>
	/// Guards Update so this instance opens at most one reward menu.
	/// </summary>
	private bool spawned;

	public Camera uicamera;

	public GameObject backgroundImage;

	/// <summary>
	/// Seconds Update waits before opening a reward menu.
	/// </summary>
	private float menuDelay = 0.5f;
	
	private void Start()
	{
		// Time.deltaTime scales with timeScale, so at 0 the menuDelay countdown in Update would
		// never advance.
		Time.timeScale = 1f;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			this.backgroundImage.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
			this.backgroundImage.transform.localPosition = new Vector3(-9795f, 376f, this.backgroundImage.transform.localPosition.z);
		}
		// Phone layouts use size 320. Other screens whose aspect is within EPSILON of
		// NORMAL_ASPECT use 768. Any other aspect keeps the camera's scene value.
		float aspect = (float)Screen.width / (float)Screen.height;
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			this.uicamera.orthographicSize = 320f;
		}
		else if (Mathf.Abs(aspect - AspectSize.NORMAL_ASPECT) < AspectSize.EPSILON)
		{
			this.uicamera.orthographicSize = 768f;
		}
		// DontRequireReceiver keeps the broadcast from logging an error when no component in the
		// hierarchy has UpdateCamera.
		base.BroadcastMessage("UpdateCamera", SendMessageOptions.DontRequireReceiver);
	}

	private void Update()
	{
		if (!this.spawned)
		{
			this.menuDelay -= Time.deltaTime;
			// Both branches wait for the delay to expire; a battle ID of zero or below is treated
			// as single-player.
			if (this.menuDelay <= 0f && BattleOverData.mutliplayerBattleID <= 0)
			{
				this.spawned = true;
				this.OpenBattleRewardMenu();
			}
			else if (this.menuDelay <= 0f && BattleOverData.mutliplayerBattleID > 0)
			{
				this.spawned = true;
				// The item reward is always passed as 0 from here.
				this.OpenMultiBattleRewardMenu(BattleLoadData.multiCoinReward, BattleLoadData.multiShieldReward, 0);
			}
		}
	}

	public void OpenBattleRewardMenu()
	{
		GameObject menu;
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			menu = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("IPhone/HexBattleRew_IPhone"));
		}
		else
		{
			menu = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefabs/Menus/HexBattleRewardMenu"));
		}
		menu.name = "HexBattleReward menu";
		menu.GetComponent<HexBattleRewardMenu>().Setup();
		this.PlaceMenu(menu, 50f, 50f);
		// For quest 1 the tutorial key is cleared, a tutorial manager is spawned with its tutorial
		// index set to 17, and the key is then set to 1.
		if (BattleOverData.completedQuestID == 1)
		{
			UserPrefKeys.SetInt("tutorial_batt_001", 0);
			GameObject tutorialManager;
			if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
			{
				tutorialManager = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("Tutorial/Tutorials_IPhone/Battles/001/Tutorial Manager B001"));
			}
			else
			{
				tutorialManager = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("Tutorial/Tutorials/Battles/001/Tutorial Manager B001"));
			}
			tutorialManager.GetComponent<TutorialSelector>().m_CurrentTutorial = 17;
			UserPrefKeys.SetInt("tutorial_batt_001", 1);
		}
	}

	/// <summary>
	/// Same flow as OpenBattleRewardMenu with the second prefab variant and HexBattleRewardMenu2,
	/// and no tutorial step.
	/// </summary>
	public void OpenBattleRewardMenu2()
	{
		GameObject menu;
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			menu = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("IPhone/HexBattleRew_IPhone2"));
		}
		else
		{
			menu = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefabs/Menus/HexBattleRewardMenu2"));
		}
		menu.name = "HexBattleReward menu2";
		menu.GetComponent<HexBattleRewardMenu2>().Setup();
		this.PlaceMenu(menu, 50f, 50f);
	}

	public void OpenMultiBattleRewardMenu(int coinR, int shieldR, int itemR)
	{
		GameObject menu;
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			menu = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("IPhone/HexBattleRew_IPhone"));
		}
		else
		{
			menu = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefabs/Menus/HexBattleRewardMenu"));
		}
		menu.name = "HexBattleReward menu";
		menu.GetComponent<HexBattleRewardMenu>().MultiSetup(coinR, shieldR, itemR);
		this.PlaceMenu(menu, 50f, 50f);
	}

	/// <summary>
	/// Clamps percentages to 0–100 and maps them between the camera's edges, inset by half the
	/// menu's size so 0 and 100 keep it fully on screen. Example: orthographicSize 768, aspect 4/3,
	/// camera x 0 and menu width 400 give maxWidth 2048 and inset 200. That makes minX -824 and
	/// maxX 824, so xPer 50 yields -824 + 1648 * 0.5 = 0.
	/// </summary>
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
		float width = 0f;
		float height = 0f;
		if (obj.GetComponent<GameMenu>() != null)
		{
			// getWidth minus half of it is half the width; objects without GameMenu get no inset.
			width = obj.GetComponent<GameMenu>().getWidth() - obj.GetComponent<GameMenu>().getWidth() / 2f;
			height = obj.GetComponent<GameMenu>().getHeight() - obj.GetComponent<GameMenu>().getHeight() / 2f;
		}
		float maxHeight = 2f * this.uicamera.orthographicSize;
		float maxWidth = maxHeight * this.uicamera.aspect;
		float minX = this.uicamera.transform.position.x - maxWidth / 2f + width;
		float maxX = this.uicamera.transform.position.x + maxWidth / 2f - width;
		float finalX = minX + Mathf.Abs(minX - maxX) * (xPer * 0.01f);
		float minY = this.uicamera.transform.position.y - this.uicamera.orthographicSize + height;
		float maxY = this.uicamera.transform.position.y + this.uicamera.orthographicSize - height;
		float finalY = minY + Mathf.Abs(minY - maxY) * (yPer * 0.01f);
		// Depth is fixed at 90 regardless of the camera's z.
		float zDepth = 90f;
		Vector3 position = new Vector3(finalX, finalY, zDepth);
		obj.transform.position = position;
	}
}
