/*
 * Fills a combat stats panel for one character. Each base attribute is shown as its raw value,
 * followed by a green or red difference to the character's current value. The effects text lists
 * each status that PassiveManager reports, many with a remaining-turn count from TurnsLeftString.
 * Setup uses the state machine's current character when none is passed, and also shows the class
 * description from classDB.
 */
using UnityEngine;
using System.Collections.Generic;
using taldavio.Battle.Characters;
using taldavio.Battle.Actions;
using Database;
using taldavio.Battle.Helpers;

public class UI46_CombatStats : MonoBehaviour
{

    /// <summary>
    /// Raw values for attack, defence, skill and magic defence; Setup appends a signed difference
    /// to each.
    /// </summary>
    public SpriteText txtstat_att;
    public SpriteText txtstat_def;
    public SpriteText txtstat_skl;
    public SpriteText txtstat_mag;
    public SpriteText txtstat_acc;
    public SpriteText txtstat_dodg;
    public SpriteText txtstat_crit;
    public SpriteText txtEffects;
    public SpriteText txtDesc;

    /// <summary>
    /// Container for the effects text; Setup deactivates it when no status applies, and nothing in
    /// this class activates it again.
    /// </summary>
    public GameObject combatStats_status;

    /// <summary>
    /// Passing null (the default) shows the character whose turn it currently is; if that is also
    /// null, an error is logged and no field changes.
    /// </summary>
    public void Setup(Character c = null)
    {
        if (c == null)
        {
            c = BattleHelper.stateMachine.getCurrentChar();
        }
        if (c == null)
        {
            D.LogError("no current char selected");
            return;
        }

        CharAttributes att = c.getAttributes();

        // A character without attributes leaves the panel as it was.
        if (att == null) { return; }

        // Aim, Dodge and Crit are fractions here; multiplying by 100 and flooring gives whole
        // percents, e.g. Aim 0.257 gives 25.
        float acc = Mathf.Floor(att.Aim * 100);
        float dodge = Mathf.Floor(att.Dodge * 100);
        float crit = Mathf.Floor(att.Crit * 100);

        // The shown base percent is the raw attribute plus one, so a raw Aim of 19 shows as 20%.
        int startAcc = att.GetRawAttribute("Aim") + 1;
        int startDodg = att.GetRawAttribute("Dodge") + 1;
        int startCrit = att.GetRawAttribute("Crit") + 1; 

        txtstat_att.Text = att.GetRawAttribute("Att").ToString();
        txtstat_def.Text = att.GetRawAttribute("Def").ToString();
        txtstat_skl.Text = att.GetRawAttribute("Skill").ToString();
        txtstat_mag.Text = att.GetRawAttribute("MagDef").ToString();
        txtstat_acc.Text = startAcc + "%";
        txtstat_dodg.Text = startDodg + "%";
        txtstat_crit.Text = startCrit + "%";

        // Each difference is current minus raw; for the percent stats it is the floored current
        // percent minus the plus-one base, so Aim 0.25 with raw Aim 19 gives 25 - 20 = +5.
        int attDisp = (att.Att - att.GetRawAttribute("Att"));
        int defDisp = (att.Def - att.GetRawAttribute("Def"));
        int sklDisp = (att.Skill - att.GetRawAttribute("Skill"));
        int magDisp = (att.MagicDef - att.GetRawAttribute("MagDef"));
        int accDisp = (int)acc - startAcc;
        int dodgDisp = (int)dodge - startDodg;
        int critDisp = (int)crit - startCrit;

        // A positive difference adds the color's string form and " +n" after the value; a zero
        // difference adds nothing.
        if (attDisp > 0) { txtstat_att.Text += Color.green + " +" + attDisp; }
        if (defDisp > 0) { txtstat_def.Text += Color.green + " +" + defDisp; }
        if (sklDisp > 0) { txtstat_skl.Text += Color.green + " +" + sklDisp; }
        if (magDisp > 0) { txtstat_mag.Text += Color.green + " +" + magDisp; }
        if (accDisp > 0) { txtstat_acc.Text += Color.green + " +" + accDisp; }
        if (dodgDisp > 0) { txtstat_dodg.Text += Color.green + " +" + dodgDisp; }
        if (critDisp > 0) { txtstat_crit.Text += Color.green + " +" + critDisp; }

        // Negative numbers already carry their minus sign, so only a space goes before them.
        if (attDisp < 0) { txtstat_att.Text += Color.red + " " + attDisp; }
        if (defDisp < 0) { txtstat_def.Text += Color.red + " " + defDisp; }
        if (sklDisp < 0) { txtstat_skl.Text += Color.red + " " + sklDisp; }
        if (magDisp < 0) { txtstat_mag.Text += Color.red + " " + magDisp; }
        if (accDisp < 0) { txtstat_acc.Text += Color.red + " " + accDisp; }
        if (dodgDisp < 0) { txtstat_dodg.Text += Color.red + " " + dodgDisp; }
        if (critDisp < 0) { txtstat_crit.Text += Color.red + " " + critDisp; }

        // The order of the checks below is the order of lines in the effects text.
        string effText = string.Empty;

        // A status counts as present when PassiveManager returns at least one entry for its logic
        // id; TurnsLeftString queries the same set again for the count.
        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Protect).Count > 0)
        {
            effText += Color.green + "Protected " + TurnsLeftString(c, (int)CharStatusLogic.Protect) + "\n";
        }

        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Haste).Count > 0)
        {
            effText += Color.green + "Haste "  + TurnsLeftString(c, (int)CharStatusLogic.Haste) + "\n";
        }

        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Stun).Count > 0)
        {
            effText += Color.red + "Stunned " + TurnsLeftString(c, (int)CharStatusLogic.Stun) + "\n";
        }

        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Poison).Count > 0)
        {
            effText += Color.red + "Poisoned " + TurnsLeftString(c, (int)CharStatusLogic.Poison) + "\n";
        }

        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Taunt).Count > 0)
        {
            effText += Color.red + "Taunted " + TurnsLeftString(c, (int)CharStatusLogic.Taunt) + "\n";
        }
        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Freeze).Count > 0)
        {
            effText += Color.red + "Frozen " + TurnsLeftString(c, (int)CharStatusLogic.Freeze) + "\n";
        }
        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Silence).Count > 0)
        {
            effText += Color.red + "Silenced " + TurnsLeftString(c, (int)CharStatusLogic.Silence) + "\n";
        }
        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Immobilize).Count > 0)
        {
            effText += Color.red + "Rooted " + TurnsLeftString(c, (int)CharStatusLogic.Root) + "\n";
        }
        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Blind).Count > 0)
        {
            effText += Color.red + "Blind " + TurnsLeftString(c, (int)CharStatusLogic.Blind) + "\n";
        }

        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Imperius).Count > 0)
        {
            // Under Imperius, a character on team 1 is labelled CHOSEN with no turn count; a
            // character on any other team shows Imperius with turns left.
            if (c.team.teamID == 1)
            {
                effText += Color.green + "CHOSEN \n";
            }
            else
            {
                effText += Color.green + "Imperius" + TurnsLeftString(c, (int)CharStatusLogic.Imperius) + "\n";
            }
        }

        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Bolstered).Count > 0)
        {
            effText += Color.green + "Bolstered" + TurnsLeftString(c, (int)CharStatusLogic.Bolstered) + "\n";
        }

        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Berserk).Count > 0)
        {
            // Berserk is listed only when the berserk percentage is above 1, not merely when the
            // status exists.
            if (PassiveManager.getBerserkPct(c) > 1f) { effText += Color.red + "Berserk \n"; }
        }

        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.ProjectileReflect).Count > 0)
        {
            effText += Color.green + "Proj. Reflect" + TurnsLeftString(c, (int)CharStatusLogic.ProjectileReflect) + "\n";
        }

        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Banish).Count > 0)
        {
            effText += Color.red + "Banished" + TurnsLeftString(c, (int)CharStatusLogic.Banish) + "\n";
        }

        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Invincible).Count > 0)
        {
            HashSet<CharStatus> invin = PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Invincible);
            // Only an Invincible entry whose val3 is exactly 100 produces the line; the break
            // stops a second line when several entries qualify.
            foreach (CharStatus s in invin)
            {
                if (s.val3 == 100)
                {
                    effText += Color.green + "Invincible" + TurnsLeftString(c, (int)CharStatusLogic.Invincible) + "\n";
                    break;
                }
            }
        }
    
        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.effectResist).Count > 0)
        {
            effText += Color.green + "control-resist" + TurnsLeftString(c, (int)CharStatusLogic.effectResist) + "\n";
        }

        // These statuses are listed without a turn count.
        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.SharpEye).Count > 0)
        {
            effText += Color.green + "SHARPEYE \n";
        }
        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.AntiMagic).Count > 0)
        {
            effText += Color.green + "ANTI-MAGIC \n";
        }
        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Reflective).Count > 0)
        {
            effText += Color.green + "REFLECT \n";
        }
        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Corrupted).Count > 0)
        {
            effText += Color.green + "CORRUPTED \n";
        }

        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Berserker).Count > 0)
        {
            effText += Color.green + "BERSERKER \n";
        }
        if (PassiveManager.getCombinedStatuses(c, (int)CharStatusLogic.Regenerator).Count > 0)
        {
            effText += Color.green + "REGENERATOR \n";
        }

        if (string.IsNullOrEmpty(effText))
        {
            combatStats_status.SetActive(false);
        }
        txtEffects.Text = effText;
        // The description comes from the character's class, not from any status.
        txtDesc.Text = classDB.GetClassInfoByID(c.classID).desc;
    }

    /// <summary>
    /// Returns "(n)", where n is how many of the remaining turns start on team turn 0, or an empty
    /// string when n is zero.
    /// </summary>
    private string TurnsLeftString(Character c, int s)
    {
        int turnsLeft = 0;
        int partialTurnsLeft = 0;
        int dummyTurn = 0;
        HashSet<CharStatus> relevantStatuses = PassiveManager.getCombinedStatuses(c, s);
        // The longest-lasting matching status sets the count; an empty set leaves turnsLeft at 0
        // and yields an empty string.
        foreach (CharStatus status in relevantStatuses)
        {
            if (status.turnsLeft > turnsLeft)
            {
                turnsLeft = status.turnsLeft;
            }
        }

        D.LogWarning("currentTurn: " + BattleHelper.stateMachine.currentTeamTurn);
        dummyTurn = BattleHelper.stateMachine.currentTeamTurn;
        // Walks turnsLeft steps, flipping the turn between 0 and 1 and counting the steps that
        // start on 0. With 3 turns left from turn 0 the steps are 0,1,0, giving (2); from turn 1
        // they are 1,0,1, giving (1). Any non-zero start is treated like 1.
        while (turnsLeft > 0)
        {
            if (dummyTurn == 0)
            {
                partialTurnsLeft++;
            }

            if (dummyTurn == 0)
            {
                dummyTurn = 1;
            }
            else
            {
                dummyTurn = 0;
            }  
            turnsLeft--;
        }

        if (partialTurnsLeft <= 0)
        {
            return string.Empty;
        }
        return "(" + partialTurnsLeft + ")";
    }

    /// <summary>
    /// Destroys the panel's whole GameObject, not just this component.
    /// </summary>
    public void CloseMenu()
    {
        GameObject.Destroy(this.gameObject);
    }
}
