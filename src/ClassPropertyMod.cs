/*
 * A value record that ties a class ID and a property ID to an integer modifier.
 */
using UnityEngine;

public struct ClassPropertyMod
{
    public int classID;
    public int propertyID;
    public int modifier;

    public ClassPropertyMod(int classID, int propertyID, int modifier)
    {
        this.classID = classID;
        this.propertyID = propertyID;
        this.modifier = modifier; 
    }
}
