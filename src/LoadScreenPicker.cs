using UnityEngine;

/// <summary>
/// The loading screen: picks one of its background pictures at random and shows the loader's
/// progress line and a tip line over it. myObj is the picture shown.
/// </summary>
public class LoadScreenPicker : MonoBehaviour
{
	public GameObject[] screens = new GameObject[0];
	public GameObject myObj;

	public SpriteText txtProgress;
	public SpriteText txtTip;

	void Awake()
	{
		if (screens.Length > 0)
		{
			int pick = Random.Range(0, screens.Length);
			for (int i = 0; i < screens.Length; i++)
			{
				if (screens[i] != null)
				{
					screens[i].SetActive(i == pick);
				}
			}
			if (screens[pick] != null)
			{
				myObj = screens[pick];
			}
		}
	}

	public void SetText(string text)
	{
		if (txtProgress != null)
		{
			txtProgress.Text = text;
		}
	}

	public void SetTipText(string text)
	{
		if (txtTip != null)
		{
			txtTip.Text = text;
		}
	}
}
