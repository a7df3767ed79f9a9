/*
 * Shows a short message popup that destroys itself once lifeTime runs out in Update. The setup
 * variants colourize the head and body text and may record a category, which ShopPressed uses to
 * open either the unit-cap screen or a store page.
 */
using UnityEngine;

public class ErrorPopup : GameMenu {

	public SpriteText txtHead;
	public SpriteText txtBody;
	public UnityEngine.GameObject buttonOkay;
	
	/// <summary>
	/// Seconds left before Update destroys the popup.
	/// </summary>
	float lifeTime = 5.0f;
	
	string category;
	// Use this for initialization
	public void SetupStore (string head,string body,string cat) {
		SizeMe();
		txtHead.Text = HexworldMenuManager.ColorizeString(head);
		txtBody.Text = HexworldMenuManager.ColorizeString(body);
		
		category = cat;
	}
	
	/// <summary>
	/// Hides the okay button, so this variant relies on lifeTime running out to close.
	/// </summary>
	public void Setup(string head,string body){
		
		SizeMe();
		
		if(buttonOkay != null) {
			buttonOkay.SetActive(false);
		}
		txtHead.Text = HexworldMenuManager.ColorizeString(head);
		txtBody.Text = HexworldMenuManager.ColorizeString(body);
	}
	
	
	public void SetupUnitCapBoost(string head,string body) {
		SizeMe();
		txtHead.Text = HexworldMenuManager.ColorizeString(head);
		txtBody.Text = HexworldMenuManager.ColorizeString(body);
		category = "unitCapBoost";
	}
	
	void SizeMe() {
		// Only RETINA and NON_RETINA quality scale the popup by 1.5; other quality settings keep
		// its scale.
		if(statHold.RetinaQuality == statHold.Quality.RETINA || statHold.RetinaQuality == statHold.Quality.NON_RETINA) {
			this.gameObject.transform.localScale = new Vector3(1.5f,1.5f,1);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		lifeTime-=Time.deltaTime;
		
		if(lifeTime<=0) {
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
	
	void CloseMe() {
		UnityEngine.Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// Closes all menus and routes by category: "unitCapBoost" opens the character menu, and any
	/// other value is passed to the store menu as a store category.
	/// </summary>
	public void ShopPressed() {
		
		
		HexworldMenuManager.Instance.CloseAllMenus();
		if(category=="unitCapBoost") {
			D.LogWarning("oepning err pop");
			HexworldMenuManager.Instance.OpenAllCharMenu(50f,50f,1,AllCharMenu.subCharMenuType.unitCapBoost);
		}else{
			HexworldMenuManager.Instance.OpenStoreMenu(category,50f,50f,1);
		}
		UnityEngine.Object.Destroy(this.gameObject);
	}
}
