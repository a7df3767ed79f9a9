/*
 * Keeps process-wide integer-keyed counters whose constants name tutorial steps. KeyManager is a
 * lazily created singleton holding a dictionary from id to GameKey. giveKey either creates an
 * entry with quantity 1 or increments an existing one. hasKey tests for presence, and clearAllKeys
 * swaps in an empty dictionary.
 */
using System.Collections.Generic;

using taldavio.Battle.Helpers;


namespace taldavio.Battle.Keys{
/// <summary>
/// An id paired with a count. The one-argument constructor starts the count at 1.
/// </summary>
public class GameKey{
	
	public int id;
	public int quantity;
	
	public GameKey(int id){
		
		this.id = id;
		quantity = 1;		
		
	}
	
	public GameKey(int id, int quantity){
		
		this.id = id;
		this.quantity = quantity;
			
		
	}
	
}





public class KeyManager{
	
	
	/// <summary>
	/// Public, so callers can edit entries directly. clearAllKeys replaces this dictionary instead
	/// of emptying it, so a reference taken earlier keeps the old entries.
	/// </summary>
	public Dictionary<int,GameKey> keys;
	
	// Tutorial step keys: the first battle tutorial's (TutorialManager) from 100, the third's
	// (Tutorial3) from 300, clear of the key numbers that Tutorial1 and Tutorial2 use.
	public const int key_holdLine = 100;
	public const int key_showedPowerPotionText = 101;
	public const int key_showPowerPotionSelected = 102;
	public const int key_charClicked = 103;
	public const int key_justEndedTurn = 104;
	public const int key_pauseOnGuyMoveSelected = 105;
	public const int key_P5ClosedMouseDown = 106;
	public const int key_unlockGuy = 107;
	public const int key_rotateVertical = 108;
	public const int key_healSelected = 109;
	public const int key_showedSkillTutPPotion = 110;
	public const int key_justMoved = 111;
	public const int key_showedHealMenu = 112;
	public const int key_showedSkill = 113;
	public const int key_showWarriorHealthPotionText = 114;
	public const int key_tut3_guard_cat_selected_for_move = 300;
	public const int key_tut3_guard_cat_on_valid_tile = 301;
	public const int key_tut3_archer_selected_for_move = 302;
	public const int key_tut3_archer_on_valid_tile = 303;
	public const int key_tut3_hero_selected_for_move = 304;
	public const int key_tut3_hero_tile_selected_for_move = 305;
	public const int key_tut3_auto_give_limit = 306;
	public const int key_tut3_move_arrow_shown = 307;
	public const int key_tut3_lions_roar_selected = 308;
	public const int key_tut3_hero_selected_for_limit_break = 309;
	public const int key_tut3_first_turn_done = 310;
	public const int key_tut3_initial_guard_cat_show = 311;
	
	private KeyManager(){
		
		keys = new System.Collections.Generic.Dictionary<int, GameKey>();
		
	}
	
	private static KeyManager instance;
	/// <summary>
	/// Built on first access; the private constructor keeps other code from making more instances.
	/// </summary>
	public static KeyManager Instance {
		
		get{
			
				if(instance == null){
					
					instance = new KeyManager();
					
					
				}
				return instance;
			}
	}
	
	
	
	/// <summary>
	/// Tests presence only, so a key counts whatever its quantity.
	/// </summary>
	public bool hasKey(int keyID){
		
		if(keys.ContainsKey(keyID)){
			
			return true;
		}
		
		return false;
		
	}
	
	/// <summary>
	/// The first giveKey(101) stores a GameKey(101) with quantity 1. A second call raises it to 2
	/// and returns the same object.
	/// </summary>
	public GameKey giveKey(int keyID){
		
		GameKey gameKey = null;
		
		keys.TryGetValue(keyID, out gameKey);
		
		if(gameKey == null){
			
			gameKey = new GameKey(keyID);
			
		}else{
			
			gameKey.quantity++;
			
		}
		
		// Only a newly made key is added. An existing one is already stored and was changed in
		// place.
		if(!keys.ContainsKey(keyID)){
			
			keys.Add(keyID, gameKey);
			
		}
		
		return gameKey;
	}
	
	public void clearAllKeys(){
		
		keys = new System.Collections.Generic.Dictionary<int, GameKey>();
		
	}
	
}
}
