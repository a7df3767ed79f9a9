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
