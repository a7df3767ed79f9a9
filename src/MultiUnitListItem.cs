/*
 * Fills a unit row with a name, a class rank letter, an avatar and the overall value.
 */
using UnityEngine;

public class MultiUnitListItem : MonoBehaviour {

	public SpriteText txtName;
	public SpriteText txtOver;
	
	public UnitStruct unitInfo;
	
	public avatarLoader avatar;
	public PackedSprite rank;
	public PackedSpriteSelector avatar_small;

	public void Setup(UnitStruct aUnit, bool trimmed) {
		unitInfo = aUnit;

		StatStruct totalStats = unitInfo.GetStatsWithItems();
		
		if (txtName != null) {
			txtName.Text = aUnit.name;
		}
			
		rank.PlayAnim(Database.classDB.GetRankLetter(Database.classDB.GetClassInfoByID(aUnit.classID).rank));
		
		// The large avatar loader is used when assigned; otherwise the small sprite is looked up
		// by class ID.
		if (avatar != null) {
			avatar.SetSprite(aUnit.classID);
		} else if (avatar_small != null) {
			avatar_small.SetSprite(Database.classDB.unitAvatarsSmall[aUnit.classID]);
		}

		// On phone quality a trimmed row skips the overall value; other qualities set it whenever
		// the text exists.
		if (statHold.RetinaQuality == statHold.Quality.PHONE) {
			if (!trimmed) {
				txtOver.Text = aUnit.GetOvrValue().ToString();
			}
		} else {		
			if (txtOver != null) {
				txtOver.Text = aUnit.GetOvrValue().ToString();
			}			
		}		
	}
}
