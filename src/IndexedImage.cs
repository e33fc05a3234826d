/*
 * Pairs a scene object with an integer index; its text form is the object's name.
 */
using System;
using UnityEngine;

public class IndexedImage : IComparable<IndexedImage>
{
    public GameObject ImageObj;
    public int Index;

    public IndexedImage(GameObject imageObj, int index)
    {
        ImageObj = imageObj;
        Index = index;
    }

    public int CompareTo(IndexedImage other)
    {
        // Compares other to this, so sorting puts higher indices first.
        return other.Index.CompareTo(Index);
    }

    public override string ToString()
    {
        return ImageObj.name;
    }
}
