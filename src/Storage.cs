using System;
using UnityEngine;

/// <summary>
/// Default object for handling resource storage
/// </summary>
[Serializable]
public class Storage : Site
{
    /// <summary>
    /// How much ice do we have
    /// </summary>
    public int Ice;

    /// <summary>
    /// How much cubes do we have
    /// </summary>
    public int IceCubes;

    /// <summary>
    /// How much fish do we have
    /// </summary>
    public int Fish;

    /// <summary>
    /// How much food do we have
    /// </summary>
    public int Food;

    /// <summary>
    /// How much meteorites do we have
    /// </summary>
    public int Meteorites;

    /// <summary>
    /// How much cash do we have
    /// </summary>
    public int Cash;

    /// <summary>
    /// If we have 0 units inside ( One does not count ), mark this storage as it can not be accessed
    /// </summary>
    public bool CanBeAccessed = true;

    /// <summary>
    /// Max allowed amount of ice
    /// </summary>
    public int MaxIce = int.MaxValue;

    /// <summary>
    /// Max allowed amount of cubes
    /// </summary>
    public int MaxIceCubes = int.MaxValue;

    /// <summary>
    /// Max allowed amount of fish
    /// </summary>
    public int MaxFish = int.MaxValue;

    /// <summary>
    /// Max allowed amount of startmateor
    /// </summary>
    public int MaxMeteorites = int.MaxValue;

    /// <summary>
    /// Max allowed amount of cash
    /// </summary>
    public int MaxCash = int.MaxValue;
    
    /// <summary>
    /// Max allowed amount of food
    /// </summary>
    public int MaxFood = int.MaxValue;

    /// <summary>
    /// Storage inherits all from the Site objects
    /// </summary>
    /// <param name="posTag">Position tag</param>
    public Storage(string posTag) : base(posTag)
    {
    }
}
