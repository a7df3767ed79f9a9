/*
 * Fills one combat unit row: the name, the power shown in the level text, and an HP bar set to
 * current over maximum HP.
 */
using UnityEngine;

public class UnitItemCombat : MonoBehaviour {
    public SpriteText txtName;
    public SpriteText txtLvl;
    public UIProgressBar hpBar;
    public int id;
    
    public void Setup(int id, string name, int power, string avatar, int hpCurr, int hpMax) {
        this.id = id;
        txtName.Text = name;
        txtLvl.Text = power.ToString();
        
        // Float division: 30 of 40 gives 0.75, not integer 0.
        float perc = ((float)hpCurr / (float)hpMax);
        hpBar.Value = perc;
    }
}
