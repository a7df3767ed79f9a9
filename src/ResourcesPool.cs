/*
 * Load returns the Resources asset at res_name as a GameObject, or null if it is missing or of
 * another type.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcesPool
{
	private static Dictionary<string, GameObject> dict;

	public ResourcesPool()
	{
		dict = new Dictionary<string, GameObject>();
	}

	public static GameObject Load(string res_name)
	{
		return Resources.Load(res_name) as GameObject;
	}

	
}
