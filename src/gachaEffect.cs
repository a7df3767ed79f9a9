/*
 * StartEffect shakes the UI, plays a sound and shows effectObj; after 0.8 seconds Update hides it
 * and sends EffectComplete to the SetParent component, if one is set.
 */
using UnityEngine;

public class gachaEffect : MonoBehaviour 
{
	public Animation planeBlue;
	public GameObject effectObj;
	public Component parMenu;
	/// <summary>
	/// A negative value means idle; Update advances it only after StartEffect resets it to zero.
	/// </summary>
	float timer = -10.0f;
	void Awake()
	{
		effectObj.SetActive(false);
	}

	void Update()
	{
		if(timer >= 0.0f)
		{
			timer += Time.deltaTime;
			if(timer > 0.8f)
			{
				timer = -10.0f;
				effectObj.SetActive(false);
				if(parMenu != null)
				{
					parMenu.SendMessage("EffectComplete");
				}
			}
		}
	}

	public void SetParent(Component g)
	{
		parMenu = g;
	}
	public void StartEffect()
	{
		HexWorldMainManager.Instance.UIref.StartShake(0.2f,20);
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.gen_boost));
		timer = 0.0f;
		effectObj.SetActive(true);
		planeBlue.Play();
	}
}
