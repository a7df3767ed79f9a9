/*
 * Holds one resource grant and turns it into a dictionary keyed by name.
 */
using System.Collections.Generic;

public class kongPackResource
{
    public kongPackResource (){}
    public string resource_type = string.Empty;         // Item type
    public string resource_subtype = string.Empty;      // Item
    public int resource_quantity = 0;                   // Item Quantity
    public int delay_seconds = 0;                       // Time to wait before processing items

    public Dictionary<string,object> toDict()
    {
        // Each key is distinct, so Add never throws for duplicates here.
        Dictionary<string, object> dict = new Dictionary<string, object> ();
        dict.Add ("resource_type", resource_type);
        dict.Add ("resource_subtype", resource_subtype);
        dict.Add ("resource_quantity", resource_quantity);
        dict.Add ("delay_secdonds", delay_seconds);
        return dict;
    }
}
