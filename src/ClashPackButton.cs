/*
 * Shows the current event store's remaining time as number/unit text pairs and opens the event
 * gacha menu when pressed. Start clears every text and hides the object when no event store object
 * exists; otherwise it reads the remaining seconds. Update subtracts frame time every frame but
 * rewrites the texts only about once a second.
 */
using UnityEngine;

public class ClashPackButton : MonoBehaviour
{
	public SpriteText txtD;
	public SpriteText txtD1;
	public SpriteText txtH;
	public SpriteText txtH1;
	public SpriteText txtM;
	public SpriteText txtM1;
	public SpriteText txtS;
	public SpriteText txtS1;
	private double timeleft;
	private float tickUpdate;
	
	public void Start()
	{
		this.txtD.Text = string.Empty;
		this.txtD1.Text = string.Empty;
		this.txtH.Text = string.Empty;
		this.txtH1.Text = string.Empty;
		this.txtM.Text = string.Empty;
		this.txtM1.Text = string.Empty;
		this.txtS.Text = string.Empty;
		this.txtS1.Text = string.Empty;
		if (EventManager.GetEventStoreObject() == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		EventManager.EventObject eventStoreObject = EventManager.GetEventStoreObject();
		// Remaining time is read once; after that it is tracked locally from frame times.
		this.timeleft = (double)EventManager.GetTimeRemaining(eventStoreObject.type);
	}

	public void Update()
	{
		this.tickUpdate += Time.deltaTime;
		// The countdown stops once timeleft reaches zero or below.
		if (this.timeleft > 0.0)
		{
			this.timeleft -= (double)Time.deltaTime;
		}
		// At most two units are written per tick: days and hours, hours and minutes, minutes and
		// seconds, or seconds alone. Each branch blanks only the pair just above it.
		if (this.tickUpdate >= 1f)
		{
			// Fractional seconds are dropped by the int cast before splitting.
			TimeString timerStringPeices = statHold.GetTimerStringPeices((int)this.timeleft);
			if (timerStringPeices.day > 0)
			{
				this.txtD.Text = timerStringPeices.day.ToString();
				this.txtD1.Text = "D";
				if (timerStringPeices.hour >= 0)
				{
					this.txtH.Text = timerStringPeices.hour.ToString();
					this.txtH1.Text = "H";
				}
			}
			else if (timerStringPeices.hour > 0)
			{
				this.txtD.Text = string.Empty;
				this.txtD1.Text = string.Empty;
				this.txtH.Text = timerStringPeices.hour.ToString();
				this.txtH1.Text = "H";
				if (timerStringPeices.min >= 0)
				{
					this.txtM.Text = timerStringPeices.min.ToString();
					this.txtM1.Text = "M";
				}
			}
			else if (timerStringPeices.min > 0)
			{
				this.txtH.Text = string.Empty;
				this.txtH1.Text = string.Empty;
				this.txtM.Text = timerStringPeices.min.ToString();
				this.txtM1.Text = "M";
				if (timerStringPeices.sec >= 0)
				{
					this.txtS.Text = timerStringPeices.sec.ToString();
					this.txtS1.Text = "S";
				}
			}
			else if (timerStringPeices.sec >= 0)
			{
				this.txtS.Text = timerStringPeices.sec.ToString();
				this.txtS1.Text = "S";
			}
			this.tickUpdate = 0f;
		}
	}

	public void ButtPressed()
	{
		// Opens the gacha menu through the shared menu manager instance.
		HexworldMenuManager.Instance.OpenEventGachaMenu();
	}
}
