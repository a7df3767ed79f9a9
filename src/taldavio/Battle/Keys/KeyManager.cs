using System.Collections.Generic;

using taldavio.Battle.Helpers;


namespace taldavio.Battle.Keys{
/// <summary>
/// Quantity defaults to one.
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





/// <summary>
/// Lazily created singleton holding collected keys by id.
/// </summary>
public class KeyManager{
	
	/// <summary>
	/// Keys of the scripted battles' steps. Key 0 marks the battle set up; the first two tutorials
	/// use 0 to 10 and 31 to 45 directly.
	/// </summary>
	public const int key_P5ClosedMouseDown = 11;
	public const int key_charClicked = 12;
	public const int key_healSelected = 13;
	public const int key_holdLine = 14;
	public const int key_justEndedTurn = 15;
	public const int key_justMoved = 16;
	public const int key_pauseOnGuyMoveSelected = 17;
	public const int key_rotateVertical = 18;
	public const int key_showPowerPotionSelected = 19;
	public const int key_showWarriorHealthPotionText = 20;
	public const int key_showedHealMenu = 21;
	public const int key_showedPowerPotionText = 22;
	public const int key_showedSkill = 23;
	public const int key_showedSkillTutPPotion = 24;
	public const int key_unlockGuy = 25;
	public const int key_tut3_archer_on_valid_tile = 60;
	public const int key_tut3_archer_selected_for_move = 61;
	public const int key_tut3_auto_give_limit = 62;
	public const int key_tut3_first_turn_done = 63;
	public const int key_tut3_guard_cat_on_valid_tile = 64;
	public const int key_tut3_guard_cat_selected_for_move = 65;
	public const int key_tut3_hero_selected_for_limit_break = 66;
	public const int key_tut3_hero_selected_for_move = 67;
	public const int key_tut3_hero_tile_selected_for_move = 68;
	public const int key_tut3_initial_guard_cat_show = 69;
	public const int key_tut3_lions_roar_selected = 70;
	public const int key_tut3_move_arrow_shown = 71;
	
	
	
	public Dictionary<int,GameKey> keys;
	
	private KeyManager(){
		
		keys = new System.Collections.Generic.Dictionary<int, GameKey>();
		
	}
	
	private static KeyManager instance;
	public static KeyManager Instance {
		
		get{
			
				if(instance == null){
					
					instance = new KeyManager();
					
					
				}
				return instance;
			}
	}
	
	
	
	public bool hasKey(int keyID){
		
		if(keys.ContainsKey(keyID)){
			
			return true;
		}
		
		return false;
		
	}
	
	/// <summary>
	/// The first give stores a new key with quantity 1. Later gives increment that stored key,
	/// which is returned either way.
	/// </summary>
	public GameKey giveKey(int keyID){
		
		GameKey gameKey = null;
		
		keys.TryGetValue(keyID, out gameKey);
		
		if(gameKey == null){
			
			gameKey = new GameKey(keyID);
			
		}else{
			
			gameKey.quantity++;
			
		}
		
		if(!keys.ContainsKey(keyID)){
			
			keys.Add(keyID, gameKey);
			
		}
		
		return gameKey;
	}
	
	/// <summary>
	/// Replaces the dictionary, so GameKey references handed out earlier are no longer tracked.
	/// </summary>
	public void clearAllKeys(){
		
		keys = new System.Collections.Generic.Dictionary<int, GameKey>();
		
	}
	
}
}
