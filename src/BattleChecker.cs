/*
 * Guards a running battle against altered client values. BattleSetupDone snapshots each
 * character's id, class, max HP and team, and CheckValues later compares the live characters
 * against that snapshot and checks the game's time scale. Both methods do nothing unless
 * EventManager.GetEventID(22) is positive. Any mismatch goes through KickUser, which records the
 * issue and a before-to-after string and then loads the kick scene. BattleSetupDone must run
 * before CheckValues; otherwise bch stays null and only the time-scale check can take effect.
 */
using UnityEngine;
using System.Collections.Generic;
using taldavio.Battle.Helpers;
using taldavio.Battle.Characters;
public class BattleChecker
{
    /// <summary>
    /// Snapshot taken at setup; a live character matches an entry only when both id and classID
    /// agree, and both ids are positive.
    /// </summary>
    List<CharInfoHold> bch;
    /// <summary>
    /// Last seen HP per character id, for team 0 only; it is rebuilt empty on each setup.
    /// </summary>
    Dictionary<int, int> charHPsave;
    public BattleChecker()
    {
    
    }
    
    public void BattleSetupDone()
    {
        if(EventManager.GetEventID(22) <= 0){return;}
        List<taldavio.Battle.Interfaces.ICharacter> charList = BattleHelper.charManager.getAllCharsInBattle();
        charHPsave = new Dictionary<int, int>();
        if(charList != null){
            bch = new List<CharInfoHold>();
            // Each element is cast to Character, so an ICharacter of another concrete type throws
            // InvalidCastException.
            foreach(Character c in charList){
                bch.Add(new CharInfoHold(c.id, c.classID, c.attributes.MaxHP, c.getTeam().getTeamID()));
            }
        }
    }
    
    public void CheckValues()
    {
        if(EventManager.GetEventID(22) <= 0){return;}
        // For example, a scale of 4 kicks at once, while any scale of 3.5 or less passes.
        if(Time.timeScale > 3.5f){
            KickUser("speedupUsed", "max3 vs " + Time.timeScale);
            return;
        }
        List<taldavio.Battle.Interfaces.ICharacter> charList = BattleHelper.charManager.getAllCharsInBattle();
        if(charList != null && bch != null){
            foreach(Character c in charList){
                foreach(CharInfoHold i in bch){
                    if(c.id == i.id && c.classID == i.classID && c.id > 0 && i.id > 0){
                        if(c.getTeam().getTeamID() != i.teamID){
                            string compare = i.teamID + "_to_" + c.getTeam().getTeamID();
                            KickUser("teamChange", compare);
                            return;
                        }else if(c.team.teamID == 0){
                            // The one-point allowance means that with maxHP 100, coreHP 101 passes
                            // and 102 kicks.
                            if(c.coreHP > i.maxHP+1){
                                string compare = i.maxHP + "_to_" + c.coreHP;
                                KickUser("currHPChange", compare);
                                return;
                            }else{
                                if(!charHPsave.ContainsKey(c.id)){
                                    charHPsave.Add(c.id, c.coreHP);
                                }else{
                                    // The first sighting only records HP. Later, a rise of more
                                    // than 5 kicks: saved 50, then 55 passes and 56 kicks. This
                                    // branch does not return, so the new HP is still stored and
                                    // the scan goes on.
                                    if(c.coreHP > charHPsave[c.id]+5){
                                        string compare = charHPsave[c.id] + "_to_" + c.coreHP;
                                        KickUser("currHPChange", compare);
                                    }
                                    charHPsave[c.id] = c.coreHP;
                                }
                            }
                        }
                        
                    }
                }
            }
        }
    }
    
    void KickUser(string issue, string comparison)
    {
        Dictionary < string, object > hr = new Dictionary < string, object >();
        // battle_id is added only when a GUID is set; issue and change are always present.
        if(!string.IsNullOrEmpty(BattleLoadData.battleGUID)){
            hr.Add("battle_id", BattleLoadData.battleGUID);
        }
        hr.Add("issue", issue);
        hr.Add("change", comparison);
        A.addEvent("dataAltered", hr);
        DisconnectManager.LoadKickScene("Data discrepancy detected. A report has been sent.", 888);
    }
    
    class CharInfoHold
    {
        public int id, classID, maxHP, teamID;
        public CharInfoHold(int iid, int iclassID, int imaxhp, int iteamID)
        {
            id = iid;
            classID = iclassID;
            maxHP = imaxhp;
            teamID = iteamID;
        }
    }
}
