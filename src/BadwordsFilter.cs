using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Masks the words of the list in Resources/badwords (one a line) in player-written text, such
/// as chat lines and names: each letter of a listed word becomes '*', whatever its case.
/// </summary>
public static class BadwordsFilter
{
	private static List<string> words = null;

	private static void loadWords()
	{
		words = new List<string>();
		TextAsset ta = Resources.Load("badwords") as TextAsset;
		if (ta == null)
		{
			D.LogWarning("[BadwordsFilter] no word list");
			return;
		}
		foreach (string line in ta.text.Split('\n'))
		{
			string w = line.Trim().ToLowerInvariant();
			if (w.Length > 0)
			{
				words.Add(w);
			}
		}
	}

	/// <summary>
	/// A listed word is masked where it stands as a word of its own, not inside a longer one
	/// ("class" keeps its letters).
	/// </summary>
	public static string CheckForBadWords(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		if (words == null)
		{
			loadWords();
		}

		string lower = text.ToLowerInvariant();
		StringBuilder sb = new StringBuilder(text);
		foreach (string w in words)
		{
			int at = lower.IndexOf(w);
			while (at >= 0)
			{
				bool startOk = at == 0 || !char.IsLetterOrDigit(lower[at - 1]);
				bool endOk = at + w.Length == lower.Length || !char.IsLetterOrDigit(lower[at + w.Length]);
				if (startOk && endOk)
				{
					for (int i = at; i < at + w.Length; i++)
					{
						sb[i] = '*';
					}
				}
				at = lower.IndexOf(w, at + 1);
			}
		}
		return sb.ToString();
	}
}
