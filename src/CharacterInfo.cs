/*
 * Shows one unit's four equipment slots and its class's passive skills, and can auto-equip better
 * gear for that unit. Setup must run first: it stores the unit in uInfo and the parent menu in
 * holdPar, and OptimizeInv, SkillSelected and the slot button handlers all read those. Setup hides
 * every slot and then turns on only the filled ones, so a reused panel never keeps the last unit's
 * items. OptimizeInv counts the copies equipped across all user units into equipTracker through
 * EquipTrack, works out free copies from the inventory, and collects usable candidates. For each
 * slot it gives the unit the candidate with the highest stat total, then saves the equipment
 * through ServerManager.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class CharacterInfo : SubMenu
{
  /// <summary>
  /// Setup fills this with "/" plus the sum of max ranks of the class's passives, and
  /// txtSkillTrained with the sum of trained ranks; both are only touched when txtSkillTotal is
  /// non-null, so txtSkillTrained must be assigned whenever it is.
  /// </summary>
  public SpriteText txtSkillTotal;
  public SpriteText txtSkillTrained;

  /// <summary>
  /// Parent menu stored by Setup; it supplies statPanel and receives ItemSlotPressed, so the button
  /// handlers throw if Setup has not run.
  /// </summary>
  AllCharMenu holdPar;

  private UnitStruct uInfo;

  /// <summary>
  /// One row per skill tier 1 to 8; a skill whose tier is outside 1–8 gets no row, and when several
  /// skills share a tier the last one in list order fills the row.
  /// </summary>
  public SkillListItem sktier1;
  public SkillListItem sktier2;
  public SkillListItem sktier3;
  public SkillListItem sktier4;
  public SkillListItem sktier5;
  public SkillListItem sktier6;
  public SkillListItem sktier7;
  public SkillListItem sktier8;

  public SpriteText txtWep;
  public SpriteText txtArm;
  public SpriteText txtA1;
  public SpriteText txtA2;

  bool isBusy;

  public PackedSpriteSelector imgSlotW;
  public PackedSpriteSelector imgSlotA;
  public PackedSpriteSelector imgSlotA1;
  public PackedSpriteSelector imgSlotA2;

  public PackedSprite emptyWep;
  public PackedSprite emptyArm;
  public PackedSprite emptyA1;
  public PackedSprite emptyA2;

  charState currState;

  /// <summary>
  /// Item id to number of copies equipped across all user units; rebuilt from scratch on each
  /// OptimizeInv call and bumped by EquipTrack whenever a swap is made.
  /// </summary>
  Dictionary<int, int> equipTracker;

  public GameObject itmRankPlate_wep;
  public GameObject itmRankPlate_arm;
  public GameObject itmRankPlate_a1;
  public GameObject itmRankPlate_a2;

  public PackedSprite itmRank_wep;
  public PackedSprite itmRank_arm;
  public PackedSprite itmRank_a1;
  public PackedSprite itmRank_a2;

  public UnitListItem focusUnit;

  /// <summary>
  /// The last selected skill row and its progress percentage before selection forced it to 1, so
  /// the next selection can restore it.
  /// </summary>
  SkillListItem prevRef;
  float prevSkillPerc = 0f;

  /// <summary>
  /// Rebuilds the whole panel for the unit in fu; par is kept for the later button and stat calls.
  /// </summary>
  public void Setup(UnitListItem fu, AllCharMenu par)
  {

    // Only the weapon plate is null-checked; the other three plates are assumed to be assigned
    // together with it.
    if (itmRankPlate_wep != null)
    {
      itmRankPlate_wep.SetActive(false);
      itmRankPlate_arm.SetActive(false);
      itmRankPlate_a1.SetActive(false);
      itmRankPlate_a2.SetActive(false);
    }

    var myTotalSkillPosibleRanks = 0;
    var myTotalSkillUnlockRanks = 0;

    if (txtSkillTotal != null)
    {
      txtSkillTotal.Text = string.Empty;
      txtSkillTrained.Text = string.Empty;
    }


    focusUnit = fu;
    uInfo = fu.unitInfo;

    // Every slot is hidden first so that only slots filled below become visible again.
    imgSlotW.gameObject.SetActive(false);
    imgSlotA.gameObject.SetActive(false);
    imgSlotA1.gameObject.SetActive(false);
    imgSlotA2.gameObject.SetActive(false);

    emptyWep.Hide(true);
    emptyArm.Hide(true);
    emptyA1.Hide(true);
    emptyA2.Hide(true);

    // Item name labels are only used outside the two phone quality settings, here and in each slot
    // block below.
    if (statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA)
    {
      txtWep.Text = string.Empty;
      txtArm.Text = string.Empty;
      txtA1.Text = string.Empty;
      txtA2.Text = string.Empty;
    }

    uInfo = fu.unitInfo;



    holdPar = par;

    //check ALL 4 item slots for items
    holdPar.statPanel.SetUnit(uInfo);

    // An item id above 0 marks a filled slot; 0 or a negative id shows the empty placeholder
    // instead.
    if (uInfo.itemW > 0)
    {
      if (itmRankPlate_wep != null)
        itmRankPlate_wep.SetActive(true);

      var mytempWepItem = Database.itemDB.GetItemInfoByID(uInfo.itemW);

      // Rank letter is taken from level + 1, so an item of level 0 shows the letter for rank 1;
      // OptimizeInv uses the same level + 1 rank.
      itmRank_wep.PlayAnim(Database.classDB.GetRankLetter(mytempWepItem.level + 1));


      imgSlotW.gameObject.SetActive(true);
      string picid = Database.itemDB.GetItemAvatar(uInfo.itemW);

      // With no avatar id the slot is made visible but keeps whatever sprite it already had.
      if (!string.IsNullOrEmpty(picid))
      {
        imgSlotW.SetSprite(picid);
      }


      if (statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA)
      {
        txtWep.Text = mytempWepItem.name;
      }
    }
    else
    {
      emptyWep.Hide(false);
    }

    if (uInfo.itemArm > 0)
    {
      if (itmRankPlate_arm != null)
        itmRankPlate_arm.SetActive(true);

      var mytempArmItem = Database.itemDB.GetItemInfoByID(uInfo.itemArm);
      itmRank_arm.PlayAnim(Database.classDB.GetRankLetter(mytempArmItem.level + 1));

      imgSlotA.gameObject.SetActive(true);
      string picid = Database.itemDB.GetItemAvatar(uInfo.itemArm);

      if (!string.IsNullOrEmpty(picid))
      {
        imgSlotA.SetSprite(picid);
      }

      if (statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA)
      {

        txtArm.Text = mytempArmItem.name;
      }

    }
    else
    {
      emptyArm.Hide(false);
    }

    if (uInfo.itemA1 > 0)
    {
      if (itmRankPlate_a1 != null)
        itmRankPlate_a1.SetActive(true);

      var mytempA1Item = Database.itemDB.GetItemInfoByID(uInfo.itemA1);
      itmRank_a1.PlayAnim(Database.classDB.GetRankLetter(mytempA1Item.level + 1));

      imgSlotA1.gameObject.SetActive(true);
      string picid = Database.itemDB.GetItemAvatar(uInfo.itemA1);

      if (!string.IsNullOrEmpty(picid))
      {
        imgSlotA1.SetSprite(picid);
      }

      if (statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA)
      {

        txtA1.Text = mytempA1Item.name;
      }

    }
    else
    {
      emptyA1.Hide(false);
    }

    if (uInfo.itemA2 > 0)
    {
      if (itmRankPlate_a2 != null)
        itmRankPlate_a2.SetActive(true);

      var mytempA2Item = Database.itemDB.GetItemInfoByID(uInfo.itemA2);
      itmRank_a2.PlayAnim(Database.classDB.GetRankLetter(mytempA2Item.level + 1));

      imgSlotA2.gameObject.SetActive(true);
      string picid = Database.itemDB.GetItemAvatar(uInfo.itemA2);

      if (!string.IsNullOrEmpty(picid))
      {
        imgSlotA2.SetSprite(picid);
      }

      if (statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA)
      {

        txtA2.Text = mytempA2Item.name;
      }

    }
    else
    {
      emptyA2.Hide(false);
    }

    //skill display is generic, you either know it are you don't, so any from the skill group will work

    var myPassives = Database.passiveSkillDB.GetPassivesForClass(uInfo.classID);
    var maxTier = Database.passiveSkillDB.GetMaxTier(uInfo.classID);


    // Skill rows and totals are only rebuilt when the class has at least one tier and the device
    // is not phone quality; otherwise the totals stay 0.
    if (maxTier >= 1 && statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA)
    {
      sktier1.gameObject.SetActive(false);
      sktier2.gameObject.SetActive(false);
      sktier3.gameObject.SetActive(false);
      sktier4.gameObject.SetActive(false);
      sktier5.gameObject.SetActive(false);
      sktier6.gameObject.SetActive(false);
      sktier7.gameObject.SetActive(false);
      sktier8.gameObject.SetActive(false);

      var tierCount = new List<int>();

      foreach (PassiveGroupClass hSkill in myPassives)
      {

        if (uInfo.SkillIsUnlocked(hSkill.skillGroupID))
        {
          if (!tierCount.Contains(hSkill.tier))
            tierCount.Add(hSkill.tier);
        }
      }

      foreach (PassiveGroupClass hSkill in myPassives)
      {
        bool isTasking = false;
        var thisSkillRank = 0;
        var thisSkillMaxRank = Database.passiveSkillDB.GetMaxRank(hSkill.skillGroupID);

        // Locked skills count as rank 0 but still add their max rank, e.g. two skills of max rank
        // 5 with one unlocked at rank 3 show "3" and "/10".
        if (uInfo.SkillIsUnlocked(hSkill.skillGroupID))
        {
          thisSkillRank = uInfo.getSkillRank(hSkill.skillGroupID);
        }
        myTotalSkillPosibleRanks += thisSkillMaxRank;
        myTotalSkillUnlockRanks += thisSkillRank;

        // The class rank is looked up again for every skill and passed to each row as isBP.
        var isBP = Database.classDB.GetClassInfoByID(uInfo.classID).rank;

        if (hSkill.tier == 1)
        {
          sktier1.gameObject.SetActive(true);
          sktier1.SetSlot(hSkill, thisSkillRank, thisSkillMaxRank, isBP, this, isTasking);
        }
        if (hSkill.tier == 2)
        {
          sktier2.gameObject.SetActive(true);
          sktier2.SetSlot(hSkill, thisSkillRank, thisSkillMaxRank, isBP, this, isTasking);
        }
        if (hSkill.tier == 3)
        {
          sktier3.gameObject.SetActive(true);
          sktier3.SetSlot(hSkill, thisSkillRank, thisSkillMaxRank, isBP, this, isTasking);
        }
        if (hSkill.tier == 4)
        {
          sktier4.gameObject.SetActive(true);
          sktier4.SetSlot(hSkill, thisSkillRank, thisSkillMaxRank, isBP, this, isTasking);
        }
        if (hSkill.tier == 5)
        {
          sktier5.gameObject.SetActive(true);
          sktier5.SetSlot(hSkill, thisSkillRank, thisSkillMaxRank, isBP, this, isTasking);
        }
        if (hSkill.tier == 6)
        {
          sktier6.gameObject.SetActive(true);
          sktier6.SetSlot(hSkill, thisSkillRank, thisSkillMaxRank, isBP, this, isTasking);
        }
        if (hSkill.tier == 7)
        {
          sktier7.gameObject.SetActive(true);
          sktier7.SetSlot(hSkill, thisSkillRank, thisSkillMaxRank, isBP, this, isTasking);
        }
        if (hSkill.tier == 8)
        {
          sktier8.gameObject.SetActive(true);
          sktier8.SetSlot(hSkill, thisSkillRank, thisSkillMaxRank, isBP, this, isTasking);
        }

      }
    }

    if (txtSkillTotal != null)
    {
      txtSkillTotal.Text = "/" + myTotalSkillPosibleRanks.ToString();
      txtSkillTrained.Text = myTotalSkillUnlockRanks.ToString();
    }
  }
  #region AutoOptimize
  /// <summary>
  /// Auto-equips the best usable item per slot for uInfo and saves when any slot changed, or plays
  /// the invalid sound when nothing changed.
  /// </summary>
  public void OptimizeInv()
  {
    //build ACTUAL inventory
    equipTracker = new Dictionary<int, int>();
    // Every unit is counted, including this one, so equipTracker holds all copies in use.
    foreach (UnitStruct uCheck in statHold.userUnits)
    {
      if (uCheck.itemW > 0)
      {
        //count & remove from free pile
        EquipTrack(uCheck.itemW, true);
      }
      if (uCheck.itemArm > 0)
      {
        EquipTrack(uCheck.itemArm, true);
      }
      if (uCheck.itemA1 > 0)
      {
        EquipTrack(uCheck.itemA1, true);
      }
      if (uCheck.itemA2 > 0)
      {
        EquipTrack(uCheck.itemA2, true);
      }

    }

    var sortInv = Database.itemDB.GetInvItemsFIXED(0);

    for (var sInv = 0; sInv < sortInv.Count; sInv++)
    {
      if (equipTracker.ContainsKey(sortInv[sInv].item.id))
      {
        var pushInv = sortInv[sInv];

        // Quantity becomes free copies, plus one if this unit already wears the item so its own
        // gear stays a candidate, e.g. own 3 with 2 equipped including this unit gives 3 - 2 + 1 =
        // 2.
        pushInv.quantity = pushInv.quantity - equipTracker[sortInv[sInv].item.id];

        if (uInfo.HasItem(sortInv[sInv].item.id))
        {
          pushInv.quantity++;
        }

        sortInv[sInv] = pushInv;
      }
    }

    //equipBest is the gold standard we are going to try to fill
    var equipBest = new Dictionary<PushItem, int>();
    //this list is used to see if there are duplicates to remove
    var checkAgainst = new List<int>();

    var skipJunkCheck = false;
    var myClass = Database.classDB.GetClassInfoByID(uInfo.classID);

    for (var i = 0; i < sortInv.Count; i++)
    {
      var myItem = sortInv[i].item;
      var myItemRank = myItem.level + 1;
      var myItemCat = myItem.category;

      //Continue past "other" item types, they dont count for gear good/bad determination
      if (myItemCat == 7 || myItemCat == 8 || myItemCat == 9)
        continue;


      if (sortInv[i].item.id > 0)
      {

        if (sortInv[i].quantity > 0)
        {
          // One pass per free copy, so an item with 2 free copies can add two candidates.
          for (var q = sortInv[i].quantity; q > 0; q--)
          {

            var isEquippedOnThisUnit = false;
            var myCanUse = false;

            var isEquipped = uInfo.HasItem(sortInv[i].item.id);
            var iCanClass = myClass.CanUseItem(myItem.type);
            var hasDupe = true;

            if (iCanClass)
            {

              if (!skipJunkCheck)
              {
                // skipJunkCheck makes only the first class-usable item this unit wears, in sort
                // order, count as equipped on this unit.
                if (isEquipped)
                {
                  isEquippedOnThisUnit = true;
                  skipJunkCheck = true;
                }
              }


              if (isEquippedOnThisUnit)
              {
                myCanUse = true;
              }

              // The class rank must reach the item rank, e.g. a class of rank 3 can use items of
              // level 0 to 2.
              if (myClass.rank >= myItemRank)
              {
                myCanUse = true;
              }


              if (myCanUse)
              {
                if (!hasDupe || !checkAgainst.Contains(sortInv[i].item.id))
                {
                  // PushItem does not override equality, so each new instance is a separate key
                  // and Add does not throw for repeated item ids; the value is the item rank.
                  equipBest.Add(new PushItem(sortInv[i].item.id, myItemCat, isEquippedOnThisUnit, myCanUse), myItemRank);
                }
              }
              if (!hasDupe)
                checkAgainst.Add(sortInv[i].item.id);
            }
          }
        }

      }
    }

    //we have list of items, and which are best

    bool doSwap = false;
    bool changeClass = false;

    int currAtt = 0;
    int maxAtt = 0;
    int swapInvID = 0;
    int swapOqID = 0;

    // Pass order maps i 1, 2, 3, 4 to categories 1, 2, 6, 3, the same numbers the weapon, armor,
    // A1 and A2 buttons send.
    for (var i = 1; i <= 4; i++) //loop only cares about attack items at this point tho
    {
      var checkLoopCat = i;

      //adjust for user setup (arm are first)
      if (i == 3)
        checkLoopCat = 6;
      else
      if (i == 4)
        checkLoopCat = 3;

      doSwap = false;
      currAtt = 0;
      maxAtt = 0;
      swapInvID = 0;
      swapOqID = 0;

      //Get CURRENT as stand in BEST, or shell values
      if (uInfo.itemW > 0 && checkLoopCat == 1)
      {
        // The current item's stat total is the baseline; an empty slot leaves it at 0, so any
        // candidate with a positive total wins.
        swapOqID = uInfo.itemW;
        swapInvID = uInfo.itemW;
        currAtt = Database.itemDB.GetItemInfoByID(uInfo.itemW).GetStats().GetTotal();
      }
      else
      if (uInfo.itemArm > 0 && checkLoopCat == 2)
      {
        swapOqID = uInfo.itemArm;
        swapInvID = uInfo.itemArm;
        currAtt = Database.itemDB.GetItemInfoByID(uInfo.itemArm).GetStats().GetTotal();
      }
      else
      if (uInfo.itemA1 > 0 && checkLoopCat == 6)
      {
        swapOqID = uInfo.itemA1;
        swapInvID = uInfo.itemA1;
        currAtt = Database.itemDB.GetItemInfoByID(uInfo.itemA1).GetStats().GetTotal();
      }
      else
      if (uInfo.itemA2 > 0 && checkLoopCat == 3)
      {
        swapOqID = uInfo.itemA2;
        swapInvID = uInfo.itemA2;
        currAtt = Database.itemDB.GetItemInfoByID(uInfo.itemA2).GetStats().GetTotal();
      }


      //now loop ALL but only on the matching cat against the stand in to see whats better
      foreach (var pItem in equipBest)
      {
        //only check the matching categories we're checking for
        if (pItem.Key.cat == checkLoopCat)
        {
          // A candidate wins only if strictly greater than the best so far, e.g. current 40 and
          // candidates 45, 50, 45 give 50; ties keep the earlier choice.
          var hItem = Database.itemDB.GetItemInfoByID(pItem.Key.itemID);
          var hItemTotal = hItem.GetStats().GetTotal();

          maxAtt = hItemTotal;

          //if its better, stand it up as the "best" replacement
          if (maxAtt > currAtt)
          {
            doSwap = true;
            currAtt = maxAtt;
            swapInvID = pItem.Key.itemID;
          }


        }
      }
      if (doSwap)
      {
        // The chosen item is given, then counted in equipTracker as one more equipped copy.
        statHold.GiveUnitItem(uInfo.id, swapInvID);
        EquipTrack(swapInvID, true);
        changeClass = true;
      }
    }
    //  changeClass is user as signal that all items have been swapped and should be valid to push/save
    if (changeClass)
    {
      var saveList = new List<UnitStruct>();
      saveList.Add(uInfo);
      // Runs once after all four slots, and only if at least one swap happened.
      ServerManager.Instance.SaveUnitEquipment(true);
    }
    else
    {
      //play fail sound
      BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.ui_invalid));
    }
  }

  /// <summary>
  /// isEquipped true adds one copy (starting at 1 for a new id); false takes one away, or only logs
  /// a warning if the id was never tracked.
  /// </summary>
  void EquipTrack(int itemID, bool isEquipped)
  {
    if (isEquipped)
    {
      if (equipTracker.ContainsKey(itemID))
      {
        var newQ = equipTracker[itemID] + 1;

        equipTracker[itemID] = newQ;
      }
      else
      {
        equipTracker.Add(itemID, 1);
      }
    }
    else
    {
      if (equipTracker.ContainsKey(itemID))
      {
        equipTracker[itemID] = equipTracker[itemID] - 1;
      }
      else
      {
        D.LogWarning(">>>>>>>>>>>>>>>> > > >> >> > ERROR, TRYING TO REMOVE UN-TRACKED ITEM!");
      }
    }
  }

  /// <summary>
  /// True when fewer copies are equipped than the first matching userInventory entry holds, e.g. 2
  /// of 3 gives true and 3 of 3 gives false; also true for untracked ids. equipTracker is only
  /// built by OptimizeInv, so calling this earlier throws.
  /// </summary>
  bool CheckFreeItems(int iID)
  {
    if (equipTracker.ContainsKey(iID))
    {
      foreach (InvItemStruct iCheck in statHold.userInventory)
      {
        if (iCheck.item.id == iID)
        {
          if (equipTracker[iID] < iCheck.quantity)
            return true;
          else
            return false;
        }
      }
    }
    //not even found in dictionary! everything equpped, leave it alone
    return true;
  }

  /// <summary>
  /// Candidate entry for OptimizeInv; only itemID and cat are read when picking the best item.
  /// </summary>
  private class PushItem
  {
    public int itemID;
    public int cat;
    public bool equipped;
    public bool usable;

    public PushItem(int itemID, int cat, bool equipped, bool usable)
    {
      this.itemID = itemID;
      this.cat = cat;
      this.equipped = equipped;
      this.usable = usable;
    }
  }
  #endregion

  /// <summary>
  /// Ignored while busy unless healing; otherwise it restores and deselects the previous row,
  /// highlights this one and opens the train popup for it.
  /// </summary>
  public void SkillSelected(SkillListItem aref, PassiveGroupClass aSkill, int tierSlot, int currRank, int maxRank)
  {
    if (isBusy && currState != charState.healing)
      return;

    if (prevRef != null)
    {
      prevRef.GetComponentInChildren<Shader_ProgressUpdater>().m_Percentage = prevSkillPerc;

      prevRef.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = false;
    }

    D.Log("skill select: " + aref.name + " - " + aSkill.skillGroupID + " currrank: " + currRank + " max: " + maxRank);
    var tempRef = aref.GetComponentInChildren<Shader_ProgressUpdater>();

    if (tempRef != null)
    {
      prevSkillPerc = tempRef.m_Percentage;
      // Percentage 1 serves as the selection highlight; the real value waits in prevSkillPerc
      // until another row is picked.
      tempRef.m_Percentage = 1f;
      tempRef.m_Selected = true;
    }

    prevRef = aref;
    HexworldMenuManager.Instance.OpenTrainPopup(this, uInfo, aref, aSkill, tierSlot, currRank, maxRank, 78, 59, 1);
  }

  #region Button_Events

  /// <summary>
  /// Each slot button plays the click sound and sends its category number (A1 6, A2 3, weapon 1,
  /// armor 2) to the parent menu.
  /// </summary>
  public void EquipA1Pressed()
  {
    if (isBusy && currState != charState.healing)
      return;
    BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_1);
    holdPar.ItemSlotPressed(6);
  }
  public void EquipA2Pressed()
  {
    if (isBusy && currState != charState.healing)
      return;
    BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_1);
    holdPar.ItemSlotPressed(3);
  }
  public void EquipWPressed()
  {
    if (isBusy && currState != charState.healing)
      return;
    BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_1);
    holdPar.ItemSlotPressed(1);
  }
  public void EquipArmPressed()
  {
    if (isBusy && currState != charState.healing)
      return;
    BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_1);
    holdPar.ItemSlotPressed(2);
  }

  #endregion

  void SetTimeString(int forceNum)
  {
  }

  /// <summary>
  /// Only healing is compared against in this class; in that state the busy check lets input
  /// through.
  /// </summary>
  private enum charState
  {
    normal = 0,
    dead = 1,
    healing = 2,
    training = 3,
    promoting = 4,
    rezzing = 5,
    fusing = 6,
  }
}
