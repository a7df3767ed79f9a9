using UnityEngine;

/// <summary>
/// A short notice floating up from a hex on the map (for example gold collected): it rises for
/// lifeTime seconds, fading over the second half, and then removes itself.
/// </summary>
public class ScrollingNotify : MonoBehaviour
{
	public SpriteText txtWords;
	public float lifeTime = 2.5f;
	public float riseSpeed = 0.4f;

	private float timeLeft;
	private Color myColor = Color.white;

	public void Setup(string words, Color aColor)
	{
		myColor = aColor;
		timeLeft = lifeTime;
		if (txtWords != null)
		{
			txtWords.Text = words;
			txtWords.SetColor(aColor);
		}
	}

	void Update()
	{
		timeLeft -= Time.deltaTime;
		transform.localPosition += new Vector3(0f, riseSpeed * Time.deltaTime, 0f);

		if (txtWords != null && timeLeft < lifeTime / 2f)
		{
			float a = Mathf.Clamp01(timeLeft / (lifeTime / 2f));
			txtWords.SetColor(new Color(myColor.r, myColor.g, myColor.b, myColor.a * a));
		}

		if (timeLeft <= 0f)
		{
			Destroy(gameObject);
		}
	}
}
