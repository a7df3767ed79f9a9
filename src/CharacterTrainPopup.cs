using UnityEngine;


/// <summary>
/// Character train popup.
/// </summary>
public class CharacterTrainPopup : GameMenu
{
  public bool isTraining;

  public PackedSprite rank;

  UnitStruct selectedUnit;

  public SpriteText txtWarn;
  public SpriteText txtTime;
  public SpriteText txtGold;
  public SpriteText txtSkCostSilv;
  public SpriteText txtSkName;
  public SpriteText txtSkDesc;
  public SpriteText txtRank;

  int selectedTierSlot;

  public PackedSpriteSelector skillAvatar;

  public SkillListItem selectedSkill;

  public GameObject trainButton;
  public GameObject lockIcon;

  public GameObject moneyPart;

  int trainingUnit;
  int silvCost;

  int passiveItemToTrain = -10;

  void Awake()
  {
    lockIcon.SetActive(false);
  }

  public void SetIcon(string ava)
  {
    skillAvatar.SetSprite(ava);
  }

  public void CancelPressed()
  {
    Destroy(gameObject);
  }

  /// <summary>
  /// Shows the cost and time of the next rank and hides the train button for every condition that
  /// blocks training. Several warnings can apply, and the last one set is the text shown.
  /// </summary>
  public void Setup(UnitStruct uInfo, SkillListItem aref, PassiveGroupClass aSkill, int tierSlot, int currRank, int maxRank)
  {
    var nextRank = currRank + 1;

    // With currRank 0 this looks up rank 0; passiveItem is only read when currRank is above 0, or
    // when maxRank is 0 or below.
    PassiveGroupItem passiveItem = Database.passiveSkillDB.GetPassiveItem(aSkill.skillGroupID, currRank);

    PassiveGroupItem passiveNextItem = Database.passiveSkillDB.GetPassiveItem(aSkill.skillGroupID, nextRank);

    string tempVal = string.Empty;
    string tempExtra = string.Empty;

    trainingUnit = uInfo.id;
    txtWarn.Text = string.Empty;

    if (nextRank <= maxRank)
    {
      //train button is visible, adjust time cost displays
      trainButton.SetActive(true);
      txtTime.Text = statHold.GetTimerString(passiveNextItem.buildTime);

      //set rank requirement
      if (rank.GetAnim(Database.classDB.GetRankLetter(passiveNextItem.reqRank)) != null)
        rank.PlayAnim(Database.classDB.GetRankLetter(passiveNextItem.reqRank));

      txtSkCostSilv.Text = passiveNextItem.silverCost.ToString();
      silvCost = passiveNextItem.silverCost;

      //Notate each of the issues that prevent us from training the skill, we can have more than 1
      if (Database.classDB.GetClassInfoByID(uInfo.classID).rank < passiveNextItem.reqRank)
      {
        txtTime.Text = string.Empty;
        trainButton.SetActive(false);
        txtWarn.Text = "You need to promote first!";
        moneyPart.SetActive(false);
      }

      if (uInfo.isTraining)
      {
        trainButton.SetActive(false);
        txtWarn.Text = "Training in progress!";
        moneyPart.SetActive(false);
      }

    }
    else
    {
      if (rank.GetAnim(Database.classDB.GetRankLetter(passiveItem.reqRank)) != null)
        rank.PlayAnim(Database.classDB.GetRankLetter(passiveItem.reqRank));

      //if there is not nextRank, we are at the end of the skill, train button should pretty much NEVER be shown AND no cost is displayed
      txtTime.Text = string.Empty;
      trainButton.SetActive(false);

      txtWarn.Text = "Max rank!";
      moneyPart.SetActive(false);

    }

    // An untrained skill puts " 0 " into the description's {1} slot.
    if (currRank == 0) //not trained anything, show generic desc
      tempVal = " 0 ";
    else //show the value that is "next" in line for trained skill
      tempVal = passiveItem.displayText;

    //clicksound
    BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.hex_ui_subbutton));

    var groupData = Database.passiveSkillDB.GetAGroup(aSkill.skillGroupID);

    //update rank
    if (Database.passiveSkillDB.GetAGroup(aSkill.skillGroupID).skillType == 1)
      txtRank.Text = "Passive";
    else if (Database.passiveSkillDB.GetAGroup(aSkill.skillGroupID).skillType == 2)
      txtRank.Text = "Limit Break";
    else
      txtRank.Text = "Battle Skill";



    txtSkName.Text = groupData.name;
    txtSkDesc.Text = "[#4b4b4b]" + groupData.description.Replace("{1}", tempVal + "[#4b4b4b]") + tempExtra + "[#]";

    if (aref != null)
    {
      selectedSkill = aref;
    }

    selectedTierSlot = tierSlot;

    // With the skill at max rank this asks for a rank beyond the last one; the button is hidden
    // then.
    passiveItemToTrain = Database.passiveSkillDB.GetPassiveItemID(aSkill.skillGroupID, nextRank);

    // Dead, promoting, training or reviving units cannot train, even when no warning is shown.
    if (uInfo.isAlive != 1 || uInfo.isPromoting || uInfo.isTraining || uInfo.rezInProgress)
    {
      trainButton.SetActive(false);
      moneyPart.SetActive(false);
    }

    if (selectedSkill != null)
      skillAvatar.SetSprite(selectedSkill.skillIcon);
  }

  /// <summary>
  /// Sends no checks of its own: silver cost and rank are only enforced by hiding the train button
  /// in Setup.
  /// </summary>
  public void TrainPressed()
  {
    //all of the "cant" press conditions are checked in the "setup", if you get here its good to go!
    ServerManager.Instance.UnlockSkill(passiveItemToTrain, trainingUnit, silvCost);
    Destroy(gameObject);
  }

  public void BackHit()
  {
    Destroy(gameObject);
  }
}
