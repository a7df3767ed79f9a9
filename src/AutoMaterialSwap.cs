using UnityEngine;

/// <summary>
/// Puts the material that fits the display quality on this object's renderer: the low material on
/// non-retina screens, the full one elsewhere. A sprite that changes frame calls ForceSwap again.
/// </summary>
public class AutoMaterialSwap : MonoBehaviour
{
	public Material fullMaterial;
	public Material lowMaterial;

	void Start()
	{
		ForceSwap();
	}

	public void ForceSwap()
	{
		if (renderer == null)
		{
			return;
		}
		if (fullMaterial == null)
		{
			fullMaterial = renderer.sharedMaterial;
		}
		bool low = statHold.RetinaQuality == statHold.Quality.NON_RETINA || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA;
		if (low && lowMaterial != null)
		{
			renderer.sharedMaterial = lowMaterial;
		}
		else if (fullMaterial != null)
		{
			renderer.sharedMaterial = fullMaterial;
		}
	}
}
