using UnityEngine;

/// <summary>
/// The screen's pixel density in dots per inch. Where the platform does not report it, the
/// baseline density of 160 dpi is used.
/// </summary>
public static class DisplayMetricsAndroid
{
	private const float BASELINE_DPI = 160f;

	private static float Dpi
	{
		get { return Screen.dpi > 0f ? Screen.dpi : BASELINE_DPI; }
	}

	public static int DensityDPI
	{
		get { return Mathf.RoundToInt(Dpi); }
	}

	public static float XDPI
	{
		get { return Dpi; }
	}

	public static float YDPI
	{
		get { return Dpi; }
	}
}
