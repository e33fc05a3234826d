/*
 * Drives a fuller header. Once per second it swaps the power-station sprite by castle progress,
 * refreshes resource and cookie counts from GameLoop, and formats a countdown that blinks red near
 * the end. Half a second after Start a coroutine writes the 50, 75 and 100 percent castle
 * milestones. SwitchHeaderMode toggles the resource panels and refreshes at once. Storage and
 * castle values are divided by 100 before display.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using TMPro;

public class HeaderControllerEx : MonoBehaviour
{
    public SpriteRenderer PowerStationSpriteRenderer;
    public Sprite PowerStation2;
    public Sprite PowerStation3;
    public Sprite PowerStation4;
    public Sprite PowerStation5;
    public Sprite PowerStation6;
    public Text IceText;
    public Text IceCubesText;
    public Text FishText;
    public Text FoodText;
    public Text StarsText;
    public Text CashText;
    public TextMeshProUGUI CookiesTMP;
    public Text CastleText;
    public Text Done_50;
    public Text Done_75;
    public Text Done_100;
    public Slider CastleSlider;
    public Image Progress;
    public Text TimeLeftText;
    /// <summary>
    /// When false, the resource and castle texts stop updating, but the sprite and timer still do.
    /// </summary>
    public bool ShowData = true;

    public GameObject OtherData;
    public GameObject EmployeeData;
    public GameObject ResourcesData;
    public Image EmployeeImage;
    public Text EmployeePosition;

    public Sprite BuiderImage;
    public Sprite BuiderFuryImage;
    public Sprite CookImage;
    public Sprite CookFuryImage;
    public Sprite IceHandlerImage;
    public Sprite IceHandlerFuryImage;
    public Sprite IceDealerImage;
    public Sprite IceDealerFuryImage;
    public Sprite FisherImage;
    public Sprite FisherFuryImage;
    public Sprite MeteoriteCatcherImage;
    public Sprite MeteoriteCatcherFuryImage;
    public Sprite VendorImage;
    public Sprite VendorFuryImage;
    public Image WillPowerImage;
    public Image FuryImage;
    public Sprite[] PointsWillPower;
    public Sprite[] PointsFury;
    public GameObject HeaderImage;

    public Button HeaderBtn;
    public Sprite HeaderBtnImg1;
    public Sprite HeaderBtnImg2;

    /// <summary>
    /// Milestones in displayed units, set only by updateScores.
    /// </summary>
    internal int Done50;
    internal int Done75;
    internal int Done100;
    /// <summary>
    /// Last castle fraction from GetCastleDonePerc, between 0 and 1 while Prebuilt stays within
    /// capacity.
    /// </summary>
    internal float CastleDonePerc;

    // Use this for initialization
    void Start()
    {
        // Runs UpdateStats right away and then each second; the string must match the method name.
        InvokeRepeating("UpdateStats", 0.0f, 1.0f);
        StartCoroutine(updateScores());
    }

    private System.Collections.IEnumerator updateScores()
    {
        yield return new WaitForSeconds(0.5f);
        // Capacity is divided by 100 before scaling, so a capacity of 10000 shows 50, 75 and 100.
        Done50 = (int)(((GameLoop.Instance.Balance.CastleCapacity / 100) * 0.5f));
        Done75 = (int)(((GameLoop.Instance.Balance.CastleCapacity / 100) * 0.75f));
        Done100 = (GameLoop.Instance.Balance.CastleCapacity / 100);
        Done_50.text = Done50.ToString();
        Done_75.text = Done75.ToString();
        Done_100.text = Done100.ToString();
    }

    public void SwitchHeaderMode()
    {
        GameLoop.Instance.AudioController.SFXSource.PlayOneShot(GameLoop.Instance.AudioController.UIClick);
        ShowData = !ShowData;
        if (ShowData)
        {
            HeaderBtn.image.sprite = HeaderBtnImg1;
        }
        else
        {
            HeaderBtn.image.sprite = HeaderBtnImg2;
        }

        HeaderImage.SetActive(ShowData);
        ResourcesData.SetActive(ShowData);
        OtherData.SetActive(ShowData);
        // Refreshes immediately, so the panels show current numbers without waiting up to a second
        // for the next tick.
        UpdateStats();
    }

    public void UpdateSelectionData()
    {
    }

    public float GetCastleDonePerc()
    {
        // Uses Balance.CastleCapacity as the denominator, so 2500 prebuilt of 10000 gives 0.25.
        return (float)(GameLoop.Instance.Castle.Prebuilt) / GameLoop.Instance.Balance.CastleCapacity;
    }

    public void UpdateStats()
    {
        CastleDonePerc = GetCastleDonePerc();
        float PerCent = CastleDonePerc * 100;
        // At 19 percent or less, or above 100, no branch matches and the current sprite stays; 45
        // percent picks PowerStation3 and exactly 100 picks PowerStation6.
        if (PerCent > 19f && PerCent <= 39f)
        {
            PowerStationSpriteRenderer.sprite = PowerStation2;
        }
        else if (PerCent > 39f && PerCent <= 49f)
        {
            PowerStationSpriteRenderer.sprite = PowerStation3;
        }
        else if (PerCent > 49f && PerCent <= 74f)
        {
            PowerStationSpriteRenderer.sprite = PowerStation4;
        }
        else if (PerCent > 74f && PerCent < 100f)
        {
            PowerStationSpriteRenderer.sprite = PowerStation5;
        }
        else if (PerCent == 100f)
        {
            PowerStationSpriteRenderer.sprite = PowerStation6;
        }

        if (ShowData)
        {
            // Castle text, slider and fill update only while OtherData is active.
            if (OtherData.activeSelf)
            {
                CastleText.text = (GameLoop.Instance.Castle.Prebuilt / 100).ToString();
                CastleSlider.value = CastleDonePerc;
                Progress.fillAmount = CastleDonePerc;
            }
            CookiesTMP.text = GameLoop.Instance.Cookies.ToString();
            IceText.text = (GameLoop.Instance.Storage.Ice / 100).ToString();
            IceCubesText.text = (GameLoop.Instance.Storage.IceCubes / 100).ToString();
            FishText.text = (GameLoop.Instance.Storage.Fish / 100).ToString();
            FoodText.text = (GameLoop.Instance.Storage.Food / 100).ToString();
            StarsText.text = (GameLoop.Instance.Storage.Meteorites / 100).ToString();
            CashText.text = (GameLoop.Instance.Storage.Cash / 100).ToString();
        }

        int secondsLeft = (GameLoop.Instance.Balance.MaxGameCycles - GameLoop.Instance.GameCycles);
        // In the last 30 seconds the colour alternates each tick, red on even counts and white on
        // odd.
        if (secondsLeft <= 30)
        {
            if (secondsLeft % 2 == 0)
            {
                TimeLeftText.color = Color.red;
            }
            else
            {
                TimeLeftText.color = Color.white;
            }
        }
        else
        {
            TimeLeftText.color = Color.white;
        }

        // Splits into minutes and zero-padded seconds, so 95 remaining reads 1:35.
        int minutesLeft = secondsLeft / 60;
        secondsLeft -= minutesLeft * 60;
        TimeLeftText.text = minutesLeft.ToString() + ":" + secondsLeft.ToString("D2");
    }
}
