// The start's scene table, standing in for the Unity scenes: scene name -> the project's MonoBehaviours that
// the scene's root objects carry ("Type", or "Object name=TypeA+TypeB", a type with its inspector values as
// "Type{field=value;ref=@Object}"). Types are looked up by name when the scene loads, so an entry whose class
// is not in the build yet is logged and skipped.
using StandIn;

public static class Scenes
{
    public static void Install()
    {
        // The boot: the versions are the values that the scene's inspector gives PreStart.
        Engine.AddScene("PreStart", "PreStart{currentVersion=1.0;externalVersion=1.0}");
        Engine.AddScene("startScene", "StartSceneManager");
        // The login path: connect, log in, and the scenes a failed or lost connection leads to. The
        // SFSManager of these scenes does not check the connection on waking: each handles a missing one.
        Engine.AddScene("ConnectingScene", "SFSManager=SFSManager{checkIfConnectedOnAwake=false}", "ConnectionManager{sfsManager=@SFSManager}");
        Engine.AddScene("loginScreenTest", "SFSManager=SFSManager{checkIfConnectedOnAwake=false}", "UICamera=Camera", "loginAlt{sfsManager=@SFSManager}");
        Engine.AddScene("betweenConnect", "SFSManager=SFSManager{checkIfConnectedOnAwake=false}", "connectionCheck{sfsManager=@SFSManager}");
        Engine.AddScene("BattleOverError", "SFSManager=SFSManager{checkIfConnectedOnAwake=false}", "BattleOverHelper");
        Engine.AddScene("connFail", "SFSManager=SFSManager{checkIfConnectedOnAwake=false}", "RetryButton=connFailButt+UIButton{methodToInvoke=RetryPressed;scriptWithMethodToInvoke=@RetryButton}");
        Engine.AddScene("KickScene", "KickScene");
        Engine.AddScene("mockBattle", "TestBattleSceneManager", "UICamera=Camera", "UImanager=UIManager", "Canvas=Canvas");
        // The battle: its map object stands ready in the scene (tiles and heights come from the map's file).
        Engine.AddScene("battleScene", "map=GameMap", "BattleManager{preloadedMap=@map}", "Main Camera=Camera", "UICamera=Camera", "UImanager=UIManager", "Canvas=Canvas");
        Engine.AddScene("BattleReward", "BattleRewardManager", "UICamera=Camera", "UImanager=UIManager", "Canvas=Canvas");
    }
}
