/*
 * Wraps one StoreItemBlock2, passing it a real-money store item, or shifting the block 9000 along
 * z when the item is null.
 */
using UnityEngine;

public class StoreListItem2 : MonoBehaviour
{
    public StoreItemBlock2 block1;
  
    public void Setup(StoreItem anItem)
    {
        if (anItem != null)
        {
            block1.Setup(anItem);
        }
        else
        {
            block1.gameObject.transform.Translate(new Vector3(0,0,9000));
        }
    }
}
