/*
 * Runs an in-level shop that offers up to three configurable bonus items, paid for with cookies
 * from the save data. Start fills in or hides each offer button and localizes the window captions.
 * Update shows the shop button with a countdown during two game-cycle windows until something is
 * bought. Each BuyItem method checks the cookie balance, deducts the price, adds the goods through
 * AddItems, saves and closes the menu. After that, sold keeps the shop button hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class KontrabandaManager : MonoBehaviour {
    [Header("For game designer")]
    public BonusItem item1;
    /// <summary>
    /// Fields ending in 1, 2 and 3 each describe one offer: what it gives, its picture, quantity,
    /// description and cookie price.
    /// </summary>
    public Sprite image1;
    public int amount1;
    public string bonusText1;
    public int price1;

    public BonusItem item2;
    public Sprite image2;
    public int amount2;
    public string bonusText2;
    public int price2;

    public BonusItem item3;
    public Sprite image3;
    public int amount3;
    public string bonusText3;
    public int price3;

    public int FirstAppearanceTime;   //Время проигрывания в циклах первого появления в игре кнопки с бонусом
    public int FirstShowDuration;     //Длительность в циклах первого появления в игре кнопки с бонусом

    public int SecondAppearanceTime;    //Время проигрывания в циклах второго появления в игре кнопки с бонусом
    public int SecondShowDuration;      //Длительность в циклах второго появления в игре кнопки с бонусом

    /// <summary>
    /// Only a purchase sets this and nothing here clears it, so each instance of this component
    /// allows at most one purchase.
    /// </summary>
    private bool sold;

    public enum BonusItem {
        Fish,
        Food,
        Star,
        Cash,
        Ice,
        IceCubes,
        Time
    }

    [Header("References")]
    public GameObject BonusMenu;
    public GameObject BonusMenuBackground;
    public GameObject BonusButton;
    public TextMeshProUGUI TimerTMP;

    public Button Button1;
    public Button Button2;
    public Button Button3;

    public Image Image1;
    public Image Image2;
    public Image Image3;

    public Text BonusDescText1;
    public Text BonusDescText2;
    public Text BonusDescText3;

    public Text BonusPriceText1;
    public Text BonusPriceText2;
    public Text BonusPriceText3;

    public Text KontrabandaWindowCaptionText;
    public Text KontrabandistText;

    private void Start() {
        // An offer with no sprite or an empty description has its button hidden; otherwise its
        // image, text and price are shown.
        if (image1 == null || bonusText1 == string.Empty)
            Button1.gameObject.SetActive(false);
        else {
            Image1.sprite = image1;
            BonusDescText1.text = bonusText1;
            BonusPriceText1.text = price1.ToString();
        }

        if (image2 == null || bonusText2 == string.Empty)
            Button2.gameObject.SetActive(false);
        else {
            Image2.sprite = image2;
            BonusDescText2.text = bonusText2;
            BonusPriceText2.text = price2.ToString();
        }

        if (image3 == null || bonusText3 == string.Empty)
            Button3.gameObject.SetActive(false);
        else {
            Image3.sprite = image3;
            BonusDescText3.text = bonusText3;
            BonusPriceText3.text = price3.ToString();
        }

        MultiLang mLang = new MultiLang();
        string lang;

        // A missing language setting is written as English and saved, so later reads find it.
        if (PlayerPrefs.HasKey("language")) {
            lang = PlayerPrefs.GetString("language");
        } else {
            PlayerPrefs.SetString("language", "English");
            PlayerPrefs.Save();

            print("Ошибка, в настройках нет строки language. Переключаю на английский.");
            lang = "English";
        }
        mLang.SetLanguage(lang);
        KontrabandaWindowCaptionText.text = mLang.GetStringEx("KontrabandaWindowCaption");
        KontrabandistText.text = mLang.GetStringEx("Kontrabandist");
    }

    private void Update() {
        // While the menu is open, or once an item is sold, the shop button stays hidden.
        if (!sold && !BonusMenu.activeSelf) {
            // Both window bounds are inclusive. Example: FirstAppearanceTime 100 and
            // FirstShowDuration 30 show the button from cycle 100 through cycle 130.
            bool firstRevealed = (GameLoop.Instance.GameCycles >= FirstAppearanceTime && GameLoop.Instance.GameCycles <= (FirstAppearanceTime + FirstShowDuration));
            bool secondRevealed = (GameLoop.Instance.GameCycles >= SecondAppearanceTime && GameLoop.Instance.GameCycles <= (SecondAppearanceTime + SecondShowDuration));

            BonusButton.SetActive(firstRevealed || secondRevealed);
            
            // The value stays -1 outside both windows. Inside a window it counts the remaining
            // cycles, so cycle 120 in the example shows 10. If the windows overlap, the first
            // window wins.
            int time = -1;

            if (firstRevealed) {
                time = FirstAppearanceTime + FirstShowDuration - GameLoop.Instance.GameCycles;
            } else if (secondRevealed) {
                time = SecondAppearanceTime + SecondShowDuration - GameLoop.Instance.GameCycles;
            }

            
            TimerTMP.text = time.ToString();
        }
        else BonusButton.SetActive(false);
    }

    /// <summary>
    /// Resumes the game on every exit, including the one that follows a purchase.
    /// </summary>
    public void ExitBonusMenu() {
        BonusMenu.SetActive(false);
        BonusMenuBackground.SetActive(false);
        Resume();
    }

    /// <summary>
    /// Opening the menu hides the countdown button, but this method does not pause the game.
    /// </summary>
    public void ShowBonusMenu() {
        BonusButton.SetActive(false);
        BonusMenu.SetActive(true);
        BonusMenuBackground.SetActive(true);
    }

    public void BuyItem1() {
        // Nothing happens without loaded save data; a short balance only prints the shortfall.
        if (GameProgress.Instance.Data != null)
            if (GameProgress.Instance.Data.Cookies >= price1) {
                print("Есть " + GameProgress.Instance.Data.Cookies + "печенек при необходимых " + price1 + ". Совершаем сделку.");
                // Cookies are deducted before AddItems, which copies the new balance into
                // GameLoop, and before saving, so the saved balance already includes the charge.
                GameProgress.Instance.Data.Cookies -= price1;
                AddItems(item1, amount1);
                GameProgress.Instance.Save(false);
                ExitBonusMenu();

                // This is set after ExitBonusMenu, so the next Update hides the shop button for
                // good.
                sold = true;
            } else {
                print("Не хватает " + (price1 - GameProgress.Instance.Data.Cookies) + " печенек");
            }
    }

    public void BuyItem2() {
        if (GameProgress.Instance.Data != null)
            if (GameProgress.Instance.Data.Cookies >= price2) {
                print("Есть " + GameProgress.Instance.Data.Cookies + "печенек при необходимых " + price2 + ". Совершаем сделку.");
                GameProgress.Instance.Data.Cookies -= price2;
                AddItems(item2, amount2);
                GameProgress.Instance.Save(false);
                ExitBonusMenu();

                sold = true;
            } else {
                print("Не хватает " + (price2 - GameProgress.Instance.Data.Cookies) + " печенек");
            }
    }

    public void BuyItem3() {
        if (GameProgress.Instance.Data != null)
            if (GameProgress.Instance.Data.Cookies >= price3) {
                print("Есть " + GameProgress.Instance.Data.Cookies + "печенек при необходимых " + price3 + ". Совершаем сделку.");
                GameProgress.Instance.Data.Cookies -= price3;
                AddItems(item3, amount3);
                GameProgress.Instance.Save(false);
                ExitBonusMenu();

                sold = true;
            } else {
                print("Не хватает " + (price3 - GameProgress.Instance.Data.Cookies) + " печенек");
            }
    }

    /// <summary>
    /// Storage goods are added in hundreds, so amount 3 of Fish adds 300. Time instead adds the
    /// amount unscaled to MaxGameCycles.
    /// </summary>
    public void AddItems(BonusItem item, int amount) {
        print("добавляем " + amount + " " + item);
        switch (item) {
            case BonusItem.Fish:
                GameLoop.Instance.Storage.Fish += (amount * 100);
                break;
            case BonusItem.Food:
                GameLoop.Instance.Storage.Food += (amount * 100);
                break;
            case BonusItem.Star:
                // The Star item is credited to Meteorites.
                GameLoop.Instance.Storage.Meteorites += (amount * 100);
                break;
            case BonusItem.Cash:
                GameLoop.Instance.Storage.Cash += (amount * 100);
                break;
            case BonusItem.Ice:
                GameLoop.Instance.Storage.Ice += (amount * 100);
                break;
            case BonusItem.IceCubes:
                GameLoop.Instance.Storage.IceCubes += (amount * 100);
                break;
            case BonusItem.Time:
                GameLoop.Instance.Balance.MaxGameCycles += amount;
                break;
            default:
                print("Нестандартная покупка. Товара нет в списке BonusItemManager.AddItems");
                break;
        }

        // Copies the balance from the save data, where the buy methods have already deducted the
        // price.
        GameLoop.Instance.Cookies = GameProgress.Instance.Data.Cookies;
    }

    public void Pause() {
        GameLoop.Instance.Pause();
    }
    public void Resume() {
        GameLoop.Instance.Resume();
    }
}
