/// <summary>
/// Screen aspect ratios the UI cameras are laid out for.
/// </summary>
public static class AspectSize
{
	/// <summary>
	/// The tablet screen (4:3) that the 768 orthographic size fits.
	/// </summary>
	public const float NORMAL_ASPECT = 4f / 3f;

	/// <summary>
	/// How far an aspect may be from another and still count as the same.
	/// </summary>
	public const float EPSILON = 0.01f;
}
