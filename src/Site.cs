/*
 * Serializable set of world positions taken from scene objects that carry a given tag, plus a Busy
 * flag.
 */
using System;
using UnityEngine;
[Serializable]
public class Site
{

    public bool Busy;
    public CustomVector2[] Positions;

    public Site(string posTag)
    {
        PopulatePositionsArray(posTag);
    }

    public void PopulatePositionsArray(string posTag)
    {
        GameObject[] siteObjs = GameObject.FindGameObjectsWithTag(posTag);
        // When no object has the tag, Positions is left unassigned and stays null.
        if (siteObjs.Length > 0)
        {
            // Sorted by name with string comparison, so the index order is stable; note that
            // "Pos10" sorts before "Pos2".
            Array.Sort(siteObjs, (x, y) => x.name.CompareTo(y.name));
            Positions = new CustomVector2[siteObjs.Length];
            for (int i = 0; i < siteObjs.Length; i++)
                Positions[i] = new CustomVector2(siteObjs[i].transform.position, false);
        }
    }
}
