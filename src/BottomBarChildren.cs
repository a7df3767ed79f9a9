/*
 * Holds a list of child button objects that is set up elsewhere, with no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class BottomBarChildren : MonoBehaviour
{
	public List<GameObject> m_ChildrenButtons = new List<GameObject>();
}
