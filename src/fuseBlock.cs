/*
 * Shows one unit as a fusion candidate. Setup records the unit, greys the button or moves the
 * bonus panel depending on whether it can be fused, and writes the fusion bonus (scaled by the
 * fuse event's multiplier when isEvent) plus the class, rank, level and cost texts. SetNoBonus
 * later downgrades an already set-up block, restoring the panel position Setup saved, so it should
 * run only after Setup.
 */
using UnityEngine;

public class fuseBlock : MonoBehaviour {
	public SpriteText txtRankClass;
	public SpriteText txtOvr;
	public SpriteText txtLvl;
	public SpriteText txtPanelMsg;
	public PackedSpriteSelector avatar;
	public PackedSprite rank;
	public UnitStruct myUnit;
	public UIButton myButt;
	private Vector3 selPos;
	private Vector3 panelPos;
	public bool isFusable;
	public GameObject blockPanel;
	public GameObject x2Badge;
    public GameObject IPHfuseButt;
		

	public void Setup(UnitStruct us, bool fusable, bool isEvent = false)
	{
		if(txtPanelMsg != null)
			txtPanelMsg.SetColor(Color.white);
		isFusable=fusable;
		if(blockPanel!=null)
			panelPos=blockPanel.transform.localPosition;

		if(!isFusable && myButt!=null){
			myButt.SetColor(Color.grey); //set to grey
		}
		else{
			// Moved 9000 units back along z for a fusable block; the not-fusable step below or
			// SetNoBonus puts it back at the saved panelPos.
			if(blockPanel!=null)
				blockPanel.transform.Translate(0,0,-9000);

			if(txtPanelMsg!=null){
                string temp = string.Empty;
				StatStruct ss=Database.fuseBonusDB.GetFusionBonus(us.classID);

				if ( isEvent ) {
					float mult = 0.0f;
					// If text3 does not parse, TryParse leaves mult at 0.
					float.TryParse(EventManager.GetEventInfo(EventManager.GetEventID(EventManager.EVENT_TYPE.FUSEEVENT)).text3, out mult);
					
					ss = ss * mult;
				}
			
				if(ss.att>0)
					temp+="+"+ss.att+" atk, ";
				if(ss.def>0)
					temp+="+"+ss.def+" def, ";
				if(ss.skill>0)
					temp+="+"+ss.skill+" skl, ";
				if(ss.mag>0f)
					temp+="+"+ss.mag+" mag, ";
				if(ss.maxHP>0)
					temp+="+"+ss.maxHP+" maxHP";

                // Drops the trailing ", ": att 5 and def 3 give "+5 atk, +3 def, ", which becomes
                // "+5 atk, +3 def"; a string ending in maxHP has no comma there and is kept.
                if(temp.Length>1 && temp[temp.Length-2]==',')
                    temp=temp.Remove(temp.Length-2);

				txtPanelMsg.Text=temp;
			}
		}

		myUnit = us;

		if(!isEvent && x2Badge!=null)
			x2Badge.transform.Translate(new Vector3(0,0,50));

		if ( isEvent && txtPanelMsg != null ) {
			txtPanelMsg.SetColor(Color.green);
		}

		string myClassName=Database.classDB.GetClassInfoByID(us.classID).name;
		// Names over 10 characters keep their first 10 and gain a ".", so a 12-character name
		// becomes 11.
		if(!string.IsNullOrEmpty(myClassName) && myClassName.Length>10)
		{
			myClassName=myClassName.Remove(10);
			myClassName+=".";
		}

		// A non-fusable block with no button still went through the fusable branch above; this
		// step resets its panel and replaces the message.
		if(!isFusable && txtPanelMsg!=null){
			txtPanelMsg.SetColor(Color.white);
			if(blockPanel!=null)
				blockPanel.transform.localPosition = panelPos;
			txtPanelMsg.Text="Cannot boost with higher ranks";
		}


		avatar.SetSprite(Database.classDB.unitAvatarsSmall[us.classID]);
		rank.PlayAnim(Database.classDB.GetRankLetter(Database.classDB.GetClassInfoByID(us.classID).rank));
        txtRankClass.Text=us.name;
        if ( statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA) {
            txtOvr.Text = us.GetOvrValue().ToString();
        } else {
            txtOvr.Text=Database.fuseBonusDB.GetFusionCost(us.classID).ToString();
        }
		if(txtLvl!=null)
			txtLvl.Text="level " + statHold.GetCappedLevel(us.exp, Database.classDB.GetClassInfoByID(us.classID).rank) + " " + myClassName;
	}

	public void SetNoBonus(){
		isFusable=false;
		if(x2Badge!=null)
			x2Badge.transform.Translate(new Vector3(0,0,50));
		if(txtPanelMsg!=null){
			txtPanelMsg.SetColor(Color.white);
			txtPanelMsg.Text="no bonus stats";
		}
		if(myButt!=null){
			myButt.SetColor(Color.grey);
		}
        if ( IPHfuseButt != null )
            IPHfuseButt.transform.Translate(new Vector3(0,0,50));
        
        if ( blockPanel != null ) {
            if  ( blockPanel.transform.localPosition != panelPos ) {
                blockPanel.transform.localPosition = panelPos;
            }
        }
			
	}

}
