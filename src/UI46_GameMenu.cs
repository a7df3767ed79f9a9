using UnityEngine;

/// <summary>
/// Base of the menus built on the uGUI canvas, placed by their RectTransform. While one is open the
/// canvas draws in front of the sprite menus; closing it puts the canvas back behind them and
/// destroys the menu.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class UI46_GameMenu : MonoBehaviour
{
	protected virtual void OnEnable()
	{
		SetCanvasOrder(2);
	}

	public virtual void CloseMenu()
	{
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.window_close));
		SetCanvasOrder(-1);
		Destroy(gameObject);
	}

	private static void SetCanvasOrder(int order)
	{
		GameObject canvas = GameObject.Find("Canvas");
		if (canvas != null && canvas.GetComponent<Canvas>() != null)
		{
			canvas.GetComponent<Canvas>().sortingOrder = order;
		}
	}
}
