/*
 * Shows a collect notification above a castle once the coins gathered since the last collection
 * reach a quarter of the current cap, and removes it when they drop below that. Each frame it
 * rebuilds the fill time from the static LastCollect timestamp plus a four-hour window and sizes
 * coins through CastleCollectPopup's static AvailableCoins and MaxCoins. A click is passed on to
 * child buttons, whose handler SpawnPopup either opens the timer popup or collects at once. Update
 * sets under_min, which decides SpawnPopup's branch.
 */
using UnityEngine;
using System;

public class CastleCollect : MonoBehaviour {

	private UIButton m_SpawnedNotification;
	private UIButton m_SelfButton;
	private bool m_HiddenCheckDone;

	/// <summary>
	/// Static and also read by CastleCollectPopup.Awake; Update converts it again every frame, so a
	/// new value set elsewhere restarts the fill window here.
	/// </summary>
	public static int LastCollect = 0;
	private DateTime m_LastCollect = new DateTime(1970, 1, 1);
	private DateTime m_FullCollect = new DateTime(1970, 1, 1);
	public UIButton m_Castle;

	private const int HOURS_TILL_FULL = 4;
	private const int BASE_COINS = 370;
	private const int BATTLE_MULTIPLIER = 25;
	private const float BATTLE_EXPONENT = 0.81f;
	private DateTime m_LastSpawned = new DateTime(1970, 1, 1);
	/// <summary>
	/// Starts true, so a click before the first Update takes the popup branch rather than
	/// collecting.
	/// </summary>
	private bool under_min = true;

	private Hex parent_hex;
	// Use this for initialization
	private void Awake() {
		m_LastCollect = LastCollect.ToDateTime();
		m_FullCollect = m_LastCollect.AddHours(HOURS_TILL_FULL);

		m_SelfButton = gameObject.GetComponentInChildren<UIButton>();
		parent_hex = transform.parent.gameObject.GetComponent<Hex>();

	}
	
	// Update is called once per frame
	private void Update() {
		if (parent_hex != null){
			// The castle's hex keeps its flag and node hidden every frame, not just once.
			if (parent_hex.flag != null) parent_hex.flag.Hide(true);
			if (parent_hex.node != null) parent_hex.node.Hide(true);
		}
		// Latches true once the ShopTut preference reaches 1; it gates both spawning the
		// notification and forwarding clicks.
		if (!m_HiddenCheckDone && UserPrefKeys.GetInt("ShopTut", 0) >= 1) {
			m_HiddenCheckDone = true;
		}

		m_LastCollect = LastCollect.ToDateTime();
		m_FullCollect = m_LastCollect.AddHours(HOURS_TILL_FULL);

		if (m_SelfButton != null) {
			m_SelfButton.RenderCamera = Camera.main;
			m_SelfButton.SetCamera(Camera.main);			
		}

		if (m_SpawnedNotification != null) {
			m_SpawnedNotification.RenderCamera = Camera.main;
			m_SpawnedNotification.SetCamera(Camera.main);
		}
		
		TimeSpan time_to_min = m_FullCollect - System.DateTime.Now;

		// Example: with 1 hour left, percent = 1 - 1/4 = 0.75; after the full time it goes above
		// 1, and AvailableCoins clamps it to 0..1.
		float percent = 1f - (float)time_to_min.TotalHours / HOURS_TILL_FULL;

		int maxCoins = CastleCollectPopup.MaxCoins(BASE_COINS, BATTLE_MULTIPLIER, BATTLE_EXPONENT);
		// Quarter of the cap, truncated; a cap of 400 gives a minimum of 100.
		int MIN_COLLECT = (int)(maxCoins / 4f);


		if (CastleCollectPopup.AvailableCoins(percent, BASE_COINS, BATTLE_MULTIPLIER, BATTLE_EXPONENT) >= MIN_COLLECT) {
			under_min = false;
			// Only one notification exists at a time; the prefab is loaded only while none is
			// held.
			if (m_SpawnedNotification == null && m_HiddenCheckDone) {
				UnityEngine.Object notif = Resources.Load("prefabs/Menus/CastleCollectNotifButton");
				if (notif != null) {
					GameObject spawned = Instantiate(notif) as GameObject;
					if (spawned != null) {
						spawned.transform.parent = transform;
						spawned.transform.localPosition = new Vector3(0f, 40f, -3f);
						m_SpawnedNotification = spawned.GetComponentInChildren<UIButton>();

						if (m_SpawnedNotification != null) {
							// Points the notification button back at this component so its click
							// reaches the handler here.
							m_SpawnedNotification.scriptWithMethodToInvoke = this;

						}
					}

				}

			}

		}
		else {
			under_min = true;
			if (m_SpawnedNotification != null) {
				// Destroys the whole spawned object, not just the button component, so it can be
				// spawned again later.
				Destroy(m_SpawnedNotification.transform.gameObject);
				m_SpawnedNotification = null;
			}
		}
	}
	
	private void SpawnPopup() {
		// Ignores calls within one second of the last one, since a single click can reach this
		// through more than one child button.
		if ((System.DateTime.Now - m_LastSpawned).TotalSeconds > 1) {
			m_LastSpawned = System.DateTime.Now;
			// Below the minimum the popup with its countdown opens; at or above it the coins are
			// collected directly.
			if (under_min) {
				if (UserPrefKeys.GetInt("ShopTut", 0) >= 1) {
					UnityEngine.Object prefab = null;
					// RETINA and any unlisted quality use the same prefab; both phone qualities
					// share the iPhone variant.
					switch(statHold.RetinaQuality) {
					case statHold.Quality.RETINA:
						prefab = Resources.Load("prefabs/Menus/CastleCollectPopup");
						break;
					case statHold.Quality.PHONE:
						prefab = Resources.Load("IPhone/CastleCollectPopup_IPhone");
						break;
					case statHold.Quality.PHONE_NON_RETINA:
						prefab = Resources.Load("IPhone/CastleCollectPopup_IPhone");
						break;
					default:
						prefab = Resources.Load("prefabs/Menus/CastleCollectPopup");
						break;
					}
					if (prefab != null) {
						
						string name = "CastleCollectPopup";
						// The lookup by name, which is given to each spawned popup below, keeps a
						// second popup from opening while one exists.
						GameObject exists = GameObject.Find(name);
						if (exists == null){
							GameObject spawned = Instantiate(prefab) as GameObject;
							if (spawned != null) {
								
								spawned.name = name;
								HexworldMenuManager.Instance.putIntoGroup(spawned, 1);
								HexworldMenuManager.Instance.menuLocker = true;
							}
						}
						
					}
				}
			}
			else {
				CastleCollectPopup.Collect();
			}
		}
	}

	/// <summary>
	/// Forwarded only after the ShopTut check has latched; each child UIButton with a target script
	/// has its methodToInvoke called by name.
	/// </summary>
	void OnMouseUpAsButton() {
		if (m_HiddenCheckDone) {
			UIButton[] stuff = transform.GetComponentsInChildren<UIButton>();
			for (int i = 0; i < stuff.Length; i++) {
				if (stuff[i] != null && stuff[i].scriptWithMethodToInvoke != null) {
					stuff[i].scriptWithMethodToInvoke.Invoke(stuff[i].methodToInvoke, 0f);
				}
			}
		}
	}
	
}
