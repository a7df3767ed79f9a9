/*
 * Popup that counts down to the castle's full time, shows the coins gathered so far, the cap and a
 * progress bar, and enables its collect button once any coins are available. Its static
 * AvailableCoins and MaxCoins also drive CastleCollect's notification threshold. The timestamps
 * are read only in Awake, so an open popup does not follow later changes to
 * CastleCollect.LastCollect. CollectPressed asks the server to collect and destroys the popup.
 */
using UnityEngine;
using System;

public class CastleCollectPopup : MonoBehaviour {
	public SpriteText m_ST_Hours;
	public SpriteText m_ST_Hours_txt;
	public SpriteText m_ST_Minutes;
	public SpriteText m_ST_Minutes_txt;
	public SpriteText m_ST_Seconds;
	public SpriteText m_ST_Seconds_txt;
	
	public SpriteText m_CoinCount;
	
	public window m_TimerBacking;
	
	private DateTime m_LastCollect = new DateTime(1970, 1, 1);
	private DateTime m_FullCollect = new DateTime(1970, 1, 1);

	public float m_HoursTillFull = 4f;
	public float m_BaseCoins = 370f;
	public float m_BattleMultiplier = 25f;
	public float m_BattleExponent = 0.81f;
	/// <summary>
	/// Caps the won-battle count used in MaxCoins, so the cap stops growing past this many wins.
	/// </summary>
	public static int pveWonCap = 398;
	
	public UIButton m_CollectButton;
	public SpriteText m_CollectText;
	public PackedSprite m_CollectIcon;
	/// <summary>
	/// Holds the whole-number result of AvailableCoins each frame; CollectPressed and the button
	/// dimming both test it against zero.
	/// </summary>
	private float m_RewardWithoutRoundingNearest10;
	private bool m_ButtonActive;
	
	public UIProgressBar m_ProgressBar;
	public SpriteText m_CoinMax;
	public SpriteText m_CoinCurrent;

	private void Awake() {
		m_LastCollect = CastleCollect.LastCollect.ToDateTime();
		m_FullCollect = m_LastCollect.AddHours(m_HoursTillFull);

		// The collect controls start at 0.25 alpha, matching m_ButtonActive starting false.
		m_CollectButton.SetColor(new Color(m_CollectButton.Color.r, m_CollectButton.Color.g, m_CollectButton.Color.b, 0.25f));
		m_CollectText.SetColor(new Color(m_CollectText.Color.r, m_CollectText.Color.g, m_CollectText.Color.b, 0.25f));
		m_CollectIcon.SetColor(new Color(m_CollectIcon.Color.r, m_CollectIcon.Color.g, m_CollectIcon.Color.b, 0.25f));  
		
	}
	private void CloseMe() {
		HexworldMenuManager.Instance.CloseAllMenus();
	}
	
