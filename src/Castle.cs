/*
 * Serializable site whose Prebuilt count builders raise until it reaches Capacity.
 */
using UnityEngine;

[System.Serializable]
public class Castle : Site
{
    public int Prebuilt;
    public int Capacity;

    public Castle(string posTag) : base(posTag)
    {

    }
}
