/*
 * Drives one row of a fusion list that shows a single unit block and a fuse button. Setup wires
 * both buttons to this row's methods by name and passes the unit to the fuseBlock. Picking the
 * block asks the parent FuseMenu to take the unit. The fuse button is placed in position only if
 * the row is fusable and the parent accepts the unit.
 */
using UnityEngine;

public class FuseListItem_IPhone : MonoBehaviour {

	public fuseBlock fb1;
	public UIButton buttFuse;
	private FuseMenu par;
	public SpriteText txtCost;
	
	bool fusable;
	
	
	public void Setup(UnitStruct us, bool fusable, FuseMenu pare, bool isEvent = false){
		txtCost.Text = Database.fuseBonusDB.GetFusionCost(us.classID).ToString();
		// Shifts the fuse button 65 units along z. Block1Selected sets a fixed local position
		// instead, and Untarget shifts it again.
		buttFuse.gameObject.transform.Translate(new Vector3(0,0,65));
		
		
		buttFuse.scriptWithMethodToInvoke = this;
		buttFuse.methodToInvoke = "FusePressed";
		
		this.fusable = fusable;
		// A unit that can't be fused is never shown in event mode.
		if(!fusable) {
			isEvent = false;
		}
		this.par = pare;
		fb1.myButt.scriptWithMethodToInvoke = this;
		fb1.myButt.methodToInvoke = "Block1Selected";
		fb1.Setup(us, fusable, isEvent);
	}
	
	public void FusePressed(){
		D.Log("F PRESSED");
		par.InnerYes();
	}
	
	public void Block1Selected(){
		D.Log("block pressed");
		bool t = par.SetU2(fb1.myUnit,fusable);
		// Both conditions are needed: the row must be fusable, and SetU2 must accept the unit.
		if(fusable && t){
			buttFuse.transform.localPosition = new Vector3(0,-60,-7);
		}
	}
	
	public void Untarget(){
		if(fusable){
			buttFuse.transform.Translate(new Vector3(0,0,65));
		}
	}
	
	public void CheckIfGiveBonus(){
		if(!fusable) {
			return;
		}
		// Once the stat panel reports the maximum for this unit's bonus, the row stops being
		// fusable. Later calls to Untarget and Block1Selected then leave the button where it is.
		if(par.holdPar.statPanel.IsFuseMax(Database.fuseBonusDB.GetFusionBonus(fb1.myUnit.classID))) {
			fusable = false;
			fb1.SetNoBonus();
		}
	}
	
	public bool ContainsUnit(int uID){
		if(fb1.myUnit.id == uID){
			return true;
		}
		return false;
	}
	
	public bool RemoveUnit(int uID){
		if(fb1.myUnit.id == uID){
			fb1.myUnit = new UnitStruct();
			// Pushes the emptied block 9000 units along z.
			fb1.gameObject.transform.Translate(new Vector3(0,0,9000));
		}
		// The result tests the slot's state after any removal, not whether uID matched. It
		// compares the block's unit with a newly constructed UnitStruct.
		if(fb1.myUnit == new UnitStruct()){
			return true;
		}
		return false;
	}
}
