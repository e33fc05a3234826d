/*
 * Inspector-tuned constants the rest of the game reads through GameLoop.Instance.Balance: starting
 * unit counts and resources, production rates, willpower and fury settings, prices, speeds and
 * event timing.
 */
using UnityEngine;

public class GameBalance : MonoBehaviour
{

    public int CastlePrebuilt;

    [Header("Units")]
    public int Buiders;
    public int Cooks;
    public int IceHandlers;
    public int IceDealers;
    public int Fishers;
    public int MeteoriteCatchers;
    public int Vendors;
    public int Fury;

    [Header("Game")]
    public int MaxGameCycles = 1200;
    /// <summary>
    /// ExchangeController accepts clicks only while Time.timeScale equals this value.
    /// </summary>
    public float GameSpeed = 1f;
    public int CastleCapacity = 2000;
    public int Cookies = 50;
    [Header("Resources")]
    public int Ice = 300;
    public int IceCubes = 900;
    public int Fish = 600;
    public int Food = 300;
    public int Meteorites = 300;
    public int Cash = 10000;
    [Header("Minimal Production")]
    public int ConstructionSpeed = 5;
    public int IceProduction = 5;
    public int IceCubesProduction = 5;
    public int FishProduction = 5;
    public int FoodProduction = 5;
    public int MeteoritesProduction = 5;
    public int CashProduction = 5;
    [Header("Production")]
    public int ConstructionFactor = 2;
    public int IceFactor = 2;
    public int IceCubesFactor = 2;    
    /// <summary>
    /// A Fisher makes FishProduction × FishFactor per pass at full performance: 5 × 2 = 10.
    /// </summary>
    public int FishFactor = 2;
    public int FoodFactor = 2;
    public int MeteoritesFactor = 2;
    public int CashFactor = 2;
    /// <summary>
    /// Load per trip; Employee triples it in X3 mode.
    /// </summary>
    public int CanCarry = 300;
    public int MaxPerType = 5;
    public int MaxBuilders = 10;
    [Header("Mental Health")]
    public float ActionTime = 2f;
    public float VampirismActionTime = 5f;
    public float VampirismEndActionTime = 1f;  
    public int WillPower = 60;
    public int MaxWillPower = 60;
    public int WillPowerStarvation = 1;
    /// <summary>
    /// Employee takes MaxWillPower / WillPowerStars as willpower per star (60 / 5 = 12) with
    /// integer division, so this must not be 0.
    /// </summary>
    public int WillPowerStars = 5; 
    public int MaxFury = 5;
    public float[] FuryRunTime = new float[2] { 2f, 8f };
    public float FuryStopTime = 1f;
    public int CandyWait = 10;
    public int CoffeeWait = 60;
    public int KissWait = 60;
    public int EnergyDrinkPlato = 60;
    [Header("Pricing")]
    public int UnitPrice = 100;
    public int FireUnitPrice = 100;
    public int UpgradePrice = 300;
    public int UpgradeTime = 30;
    [Header("Speed")]
    public float[] GenericSpeed = new float[2] {1f, 1.75f } ;

    [Header("Advanced")]
    public float NMARadius = 0.5f;
    public int Event1MinStart = 300;
    public int Event1MaxStart = 360;
    public int Event2MinStart = 300;
    public int Event2MaxStart = 360;
    public int Event2Length = 180;
    public int LogLifeSpan = 20;
    /// <summary>
    /// Not public, so Unity neither shows nor serializes these; they keep these initial values
    /// unless code sets them.
    /// </summary>
    internal int Event1Start = 300;
    internal int Event2Start = 600;
    public int SecretaryNotificationSpan = 20;
    public int DistractingFemaleLifeSpan = 120;

    public float FFTimeScale = 5f;
}
