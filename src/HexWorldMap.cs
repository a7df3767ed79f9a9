/*
 * Component whose only state is a public list of Hex entries; it has no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class HexWorldMap : MonoBehaviour
{
    public List<Hex> hexArray;

}