	private void Update() {
		TimeSpan time = m_FullCollect - System.DateTime.Now;
		
		// The cast truncates, so the hours field shows only while at least one full hour remains;
		// minutes and seconds below follow the same rule.
		if ((int)time.TotalHours > 0) {
			m_ST_Hours_txt.Text = "Hours";
			m_ST_Hours.Text = time.Hours + "";
		}
		else {
			m_ST_Hours_txt.Text = string.Empty;
			m_ST_Hours.Text = string.Empty;
		}
		
		if ((int)time.TotalMinutes > 0) {
			m_ST_Minutes_txt.Text = "Minutes";
			m_ST_Minutes.Text = time.Minutes + "";
		}
		else {
			m_ST_Minutes_txt.Text = string.Empty;
			m_ST_Minutes.Text = string.Empty;
		}
		
		if ((int)time.TotalSeconds > 0) {
			m_ST_Seconds_txt.Text = "Seconds";
			m_ST_Seconds.Text = time.Seconds + "";
		}
		else {
			m_ST_Seconds_txt.Text = string.Empty;
			m_ST_Seconds.Text = string.Empty;
		}
		
		// Once the full time has passed, this message takes the seconds label's place.
		if (time.TotalSeconds <= 0) {
			m_ST_Seconds_txt.Text = "Collect your coins NOW!";
		}

		if (m_CoinCount != null) {
			
			// Same formula as CastleCollect; the progress bar gets this value unclamped, while
			// AvailableCoins clamps its own copy.
			float percent = 1f - (float)time.TotalHours / m_HoursTillFull;

			m_RewardWithoutRoundingNearest10 = AvailableCoins(percent, m_BaseCoins, m_BattleMultiplier, m_BattleExponent);
			// Zero coins leaves the count blank instead of showing 0.
			if (m_RewardWithoutRoundingNearest10 > 0) {
				m_CoinCount.Text = m_RewardWithoutRoundingNearest10 + "";
			}
			else {
				m_CoinCount.Text = string.Empty;
			}

			if (m_ProgressBar != null) {
				m_ProgressBar.Value = percent;
			}
			
			if (m_CoinMax != null) {
				m_CoinMax.Text = "MAX " + MaxCoins(m_BaseCoins, m_BattleMultiplier, m_BattleExponent);
			}
			
			if (m_CoinCurrent != null) {
				m_CoinCurrent.Text = m_RewardWithoutRoundingNearest10+ "";
			}

			
		}
		
		if (m_TimerBacking != null) {
			float totalWidth = 0;
			if (m_ST_Hours.Text.Length > 0) {
				totalWidth += m_ST_Hours.TotalWidth;
			}
			if (m_ST_Hours_txt.Text.Length > 0) {
				totalWidth += m_ST_Hours_txt.TotalWidth;
			}
			if (m_ST_Minutes.Text.Length > 0) {
				totalWidth += m_ST_Minutes.TotalWidth;
			}
			if (m_ST_Minutes_txt.Text.Length > 0) {
				totalWidth += m_ST_Minutes_txt.TotalWidth;
			}
			if (m_ST_Seconds.Text.Length > 0) {
				totalWidth += m_ST_Seconds.TotalWidth;
			}
			if (m_ST_Seconds_txt.Text.Length > 0) {
				totalWidth += m_ST_Seconds_txt.TotalWidth;
			}
			
			// The backing spans only the non-empty labels plus 70 units of padding.
			m_TimerBacking.m_Width = totalWidth + 70f;
			m_TimerBacking.Refresh();
		}
		
		// Alpha is changed only on transitions, tracked by m_ButtonActive, rather than every
		// frame.
		if (m_RewardWithoutRoundingNearest10 > 0) {
			if (!m_ButtonActive) {
				m_CollectButton.SetColor(new Color(m_CollectButton.Color.r, m_CollectButton.Color.g, m_CollectButton.Color.b, 1f));
				m_CollectText.SetColor(new Color(m_CollectText.Color.r, m_CollectText.Color.g, m_CollectText.Color.b, 1f));
				m_CollectIcon.SetColor(new Color(m_CollectIcon.Color.r, m_CollectIcon.Color.g, m_CollectIcon.Color.b, 1f));
				m_ButtonActive = true;
			}
		}
		else {
			
			if (m_ButtonActive) {
				m_CollectButton.SetColor(new Color(m_CollectButton.Color.r, m_CollectButton.Color.g, m_CollectButton.Color.b, 0.25f));
				m_CollectText.SetColor(new Color(m_CollectText.Color.r, m_CollectText.Color.g, m_CollectText.Color.b, 0.25f));
				m_CollectIcon.SetColor(new Color(m_CollectIcon.Color.r, m_CollectIcon.Color.g, m_CollectIcon.Color.b, 0.25f));  
				m_ButtonActive = false;
			}
		}
		
	}
	
	private void CollectPressed() {
		// A press while nothing is available does nothing, matching the dimmed button.
		if (m_RewardWithoutRoundingNearest10 > 0) {
			Collect();
			transform.parent = null;
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Clamps percent to 0..1 and truncates; with percent 0.75 and a cap of 400 this returns 300.
	/// </summary>
	public static int AvailableCoins(float percent, float base_coins, float battle_multiplier, float battle_exponent) {
		if (percent < 0) {
			percent = 0;
		}

		if (percent > 1) {
			percent = 1;
		}

		int maxCoins = MaxCoins(base_coins, battle_multiplier, battle_exponent);

		int availableCoins = (int)(maxCoins * percent);

		return availableCoins;
	}

	/// <summary>
	/// Example with 4 wins and the defaults: 4 * 25 = 100, 100^0.81 ≈ 41.69, 370 + 41.69 truncates
	/// to 411, which Nearest10 then rounds.
	/// </summary>
	public static int MaxCoins(float base_coins, float battle_multiplier, float battle_exponent) {
		int num_pve = PlayerData.GetInt("num_pve_won", 0);

		if (num_pve > pveWonCap) {
			num_pve = pveWonCap;
		}

		return ((int)(base_coins + Mathf.Pow(num_pve * battle_multiplier, battle_exponent))).Nearest10();
	}

	public static void Collect() {
		// Only sends the request to the server; LastCollect is not changed here.
		ServerManager.Instance.CollectCastleGold();
		
	}
}
