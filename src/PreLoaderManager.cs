/*
 * Runs once when the loader scene starts. It looks up the map and character data named in
 * BattleLoadData, then loads the action effect prefab of the attack, crit and listed skills of
 * each imported character, plus the empty effect. Last, it switches to the battle scene.
 */
using UnityEngine;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using Database;
using System.Linq;
public class PreLoaderManager : MonoBehaviour
{
    public PreLoaderManager()
    {
    }

    // Use this for initialization
    void Start()
    {
        preloadMap();
        preloadChars();
        preloadAllSkills();
        Resources.Load("Battle/Prefabs/Effects/EmptyEffect");
        // The scene switch comes last, so all the Resources.Load calls above have already run.
        Application.LoadLevel("battleScene");
    }

    private void preloadAllSkills()
    {
        foreach (ICharacter c in BattleLoadData.importChars) //from local cuz preloading is important
        {
            Unit_ExternalData ex = Unit_ExternalDataDB.getData(c.getExternalDataID());
            preloadSkill(c.getAttackSkill());
            preloadSkill(c.getCritSkill());

            foreach (taldavio.Skills.Skill s in c.getSkills())
            {

                preloadSkill(s);
            }
        }
    }

    private void preloadSkill(taldavio.Skills.Skill s)
    {
        // A null skill from any of the three sources is skipped instead of building a path from
        // it.
        if (s == null) return; 
        Resources.Load("Battle/Prefabs/Effects/" + s.actionEffect);
    }

    private void preloadChars()
    {
        foreach (ICharacter c in BattleLoadData.importChars) //from local cuz preloading is important
        {
            Unit_ExternalData ex = Unit_ExternalDataDB.getData(c.getExternalDataID());
        }
    }
    private void preloadMap()
    {
        Unit_ExternalData ex = Unit_ExternalDataDB.getData(BattleLoadData.mapID);
        Database.Map m = MapDB.getData(BattleLoadData.mapID);
    }
}
