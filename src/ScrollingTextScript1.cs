using UnityEngine;

/// <summary>
/// Text that rises over a menu and fades (a reward or a warning): it travels yDist over its life,
/// stops rising once fadePercent of its life is left, fades out from there, and is removed at the
/// end. The menu version of ScrollingTextScript: it does not turn to face the battle camera.
/// </summary>
public class ScrollingTextScript1 : MonoBehaviour
{
	public SpriteText myTxt;
	public PackedSprite ps;

	public float lifetime;
	public int fadePercent = 45;

	private float holdLife;
	private float yPerSecond;
	private Color origColor;

	void Start()
	{
		if (ps != null && string.IsNullOrEmpty(icon))
		{
			ps.Hide(true);
		}
	}

	private string icon;

	/// <summary>
	/// fadeAt is the percent of life left when the fade starts; -1 keeps 45.
	/// </summary>
	public void SetText(string txt, float charSize, Color c, float life, float yDist, string icon, int fadeAt = -1)
	{
		lifetime = life;
		holdLife = life;
		origColor = c;
		this.icon = icon;
		yPerSecond = life > 0 ? yDist / life : 0f;
		fadePercent = fadeAt >= 0 ? fadeAt : 45;

		myTxt.Text = txt;
		myTxt.SetColor(c);
		myTxt.SetCharacterSize(charSize);

		if (ps != null)
		{
			if (string.IsNullOrEmpty(icon))
			{
				ps.Hide(true);
			}
			else
			{
				ps.Hide(false);
				// Icons other than these four show the sprite without choosing a frame.
				if (icon == "crit")
				{
					ps.PlayAnim(0);
				}
				else if (icon == "magic")
				{
					ps.PlayAnim(1);
				}
				else if (icon == "block")
				{
					ps.PlayAnim(2);
				}
				else if (icon == "dodge")
				{
					ps.PlayAnim(3);
				}
			}
		}
	}

	void Update()
	{
		// A zero life never moves or ends.
		if (holdLife <= 0)
		{
			return;
		}
		lifetime -= Time.deltaTime;
		float leftPercent = lifetime / holdLife * 100f;

		if (leftPercent >= fadePercent)
		{
			transform.position += new Vector3(0f, yPerSecond * Time.deltaTime, 0f);
		}
		else
		{
			// Alpha goes from full at the fade point to zero at the end of life.
			float a = fadePercent > 0 ? Mathf.Clamp01(leftPercent / fadePercent) : 0f;
			myTxt.SetColor(new Color(origColor.r, origColor.g, origColor.b, origColor.a * a));
		}

		if (lifetime <= 0)
		{
			// The script sits on a child of the object the menu manager made; that object goes.
			GameObject holder = transform.parent != null ? transform.parent.gameObject : gameObject;
			Destroy(holder);
		}
	}
}
