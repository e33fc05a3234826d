/*
 * Refreshes a resource header once per second from GameLoop's storage, castle and cycle counters,
 * and slides the header in or out through its Animator. Start caches the Animator and CanvasGroup
 * that SwitchHeaderState relies on.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeaderController : MonoBehaviour
{
    public Text FoodText;
    public Text CashText;
    public Text IceCubesText;
    public Text CastleText;
    public Slider CastleSlider;
    public Image CastleSliderFill;
    public Text TimeLeftText;
    public Text UnitsText;

    private Animator animator;
    private CanvasGroup canvasGroup;
    private int headerSlideOut = Animator.StringToHash("HeaderSlideOut");
    private int headerSlideIn = Animator.StringToHash("HeaderSlideIn");

    // Use this for initialization
    void Start()
    {
        animator = gameObject.GetComponent<Animator>();
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
        // The string must match updateStats' name; it first runs one second after Start.
        InvokeRepeating("updateStats", 1.0f, 1.0f);
    }

    public void SwitchHeaderState()
    {
        // Only a fully shown or fully hidden header reacts, so presses during a slide are ignored.
        if (canvasGroup.alpha == 1)
        {
            animator.Play(headerSlideOut);
        }
        else if (canvasGroup.alpha == 0)
        {
            animator.Play(headerSlideIn);
        }
    }

    private void updateStats()
    {
        FoodText.text = (GameLoop.Instance.Storage.Food / 100).ToString();
        CashText.text = (GameLoop.Instance.Storage.Cash / 100).ToString();
        IceCubesText.text = (GameLoop.Instance.Storage.IceCubes / 100).ToString();
        UnitsText.text = GameLoop.Instance.CountGenericUnits().ToString();
        CastleText.text = (GameLoop.Instance.Castle.Prebuilt / 100).ToString() + "|" + (GameLoop.Instance.Castle.Capacity / 100).ToString();
        float castlePercentage = (float)(GameLoop.Instance.Castle.Prebuilt) / GameLoop.Instance.Castle.Capacity;

        CastleSlider.value = castlePercentage;
        // Red falls and green rises with progress: at 0.5 the colour is (0.85, 0.85, 0.35).
        CastleSliderFill.color = new Color(1.0f - castlePercentage + 0.35f, castlePercentage + 0.35f, 0.35f);

        // Remaining cycles are shown as seconds, so 125 left reads 2:05.
        int secondsLeft = (GameLoop.Instance.Balance.MaxGameCycles - GameLoop.Instance.GameCycles);
        int minutesLeft = secondsLeft / 60;
        secondsLeft -= minutesLeft * 60;
        TimeLeftText.text = minutesLeft.ToString() + ":" + secondsLeft.ToString("D2");
    }
}
