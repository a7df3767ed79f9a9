/*
 * A store hub menu whose buttons each play the same click sound and then ask the menu manager to
 * open one store section by a category key. At start the cancel button is pointed at the UI
 * object's BackToMain method, and a backdrop click destroys the whole menu.
 */
using UnityEngine;

public class StoreFront : GameMenu
{
    public UIButton cancelButt;

	
	/////////////////////////////////////////////////
	// Use this for initialization
	void Start () {
        // If either reference is missing, the button keeps whatever target it already had.
        if(cancelButt != null && HexWorldMainManager.Instance.UIref != null)
        {
            cancelButt.scriptWithMethodToInvoke = HexWorldMainManager.Instance.UIref;
            // The button calls this by name, so the string must match a method on the assigned
            // object.
            cancelButt.methodToInvoke = "BackToMain";   
        }
	}
    
	
	public void Setup()
	{
		// This runs only when a caller invokes Setup, not from Start, so the backdrop is absent
		// until then.
		Backdrop.make(gameObject, this, Backdrop.MultiplayerMenu);
	}
	
	/////////////////////////////////////////////////
	public void OpenHeroProgress()
	{
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_1);
		HexworldMenuManager.Instance.OpenClassesMenu();
	}
	
	/////////////////////////////////////////////////
	public void HeroPressed()
	{
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_1);
		// The four store handlers differ only in the category key; the three numbers after it are
		// the same in each.
		HexworldMenuManager.Instance.OpenStoreMenu("hero", 20,54, 1);
	}
	
	/////////////////////////////////////////////////
	public void GearPressed()
	{
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_1);
		HexworldMenuManager.Instance.OpenStoreMenu("hot", 20,54, 1);
		
	}
	
	/////////////////////////////////////////////////
	public void StonesPressed()
	{
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_1);
		HexworldMenuManager.Instance.OpenStoreMenu("item", 20,54, 1);
	}
	
	/////////////////////////////////////////////////
	public void VaultPressed()
	{
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_1);
		HexworldMenuManager.Instance.OpenStoreMenu("vault", 20,54, 1);
	}
	
	/////////////////////////////////////////////////
	public void backdropClicked()
	{
		// Removes the whole menu object, not just this component.
		Destroy(this.gameObject);
	}
}
