using UnityEngine;

/// <summary>
/// A short notice over the map. It closes itself after lifeTime seconds, or earlier when tapped.
/// </summary>
public class NotificationPopup : GameMenu
{
	public SpriteText txtWords;
	public UIButton closeButt;
	public float lifeTime = 4f;

	public void Setup(string words)
	{
		txtWords.Text = HexworldMenuManager.ColorizeString(words);
		closeButt.scriptWithMethodToInvoke = this;
		closeButt.methodToInvoke = "ClosePressed";
	}

	void Update()
	{
		lifeTime -= Time.deltaTime;
		if (lifeTime <= 0f)
		{
			lifeTime = float.MaxValue;
			CloseMenu();
		}
	}

	public void ClosePressed()
	{
		CloseMenu();
	}
}
