// The start's scene table, standing in for the Unity scenes: scene name -> the project's MonoBehaviours that
// the scene's root objects carry ("Type", or "Object name=TypeA+TypeB"). Types are looked up by name when the
// scene loads, so an entry whose class is not in the build yet is logged and skipped.
using StandIn;

public static class Scenes
{
    public static void Install()
    {
        Engine.AddScene("PreStart", "PreStart");
        Engine.AddScene("startScene", "StartSceneManager");
        Engine.AddScene("mockBattle", "TestBattleSceneManager", "UICamera=Camera", "Canvas=Canvas");
        Engine.AddScene("battleScene", "BattleManager", "Main Camera=Camera", "UICamera=Camera", "Canvas=Canvas");
        Engine.AddScene("BattleReward", "BattleRewardManager", "UICamera=Camera", "Canvas=Canvas");
    }
}
