using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The portrait materials by avatar name, loaded from Resources/materials/avatars once and kept.
/// An unknown name gives null.
/// </summary>
public static class avatarManager
{
	private static Dictionary<string, Material> avatars = new Dictionary<string, Material>();

	public static Material getAvatar(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		Material mat;
		if (avatars.TryGetValue(name, out mat) && mat != null)
		{
			return mat;
		}
		mat = Resources.Load("materials/avatars/" + name, typeof(Material)) as Material;
		if (mat != null)
		{
			avatars[name] = mat;
		}
		return mat;
	}
}
