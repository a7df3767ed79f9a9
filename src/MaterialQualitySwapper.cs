using UnityEngine;

/// <summary>
/// Sets the display-quality material on every swappable sprite of a menu that was just made.
/// </summary>
public static class MaterialQualitySwapper
{
	public static void SetMyDisplayMaterial(GameObject menu)
	{
		if (menu == null)
		{
			return;
		}
		foreach (AutoMaterialSwap swap in menu.GetComponentsInChildren<AutoMaterialSwap>(true))
		{
			swap.ForceSwap();
		}
	}
}
