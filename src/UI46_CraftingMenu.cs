/*
 * Builds a crafting recipe list and shows the selected recipe's three ingredients, result item and
 * cost. Setup sorts every recipe from gemrecipeDB into four queues by the category of the item it
 * gives. A repeating invoke then adds one list entry every 0.1 seconds, draining the gems,
 * equipment, materials and other queues in that order and adding a header as each queue empties.
 * ShowRecipeInfo fills the detail panel, marks ingredients the user lacks and shows the craft
 * button only when all three are held; StartCrafting sends that recipe's ID to the server.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Database;

public class UI46_CraftingMenu : UI46_GameMenu
{

    public Text txt_rItem1;
    public Text txt_rItem2;
    public Text txt_rItem3;
    public Text txt_resultItemName;
    public Text txt_resultItemDesc;
    public Text txt_resultItemStats;
    public Text txt_cost;
    public GameObject butt_crafting;
    public GameObject go_missing1;
    public GameObject go_missing2;
    public GameObject go_missing3;
    public PackedSpriteSelector avNeed1;
    public PackedSpriteSelector avNeed2;
    public PackedSpriteSelector avNeed3;
    public PackedSpriteSelector avResultBig;

    public UIScrollList scrollList_recipes;

    /// <summary>
    /// Recipe last passed to ShowRecipeInfo; StartCrafting sends its ID.
    /// </summary>
    private gemrecipeDB.gemRecipeObject selectedRec;

    public PackedSprite iconCurrency;

    /// <summary>
    /// Pending recipes per category, taken front-first by LoadItemUpdate; Setup appends to these
    /// lists without clearing them.
    /// </summary>
    public List<gemrecipeDB.gemRecipeObject> itemQue_gems = new List<gemrecipeDB.gemRecipeObject>();
    public List<gemrecipeDB.gemRecipeObject> itemQue_equipment = new List<gemrecipeDB.gemRecipeObject>();
    public List<gemrecipeDB.gemRecipeObject> itemQue_crafting = new List<gemrecipeDB.gemRecipeObject>();
    public List<gemrecipeDB.gemRecipeObject> itemQue_other = new List<gemrecipeDB.gemRecipeObject>();

    public void Setup()
    {
        ResetDisplay();
        scrollList_recipes.ClearList(true);

        List<gemrecipeDB.gemRecipeObject> wl = gemrecipeDB.GetAllRecipes();
        foreach (gemrecipeDB.gemRecipeObject rec in wl)
        {
            // Category 5 goes to gems (ShowRecipeInfo also adds a stone rank for it); 1, 2, 3 and
            // 6 go to equipment; 16 and 17 go to the queue under the Materials header; everything
            // else goes to other.
            if (itemDB.GetItemInfoByID(rec.giveID).category == 5)
            {
                itemQue_gems.Add(rec);
            }
            else if (itemDB.GetItemInfoByID(rec.giveID).category == 1 || itemDB.GetItemInfoByID(rec.giveID).category == 2 || itemDB.GetItemInfoByID(rec.giveID).category == 3 || itemDB.GetItemInfoByID(rec.giveID).category == 6)
            {
                itemQue_equipment.Add(rec);
            }
            else if (itemDB.GetItemInfoByID(rec.giveID).category == 17 || itemDB.GetItemInfoByID(rec.giveID).category == 16)
            {
                itemQue_crafting.Add(rec);
            }
            else
            {
                itemQue_other.Add(rec);
            }
        }

        // Only the first header is added here; the others come from LoadItemUpdate as each queue
        // empties, so a queue that starts empty never adds the header that follows it.
        AddListBreakItem("Gems");
        // Creating one entry per 0.1 s tick spreads the list's instantiation over many frames.
        InvokeRepeating("LoadItemUpdate", 0f, 0.1f);
    }

    public void ShowRecipeInfo(gemrecipeDB.gemRecipeObject rec)
    {
        ResetDisplay();
        selectedRec = rec;
        bool hasR1 = false;
        bool hasR2 = false;
        bool hasR3 = false;

        avResultBig.SetSprite(itemDB.GetItemAvatar(rec.giveID));

        ItemStruct wItem;
      
        wItem = new ItemStruct(); 
        // Reads reqItemID entries 0 to 2, so a recipe needs at least three required items.
        wItem = itemDB.GetItemInfoByID(rec.reqItemID[0]);
        txt_rItem1.text = wItem.name;
        // Items of category 5 get a rank name from itemDB.stoneRanks, indexed by the item's level.
        if (wItem.category == 5) { txt_rItem1.text += "\n(" + itemDB.stoneRanks[wItem.level] + ")"; }
        avNeed1.SetSprite(itemDB.GetItemAvatar(wItem.id));
        wItem = itemDB.GetItemInfoByID(rec.reqItemID[1]);
        txt_rItem2.text = wItem.name;
        if (wItem.category == 5) { txt_rItem2.text += "\n(" + itemDB.stoneRanks[wItem.level] + ")"; } 
        avNeed2.SetSprite(itemDB.GetItemAvatar(wItem.id));
        wItem = itemDB.GetItemInfoByID(rec.reqItemID[2]);
        txt_rItem3.text = wItem.name;
        if (wItem.category == 5) { txt_rItem3.text += "\n(" + itemDB.stoneRanks[wItem.level] + ")"; }
        avNeed3.SetSprite(itemDB.GetItemAvatar(wItem.id));
        wItem = itemDB.GetItemInfoByID(rec.giveID);
        txt_resultItemName.text = wItem.name;
        txt_resultItemStats.text = wItem.GetStatString();
        txt_resultItemDesc.text = wItem.desc;
        if (wItem.category == 5) { txt_resultItemName.text += "\n(" + itemDB.stoneRanks[wItem.level] + ")"; }
 
        // Gold cost wins over silver; when both are zero, the cost text stays empty from
        // ResetDisplay and the currency icon keeps its last animation.
        if(rec.goldCost>0)
        {
            txt_cost.text = "" + rec.goldCost;
            iconCurrency.PlayAnim("crown");
        }
        else if(rec.silvCost>0)
        {
            txt_cost.text = "" + rec.silvCost;
            iconCurrency.PlayAnim("coin");
        }

        // UserHasItems gives one flag per required ID; a slot with no flag counts as not held, so
        // a list of two flags leaves the third ingredient marked missing.
        List<bool> hasReqs = statHold.UserHasItems(rec.reqItemID);
        if(hasReqs.Count > 0)
        {
            hasR1 = hasReqs[0];
        }
        if (hasReqs.Count > 1)
        {
            hasR2 = hasReqs[1];
        }
        if (hasReqs.Count > 2)
        {
            hasR3 = hasReqs[2];
        }

        if(!hasR1) { go_missing1.SetActive(true); }
        if (!hasR2){ go_missing2.SetActive(true); }
        if (!hasR3) { go_missing3.SetActive(true); }

        if(hasR1 && hasR2 && hasR3)
        {
            butt_crafting.SetActive(true);
        }
        else
        {
            butt_crafting.SetActive(false);
        }
    }

    public void StartCrafting()
    {
        ServerManager.Instance.StartCrafting(selectedRec.ID);
    }

    /// <summary>
    /// Headers are separate list entries from a break prefab whose child SpriteText shows the
    /// category name.
    /// </summary>
    void AddListBreakItem(string cat)
    {
        GameObject go = Instantiate(Resources.Load("prefabs/ListItems/RecipeListItemBreak")) as GameObject;
        go.GetComponentInChildren<SpriteText>().Text = cat;
        scrollList_recipes.AddItem(go);
    }

    /// <summary>
    /// Each call adds at most one recipe, from the first non-empty queue, so all gems come before
    /// equipment, and so on; once every queue is empty it stops its own repeating invoke.
    /// </summary>
    void LoadItemUpdate()
    {
        if(itemQue_gems.Count>0)
        {
            GameObject go = Instantiate(Resources.Load("prefabs/ListItems/RecipeListItem")) as GameObject;
            go.GetComponent<UI46_RecipeListItem>().Setup(itemQue_gems[0]);
            scrollList_recipes.AddItem(go);
            itemQue_gems.RemoveAt(0);
            if (itemQue_gems.Count <= 0)
            {
                AddListBreakItem("Equipment");
            }
        }
        else if (itemQue_equipment.Count > 0)
        {
            GameObject go = Instantiate(Resources.Load("prefabs/ListItems/RecipeListItem")) as GameObject;
            go.GetComponent<UI46_RecipeListItem>().Setup(itemQue_equipment[0]);
            scrollList_recipes.AddItem(go);
            itemQue_equipment.RemoveAt(0);
            if (itemQue_equipment.Count <= 0)
            {
                AddListBreakItem("Materials");
            }
        }
        else if (itemQue_crafting.Count > 0)
        {
            GameObject go = Instantiate(Resources.Load("prefabs/ListItems/RecipeListItem")) as GameObject;
            go.GetComponent<UI46_RecipeListItem>().Setup(itemQue_crafting[0]);
            scrollList_recipes.AddItem(go);
            itemQue_crafting.RemoveAt(0);
            if (itemQue_crafting.Count <= 0)
            {
                AddListBreakItem("Other");
            }
        }
        else if (itemQue_other.Count > 0)
        {
            GameObject go = Instantiate(Resources.Load("prefabs/ListItems/RecipeListItem")) as GameObject;
            go.GetComponent<UI46_RecipeListItem>().Setup(itemQue_other[0]);
            scrollList_recipes.AddItem(go);
            itemQue_other.RemoveAt(0);
        }
        else
        {
            this.CancelInvoke("LoadItemUpdate");
        }
    }

    /// <summary>
    /// Clears every detail field and hides the craft button and missing markers, so ShowRecipeInfo
    /// only needs to turn on what applies.
    /// </summary>
    void ResetDisplay()
    {
        butt_crafting.SetActive(false);
        go_missing1.SetActive(false);
        go_missing2.SetActive(false);
        go_missing3.SetActive(false);
        txt_rItem1.text = string.Empty;
        txt_rItem2.text = string.Empty;
        txt_rItem3.text = string.Empty;
        txt_resultItemName.text = string.Empty;
        txt_resultItemStats.text = string.Empty;
        txt_resultItemDesc.text = string.Empty;
        txt_cost.text = string.Empty;
        avResultBig.SetSprite("none");
        avNeed1.SetSprite("none");
        avNeed2.SetSprite("none");
        avNeed3.SetSprite("none");
    }


}
