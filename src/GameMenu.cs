/*
 * Base menu behaviour that keeps at most one child submenu. Opening a new submenu destroys the
 * previous one and places the new one beside this menu, under the same parent, at world origin.
 * Back closes the submenu first and closes the menu itself only when none is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameMenu : MonoBehaviour
{
	private Transform child;

	private float width;

	private float height;

	[SerializeField]
	public Hex calledHex;

	[SerializeField]
	protected SpriteText txtLevel;

	[SerializeField]
	public GameObject subMenu;

	/// <summary>
	/// Loads the prefab at resource path loc; the overload below takes an already loaded object.
	/// </summary>
	protected void OpenSubmenu(string loc)
	{
		if (subMenu != null)
		{
			Object.Destroy(subMenu);
		}
		subMenu = (GameObject)Object.Instantiate(Resources.Load(loc));
		subMenu.transform.parent = base.transform.parent;
		subMenu.transform.position = Vector3.zero;
	}

	protected void OpenSubmenu(Object anObj)
	{
		if (subMenu != null)
		{
			Object.Destroy(subMenu);
		}
		subMenu = (GameObject)Object.Instantiate(anObj);
		subMenu.transform.parent = base.transform.parent;
		subMenu.transform.position = Vector3.zero;
	}

	public virtual void RefreshMenu()
	{
	}

	public void SetLevelText(int lvl)
	{
		if (txtLevel != null)
		{
			txtLevel.Text = lvl.ToString();
		}
	}

	public void UpgradePressed()
	{
		CloseMenu();
	}

	public void AnimateIn()
	{
	}

	/// <summary>
	/// A first press only destroys the open submenu. A second press resets the main UI buttons and
	/// destroys this menu.
	/// </summary>
	public void NewBackPressed()
	{
		if (subMenu != null)
		{
			Object.Destroy(subMenu);
			return;
		}
		HexWorldMainManager.Instance.UIref.SetAllButtonsToDefaultAnim();
		Object.Destroy(base.gameObject);
	}

	public void CloseMenu()
	{
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.window_close));
		HexworldMenuManager.Instance.CloseMenu(base.name);
	}

	/// <summary>
	/// Closes the menu through the manager and then destroys its object as well, if it still exists
	/// after closing.
	/// </summary>
	public void CloseMenuSafe(GameMenu target_menu)
	{
		if (target_menu != null)
		{
			target_menu.CloseMenu();
			if (target_menu != null && target_menu.gameObject != null)
			{
				Object.Destroy(target_menu.gameObject);
			}
		}
	}

	/// <summary>
	/// Destroys the textures that a menu made for itself, and empties their list.
	/// </summary>
	protected static void DestroyTextures(List<Texture2D> textures)
	{
		foreach (Texture2D tex in textures)
		{
			if (tex != null)
			{
				Object.Destroy(tex);
			}
		}
		textures.Clear();
	}

	public float getWidth()
	{
		return width;
	}

	public float getHeight()
	{
		return height;
	}
}
