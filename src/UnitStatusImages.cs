/*
 * Holds the inspector-assigned sprites for unit status icons and exposes them through a static
 * Instance.
 */
using UnityEngine;

/// <summary>
/// The status icons shown above units. Progress arrays hold 11 frames (0..10 tenths done).
/// </summary>
public class UnitStatusImages : MonoBehaviour
{
    private static UnitStatusImages instance;

    public static UnitStatusImages Instance
    {
        get { return instance; }
    }

    public Sprite Walk;
    public Sprite Angry;
    public Sprite Horny;
    public Sprite WTF;

    public Sprite Ice;
    public Sprite IceCubes;
    public Sprite Fish;
    public Sprite Food;
    public Sprite Meteorites;
    public Sprite Cash;

    public Sprite NoIce;
    public Sprite NoIceCubes;
    public Sprite NoFish;
    public Sprite NoFood;
    public Sprite NoMeteorites;
    public Sprite NoCash;

    public Sprite[] Sleep;
    public Sprite[] IceProgress;
    public Sprite[] ConstuctionProgress;
    public Sprite[] IceCubesProgress;
    public Sprite[] FishProgress;
    public Sprite[] FoodProgress;
    public Sprite[] MeteoritesProgress;
    public Sprite[] CashProgress;

    private void Awake()
    {
        // Unity's == treats a destroyed component as null, so once the first holder is gone, the
        // next copy to wake takes the slot. While the first holder lives, later copies stay in the
        // scene, but Instance never returns them.
        if (instance == null)
        {
            instance = this;
        }
    }
}
