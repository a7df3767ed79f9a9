/*
 * Wraps one StoreItemBlock, passing it a store entry and optional promotion, or shifting the block
 * 9000 along z when the entry is null.
 */
using UnityEngine;

public class StoreListItem : MonoBehaviour
{
	public StoreItemBlock block1;
	

	public void Setup(Database.storeDB.StoreImport anItem, EventManager.StoreItemEvent promoInfo = null)
	{
        if (anItem != null)
		{
			block1.Setup(anItem, promoInfo);
		}
		else
		{
			block1.gameObject.transform.Translate(new Vector3(0,0,9000));
		}
	}
}
