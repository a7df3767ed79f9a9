/*
 * Two static tables keyed by the same five ids: one gives a remote tutorial image location for
 * each id, the other a line of text for that same id.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialWWWImageDB
{
    /// <summary>
    /// Ids 7, 11 and 40 share one image and one text. Indexing either table with any other id
    /// throws KeyNotFoundException, so lookups need TryGetValue or ContainsKey.
    /// </summary>
    public static Dictionary<int, string> tutWWWLinks = new Dictionary<int, string>
    {
        {4, "http://cdn.games.example/img/tuts/tutsplash-shielding-pad-small.png"},
        {5, "http://cdn.games.example/img/tuts/tutsplash-jumping-pad.png"},
        {7, "http://cdn.games.example/img/tuts/tutsplash-jackals-pad.png"},
        {11, "http://cdn.games.example/img/tuts/tutsplash-jackals-pad.png"},
        {40, "http://cdn.games.example/img/tuts/tutsplash-jackals-pad.png"},
    };

    public static Dictionary<int, string> fallbackText = new Dictionary<int, string>
    {
        {4, "Use the priest's BLESS skill to protect your heroes' health points"},
        {5, "Some heroes can jump higher. Attack from above for extra damage!"},
        {7, "Jackals are weak alone. but band together to deal extra damage with allies nearby."},
        {11, "Jackals are weak alone. but band together to deal extra damage with allies nearby."},
        {40, "Jackals are weak alone. but band together to deal extra damage with allies nearby."},
    };

}
