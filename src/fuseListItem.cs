/*
 * Wraps one fuseBlock as a list row: Setup greys unusable rows, wires a click to Block1Selected,
 * which passes the unit to the parent FuseMenu, and then demotes the row when the parent's stat
 * panel reports the unit's fusion bonus as maxed.
 */
using UnityEngine;

public class fuseListItem : MonoBehaviour
{
	public fuseBlock block1;
	FuseMenu par;
	
	public bool fuseable1; //base unit
	public UIListItem mylistItem;
	
	public void Setup(UnitStruct us1, bool usable1, FuseMenu par, bool isEvent = false)
	{
		fuseable1=usable1;
		this.par=par;
		
		if(!usable1){
			mylistItem.SetColor(Color.grey);
			// Unusable rows never get event styling.
			isEvent = false;
		}

		if(us1==default(UnitStruct)){
			block1.transform.Translate(new Vector3(0,0,9000));
		}
		else{
			mylistItem.scriptWithMethodToInvoke=this;
			mylistItem.methodToInvoke="Block1Selected";
			
			block1.Setup(us1, usable1, isEvent);
		}
		CheckIfGiveBonus();

	}


	public bool ContainsUnit(int uID){
		if(block1.myUnit.id==uID)
			return true;
		return false;
	}

	public bool RemoveUnit(int uID){
		if(block1.myUnit.id==uID){
			block1.myUnit=default(UnitStruct);
			block1.transform.Translate(new Vector3(0,0,9000));
		}
		// Returns true whenever the block ends up empty, including when uID did not match but the
		// block was already empty.
		if(block1.myUnit==default(UnitStruct))
			return true;
		else
			return false;
	}

	public void CheckIfGiveBonus(){
		if(!fuseable1)
			return;
		if(par.holdPar.statPanel.IsFuseMax(Database.fuseBonusDB.GetFusionBonus(block1.myUnit.classID))){
			fuseable1=false;
			block1.SetNoBonus();
			mylistItem.SetColor(Color.grey);
		}
	}



	public void Block1Selected(){
		par.SetU2(block1.myUnit, fuseable1);
	}
		
	
}
