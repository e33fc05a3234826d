/*
 * Turns clicks on the effects panel into changes on the selected employee or on every unit, paid
 * for with shared food and cash, with cooldown flags, or with premium charges. Each premium action
 * has an Update...Btn method that copies the saved charge count from GameProgress into a cached
 * int field, shows it, and enables the button only when it is positive. The action methods write
 * back that cached count minus one and then call the same Update method, so the cache must be
 * fresh before a click. Vampirism takes two calls: Vampirism arms it, then PerformVampirism
 * completes it or CancelVampirism disarms it, sharing vampireEmployee and GameLoop.OutForBlood.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Purchasing;

public class EffectsController : MonoBehaviour
    {
        // basic action buttons
        public Button FeedBtn;
        public Button PayBtn;
        public Button YellBtn;
        public Button CandyBtn;
        public Button CoffeeBtn;
        public Button KissBtn;
        public Text FeedQuantity;
        public Text PayQuantity;

        // premium action buttons
        public Button HypnosysBtn;
        public Button ThunderBtn;
        public Button HypnosysBtnRus;
        public Button ThunderBtnRus;
        public Text HypnosysQuantity;
        /// <summary>
        /// Cached Hypnosis charge count, overwritten by UpdateHypnosysBtn from saved progress;
        /// Hypnosis writes this value minus one back, so any value set in the inspector is replaced
        /// in Start before it matters.
        /// </summary>
        public int HypnosysQuantityInt;
        public Text ThunderQuantity;
        public int ThunderQuantityInt;
        public Text HypnosysQuantityRus;
        public Text ThunderQuantityRus;

        // added into update actions
        public Button EnergyDrinkBtn;
        public Button RewardBtn;
        public Text EnergyDrinkQuantity;
        /// <summary>
        /// Cached charge count behind the energy drink button, kept in step by UpdateEnergyDrinkBtn
        /// and spent by GiveEnergyDrink.
        /// </summary>
        public int StimulantsQuantityInt;
        public Text RewardQuantity;
        public int RewardQuantityInt;

        // added Vampirism
        public Button VampirismBtn;
        public Text VampirismQuantity;
        public int VampirismQuantityInt;

        // added Kick
        public Button KickBtn;
        public Text KickQuantity;
        public int KickQuantityInt;
        
        public Button PerformanceX3Btn;
        public Text PerformanceX3Quantity;
        public int PerformanceX3QuantityInt;

        public TextMeshProUGUI CandyTimeTMP;
        public TextMeshProUGUI CoffeeTimeTMP;
        public TextMeshProUGUI KissTimeTMP;

        public GameObject VampireHand;

        /// <summary>
        /// The employee who armed Vampirism, kept between the arming click and the later
        /// PerformVampirism call; CancelVampirism sets it back to null.
        /// </summary>
        private Employee vampireEmployee;

        internal int YellSuccessChance = 70;

        /// <summary>
        /// Only the premium counters are loaded here, so the cached ints match saved data before
        /// the first click; food, cash and cooldown buttons are first refreshed when ShowEffectsUI
        /// runs.
        /// </summary>
        public void Start()
        {
            UpdateKickBtn();
            UpdateHypnosysBtn();
            UpdateThunderBtn();
            UpdateEnergyDrinkBtn();
            UpdateRewardBtn();
            UpdateVampirismBtn();
            UpdatePerformanceX3Btn();
        }

        /// <summary>
        /// A count of zero or below disables the button, which is the first gate in Hypnosis.
        /// </summary>
        public void UpdateHypnosysBtn()
        {
            HypnosysQuantityInt = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Hypnosis);
            HypnosysQuantity.text = (HypnosysQuantityInt).ToString();
            if (HypnosysQuantityInt > 0) HypnosysBtn.interactable = true;
            else HypnosysBtn.interactable = false;
        }

        public void UpdateThunderBtn()
        {
            ThunderQuantityInt = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Thunder);
            ThunderQuantity.text = (ThunderQuantityInt).ToString();
            if (ThunderQuantityInt > 0) ThunderBtn.interactable = true;
            else ThunderBtn.interactable = false;
        }

        public void UpdateEnergyDrinkBtn()
        {
            StimulantsQuantityInt = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Stimulants);
            EnergyDrinkQuantity.text = (StimulantsQuantityInt).ToString();
            if (StimulantsQuantityInt > 0) EnergyDrinkBtn.interactable = true;
            else EnergyDrinkBtn.interactable = false;
        }

        public void UpdateRewardBtn()
        {
            RewardQuantityInt = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Reward);
            RewardQuantity.text = (RewardQuantityInt).ToString();
            if (RewardQuantityInt > 0) RewardBtn.interactable = true;
            else RewardBtn.interactable = false;
        }

        public void UpdateVampirismBtn()
        {
            VampirismQuantityInt = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Vampirism);
            VampirismQuantity.text = (VampirismQuantityInt).ToString();
            if (VampirismQuantityInt > 0) VampirismBtn.interactable = true;
            else VampirismBtn.interactable = false;
        }

        public void UpdateKickBtn()
        {
            KickQuantityInt = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.Kick);
            KickQuantity.text = (KickQuantityInt).ToString();
            if (KickQuantityInt > 0) KickBtn.interactable = true;
            else KickBtn.interactable = false;
        }

        public void UpdatePerformanceX3Btn()
        {
            PerformanceX3QuantityInt = GameProgress.Instance.Data.PremiumActions.GetActionAmount(GameProgress.PremiumActionsListing.PerformanceX3);
            PerformanceX3Quantity.text = (PerformanceX3QuantityInt).ToString();
            if (PerformanceX3QuantityInt > 0) PerformanceX3Btn.interactable = true;
            else PerformanceX3Btn.interactable = false;
        }

        /// <summary>
        /// Activating the panel refreshes the food, cash and cooldown buttons but not the premium
        /// ones; those keep the state from their last Update call.
        /// </summary>
        public void ShowEffectsUI()
        {
            gameObject.SetActive(true);
            UpdateEffectsUI();
        }

        public void HideEffectsUI()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// One unit of food or cash is counted as 100 here: the button turns on at 100 and the
        /// label is whole units by integer division, so 250 food shows "2" and 99 food shows "0"
        /// with the button off.
        /// </summary>
        public void UpdateEffectsUI()
        {

            if (GameLoop.Instance.Storage.Food >= 100)
                FeedBtn.interactable = true;
            else
                FeedBtn.interactable = false;
            FeedQuantity.text = ((GameLoop.Instance.Storage.Food / 100)).ToString();

            if (GameLoop.Instance.Storage.Cash >= 100)
                PayBtn.interactable = true;
            else
                PayBtn.interactable = false;
            PayQuantity.text = (GameLoop.Instance.Storage.Cash / 100).ToString();


            // Yell stays off once the selected employee's fury has reached its maximum, even when
            // the yell itself is allowed.
            if (GameLoop.Instance.CanYell && GameLoop.Instance.SelectedEmployee.Fury != GameLoop.Instance.SelectedEmployee.MaxFury)
            {
                YellBtn.interactable = true;
            }
            else
            {
                YellBtn.interactable = false;
            }

            // While a cooldown runs, the button is off and its timer label shows the time left
            // until the scheduled action; once the flag is back, the label is hidden again.
            if (GameLoop.Instance.CanGiveCandy)
            {
                CandyBtn.interactable = true;
                CandyTimeTMP.gameObject.SetActive(false);
            }
            else
            {
                CandyBtn.interactable = false;
                CandyTimeTMP.gameObject.SetActive(true);
                int minutes, seconds;
                // The remaining seconds are split into minutes and a two-digit seconds field: 125
                // seconds gives minutes 2, seconds 125 - 120 = 5, shown as "2:05".
                seconds = GameActionsManager.SecondsUntilNext(GameActions.GetCandy);
                minutes = seconds / 60;
                seconds = seconds - minutes * 60;
                CandyTimeTMP.text = minutes + ":" + seconds.ToString("D2");
            }

            if (GameLoop.Instance.CanGiveCoffee)
            {
                CoffeeBtn.interactable = true;
                CoffeeTimeTMP.gameObject.SetActive(false);
            }
            else
            {
                CoffeeBtn.interactable = false;
                CoffeeTimeTMP.gameObject.SetActive(true);
                int minutes, seconds;
                seconds = GameActionsManager.SecondsUntilNext(GameActions.MakeCoffee);
                minutes = seconds / 60;
                seconds = seconds - minutes * 60;
                CoffeeTimeTMP.text = minutes + ":" + seconds.ToString("D2");
            }

            if (GameLoop.Instance.CanKiss)
            {
                KissBtn.interactable = true;
                KissTimeTMP.gameObject.SetActive(false);
            }
            else
            {
                KissBtn.interactable = false;
                KissTimeTMP.gameObject.SetActive(true);
                int minutes, seconds;
                seconds = GameActionsManager.SecondsUntilNext(GameActions.EnableKiss);
                minutes = seconds / 60;
                seconds = seconds - minutes * 60;
                KissTimeTMP.text = minutes + ":" + seconds.ToString("D2");
            }
        }

        /// <summary>
        /// Every action method first checks its own button's interactable state, so a call while
        /// the button is off does nothing.
        /// </summary>
        public void Feed()
        {
            if (FeedBtn.interactable)
            {
                // Range with two ints excludes its upper bound, so the index is always inside the
                // array; an empty or missing clip list falls back to the UI click. The sound plays
                // before the employee and stock checks below, so it is heard even when nothing
                // changes.
                AudioClip clip = (GameLoop.Instance.AudioController.ActionsFeed != null && GameLoop.Instance.AudioController.ActionsFeed.Length > 0) ? GameLoop.Instance.AudioController.ActionsFeed[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.ActionsFeed.Length)] : GameLoop.Instance.AudioController.UIClick;
                GameLoop.Instance.AudioController.SFXSource.PlayOneShot(clip);
                var employee = GameLoop.Instance.GetSelectedEmployee();
                // Food is checked again against Balance.UnitPrice, because the button state is
                // only refreshed by UpdateEffectsUI and may still be on after earlier feeds used
                // up the stock.
                if(employee != null && GameLoop.Instance.Storage.Food >= GameLoop.Instance.Balance.UnitPrice)
                {
                    GameLoop.Instance.Storage.Food -= GameLoop.Instance.Balance.UnitPrice;
                    employee.RaiseWillPower(true, 2);
                    UnitStatusManager.DetermineSetAndShowStatusImage(employee);
                    employee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.ActionsFeed);
                }
            }
        }

        public void Pay()
        {
            if (PayBtn.interactable)
            {
                AudioClip clip = (GameLoop.Instance.AudioController.ActionsPay != null && GameLoop.Instance.AudioController.ActionsPay.Length > 0) ? GameLoop.Instance.AudioController.ActionsPay[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.ActionsPay.Length)] : GameLoop.Instance.AudioController.UIClick;
                GameLoop.Instance.AudioController.SFXSource.PlayOneShot(clip);
                var employee = GameLoop.Instance.GetSelectedEmployee();
                if(employee != null && GameLoop.Instance.Storage.Cash >= GameLoop.Instance.Balance.UnitPrice)
                {
                    GameLoop.Instance.Storage.Cash -= GameLoop.Instance.Balance.UnitPrice;
                    var quantity = 2;
                    // Fury drops by up to two and never below zero: an employee with fury 1 ends
                    // at 0 and the second pass is skipped.
                    while (quantity-- > 0)
                    {
                        if (employee.Fury > 0)
                        {
                            employee.Fury--;
                        }
                    }
                    UnitStatusManager.DetermineSetAndShowStatusImage(employee);
                    employee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.ActionsPay);
                }
            }
        }

        public void Yell()
        {
            if (YellBtn.interactable)
            {
                // Yell reuses the kick sound list.
                AudioClip clip = (GameLoop.Instance.AudioController.ActionsKick != null && GameLoop.Instance.AudioController.ActionsKick.Length > 0) ? GameLoop.Instance.AudioController.ActionsKick[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.ActionsKick.Length)] : GameLoop.Instance.AudioController.UIClick;
                GameLoop.Instance.AudioController.SFXSource.PlayOneShot(clip);
                var employee = GameLoop.Instance.GetSelectedEmployee();
                if(employee != null) {
                        employee.RaiseWillPower(true, 2);
                        // A rewarded employee still gains willpower from a yell but no fury;
                        // otherwise fury rises by up to two and stops at MaxFury, so fury 9 with a
                        // maximum of 10 ends at 10.
                        if (!employee.Rewarded)
                        {
                            var quantity = 2;
                            while (quantity-- > 0)
                            {
                                if (employee.Fury < employee.MaxFury)
                                {
                                    employee.Fury++;
                                }
                            }
                        }
                    UnitStatusManager.DetermineSetAndShowStatusImage(employee);
                    employee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.ActionsYell);
                }
            }
        }

        public void GiveCandy()
        {
            if (CandyBtn.interactable)
            {
                AudioClip clip = (GameLoop.Instance.AudioController.ActionsCandy != null && GameLoop.Instance.AudioController.ActionsCandy.Length > 0) ? GameLoop.Instance.AudioController.ActionsCandy[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.ActionsCandy.Length)] : GameLoop.Instance.AudioController.UIClick;
                GameLoop.Instance.AudioController.SFXSource.PlayOneShot(clip);
                Employee employee = GameLoop.Instance.GetSelectedEmployee();
                // The flag is checked again and cleared at once, so a second click before the next
                // refresh cannot give another candy; the scheduled GetCandy action is the one
                // whose remaining time UpdateEffectsUI shows.
                if (employee != null && GameLoop.Instance.CanGiveCandy)
                {
                    GameLoop.Instance.CanGiveCandy = false;
                    GameActionsManager.ScheduleAction(GameLoop.Instance.Balance.CandyWait, GameActions.GetCandy);
                    var quantity = 2;
                    while (quantity-- > 0)
                    {
                        if (employee.Fury > 0)
                        {
                            employee.Fury--;
                        }
                    }
                    UnitStatusManager.DetermineSetAndShowStatusImage(employee);
                    employee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.ActionsCandy);
                }
            }
        }

        public void GiveCoffee()
        {
            if (CoffeeBtn.interactable)
            {
                AudioClip clip = (GameLoop.Instance.AudioController.ActionsCoffee != null && GameLoop.Instance.AudioController.ActionsCoffee.Length > 0) ? GameLoop.Instance.AudioController.ActionsCoffee[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.ActionsCoffee.Length)] : GameLoop.Instance.AudioController.UIClick;
                GameLoop.Instance.AudioController.SFXSource.PlayOneShot(clip);
                Employee employee = GameLoop.Instance.GetSelectedEmployee();
                if (employee != null && GameLoop.Instance.CanGiveCoffee)
                {
                    GameLoop.Instance.CanGiveCoffee = false;
                    GameActionsManager.ScheduleAction(GameLoop.Instance.Balance.CoffeeWait, GameActions.MakeCoffee);
                    // Coffee sets willpower to the game-wide maximum from Balance and the star
                    // count to match, whatever the employee's current level.
                    employee.WillPower = GameLoop.Instance.Balance.MaxWillPower;
                    employee.Stars = GameLoop.Instance.Balance.WillPowerStars;
                    UnitStatusManager.DetermineSetAndShowStatusImage(employee);
                    employee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.ActionsCoffee);
                }
            }
        }

        public void Kiss()
        {
            if (KissBtn.interactable)
            {
                AudioClip clip = (GameLoop.Instance.AudioController.ActionsKiss != null && GameLoop.Instance.AudioController.ActionsKiss.Length > 0) ? GameLoop.Instance.AudioController.ActionsKiss[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.ActionsKiss.Length)] : GameLoop.Instance.AudioController.UIClick;
                GameLoop.Instance.AudioController.SFXSource.PlayOneShot(clip);
                Employee employee = GameLoop.Instance.GetSelectedEmployee();
                if (employee != null && GameLoop.Instance.CanKiss)
                {
                    // The kiss cooldown works like candy and coffee: the flag is cleared and
                    // EnableKiss is scheduled after Balance.KissWait. Fury is then reset to zero.
                    GameLoop.Instance.CanKiss = false;
                    GameActionsManager.ScheduleAction(GameLoop.Instance.Balance.KissWait, GameActions.EnableKiss);
                    employee.Fury = 0;
                    UnitStatusManager.DetermineSetAndShowStatusImage(employee);
                    employee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.ActionsKiss);
                    GameLoop.Instance.PlayKissAnimationCoroutine();
                }
            }
        }

        public void Kick()
        {
            if (KickBtn.interactable)
            {
                AudioClip clip = (GameLoop.Instance.AudioController.ActionsKick != null && GameLoop.Instance.AudioController.ActionsKick.Length > 0) ? GameLoop.Instance.AudioController.ActionsKick[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.ActionsKick.Length)] : GameLoop.Instance.AudioController.UIClick;
                GameLoop.Instance.AudioController.SFXSource.PlayOneShot(clip);
                Employee employee = GameLoop.Instance.GetSelectedEmployee();
                // The charge is spent from the cached count, then UpdateKickBtn reads the stored
                // value back so the label, the button and the cache agree for the next click.
                if (employee != null && KickQuantityInt > 0)
                {
                    GameProgress.Instance.Data.PremiumActions.SetActionAmount(GameProgress.PremiumActionsListing.Kick, KickQuantityInt - 1);
                    // Unlike coffee, thunder and energy drink, a kick fills willpower to the
                    // employee's own MaxWillPower rather than to the Balance value.
                    employee.WillPower = employee.MaxWillPower;
                    UnitStatusManager.DetermineSetAndShowStatusImage(employee);
                    employee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.ActionsKick);
                    UpdateKickBtn();
                }
            }
        }

        public void GiveEnergyDrink()
        {
            if (EnergyDrinkBtn.interactable)
            {
                AudioClip clip = (GameLoop.Instance.AudioController.ActionsGiveEnergyDrink != null && GameLoop.Instance.AudioController.ActionsGiveEnergyDrink.Length > 0) ? GameLoop.Instance.AudioController.ActionsGiveEnergyDrink[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.ActionsGiveEnergyDrink.Length)] : GameLoop.Instance.AudioController.UIClick;
                GameLoop.Instance.AudioController.SFXSource.PlayOneShot(clip);
                Employee employee = GameLoop.Instance.GetSelectedEmployee();
                if (employee != null && StimulantsQuantityInt > 0)
                {
                    GameProgress.Instance.Data.PremiumActions.SetActionAmount(GameProgress.PremiumActionsListing.Stimulants, StimulantsQuantityInt - 1);
                    // Besides filling willpower and stars, the drink sets the employee's stimulant
                    // timer to Balance.EnergyDrinkPlato.
                    employee.StimulantTimeLeft = GameLoop.Instance.Balance.EnergyDrinkPlato;
                    employee.WillPower = GameLoop.Instance.Balance.MaxWillPower;
                    employee.Stars = GameLoop.Instance.Balance.WillPowerStars;
                    UnitStatusManager.DetermineSetAndShowStatusImage(employee);
                    employee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.ActionsEnergyDrink);
                    UpdateEnergyDrinkBtn();
                }
            }
        }

        public void GrantReward()
        {
            if (RewardBtn.interactable)
            {
                AudioClip clip = (GameLoop.Instance.AudioController.ActionsGrantReward != null && GameLoop.Instance.AudioController.ActionsGrantReward.Length > 0) ? GameLoop.Instance.AudioController.ActionsGrantReward[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.ActionsGrantReward.Length)] : GameLoop.Instance.AudioController.UIClick;
                GameLoop.Instance.AudioController.SFXSource.PlayOneShot(clip);
                Employee employee = GameLoop.Instance.GetSelectedEmployee();
                if (employee != null && RewardQuantityInt > 0)
                {
                    GameProgress.Instance.Data.PremiumActions.SetActionAmount(GameProgress.PremiumActionsListing.Reward, RewardQuantityInt - 1);
                    // Setting Rewarded is what makes later yells at this employee skip the fury
                    // increase.
                    employee.Fury = 0; 
                    employee.Rewarded = true;
                    UnitStatusManager.DetermineSetAndShowStatusImage(employee);
                    employee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.ActionsReward);
                    UpdateRewardBtn();
                }
            }
        }

        public void PerformanceX3()
        {
            if (PerformanceX3Btn.interactable)
            {
                Employee employee = GameLoop.Instance.GetSelectedEmployee();
                // An employee who already has the triple performance flag is refused, so no charge
                // is spent on them twice; here the sound plays only when the effect is applied,
                // unlike the other actions.
                if (employee != null && PerformanceX3QuantityInt > 0 && employee.PerformanceX3 == false)
                {
                    AudioClip clip = (GameLoop.Instance.AudioController.ActionsGrantReward != null && GameLoop.Instance.AudioController.ActionsGrantReward.Length > 0) ? GameLoop.Instance.AudioController.ActionsGrantReward[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.ActionsGrantReward.Length)] : GameLoop.Instance.AudioController.UIClick;
                    GameLoop.Instance.AudioController.SFXSource.PlayOneShot(clip);
                    GameProgress.Instance.Data.PremiumActions.SetActionAmount(GameProgress.PremiumActionsListing.PerformanceX3, PerformanceX3QuantityInt - 1);
                    employee.PerformanceX3 = true;
                    // Clearing this flag together with turning PerformanceX3 on marks the effect
                    // as not yet shown for this employee.
                    employee.PerformanceX3AnimationShown = false;
                    UnitStatusManager.DetermineSetAndShowStatusImage(employee);
                    UpdatePerformanceX3Btn();
                }
            }
        }

        public void Vampirism()
        {
            if (VampirismBtn.interactable)
            {
                // The selected employee is stored in the field so PerformVampirism can find them
                // later. No charge is spent while arming; that happens only when a target is
                // drained.
                vampireEmployee = GameLoop.Instance.GetSelectedEmployee();
                if (vampireEmployee != null && VampirismQuantityInt > 0)
                {
                    UnitStatusManager.DetermineSetAndShowStatusImage(vampireEmployee);
                    vampireEmployee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.ActionsVampire);
                    GameLoop.Instance.OutForBlood = true;

                    // The cancel is looked up by method name as a string, so renaming
                    // CancelVampirism silently stops the timeout from clearing the armed state. A
                    // timeout still pending from an earlier arming is dropped first.
                    CancelInvoke("CancelVampirism");
                    Invoke("CancelVampirism", GameLoop.Instance.Balance.VampirismActionTime);
                    // Counts down from Units.Count - 1 to 0 and puts a hand marker on every unit
                    // except the one who armed the effect; each marker is destroyed after the same
                    // time as the timeout, so the markers and the armed state run out together.
                    var quantity = GameLoop.Instance.Units.Count;
                    while (quantity-- > 0)
                    {
                        if (!GameLoop.Instance.Units[quantity].Equals(vampireEmployee))
                        {
                            GameObject go = Instantiate<GameObject>(VampireHand, parent: GameLoop.Instance.Units[quantity].SpriteHandler.UnitObj.transform);
                            Destroy(go, GameLoop.Instance.Balance.VampirismActionTime);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the target unit and first removes every object tagged "VampireHand", so the
        /// VampireHand prefab needs that tag for the markers to vanish on a hit.
        /// </summary>
        public void PerformVampirism(Employee employee)
        {
            GameObject[] hands = GameObject.FindGameObjectsWithTag("VampireHand");
            if (hands != null)
            {
                int h = hands.Length;
                while (h-- > 0)
                {
                    Destroy(hands[h]);
                }
            }

            // A valid target is any unit other than the armed employee. The armed employee gains
            // willpower equal to the target's fury and the target's fury goes to zero: a target
            // with fury 3 leads to RaiseWillPower(true, 3). No armed employee, no target, or the
            // armed employee chosen as target disarms without spending a charge.
            if (vampireEmployee != null && employee != null && !vampireEmployee.Equals(employee))
            {
                vampireEmployee.RaiseWillPower(true, employee.Fury);
                employee.Fury = 0;
                // The charge is spent from the cached count, and UpdateVampirismBtn below reads
                // the stored value back.
                GameProgress.Instance.Data.PremiumActions.SetActionAmount(GameProgress.PremiumActionsListing.Vampirism, VampirismQuantityInt - 1);
                UnitStatusManager.DetermineSetAndShowStatusImage(vampireEmployee);
                UnitStatusManager.DetermineSetAndShowStatusImage(employee);
                vampireEmployee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.ActionsVampireEnd);
                // The timed CancelVampirism set up in Vampirism is not cancelled here, so it still
                // runs later and clears vampireEmployee.
                GameLoop.Instance.OutForBlood = false;
                UpdateVampirismBtn();
            }
            else
            {
                CancelVampirism();
            }
        }

        /// <summary>
        /// Called directly from PerformVampirism and by name from the timer in Vampirism; it clears
        /// the armed state only, while the hand markers rely on their own timed Destroy.
        /// </summary>
        public void CancelVampirism()
        {
            vampireEmployee = null;
            GameLoop.Instance.OutForBlood = false;
        }

        /// <summary>
        /// Thunder needs no selected employee: each unit's willpower and stars are set to the
        /// Balance values and the thunder animation is triggered on each of them.
        /// </summary>
        public void Thunder()
        {
            if (ThunderBtn.interactable)
            {
                AudioClip clip = (GameLoop.Instance.AudioController.ActionsThunder != null && GameLoop.Instance.AudioController.ActionsThunder.Length > 0) ? GameLoop.Instance.AudioController.ActionsThunder[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.ActionsThunder.Length)] : GameLoop.Instance.AudioController.UIClick;
                GameLoop.Instance.AudioController.SFXSource.PlayOneShot(clip);
                if (ThunderQuantityInt > 0)
                {
                    GameProgress.Instance.Data.PremiumActions.SetActionAmount(GameProgress.PremiumActionsListing.Thunder, ThunderQuantityInt - 1);
                    var quantity = GameLoop.Instance.Units.Count;
                    while (quantity-- > 0)
                    {
                        GameLoop.Instance.Units[quantity].WillPower = GameLoop.Instance.Balance.MaxWillPower;
                        GameLoop.Instance.Units[quantity].Stars = GameLoop.Instance.Balance.WillPowerStars;
                        UnitStatusManager.DetermineSetAndShowStatusImage(GameLoop.Instance.Units[quantity]);
                        GameLoop.Instance.Units[quantity].SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.ActionsThunder);
                    }
                    UpdateThunderBtn();
                }
            }
        }

        /// <summary>
        /// Hypnosis spends one charge and sets fury to zero on every unit, with no selected
        /// employee needed.
        /// </summary>
        public void Hypnosis()
        {
            if (HypnosysBtn.interactable)
            {
                AudioClip clip = (GameLoop.Instance.AudioController.ActionsHypnosis != null && GameLoop.Instance.AudioController.ActionsHypnosis.Length > 0) ? GameLoop.Instance.AudioController.ActionsHypnosis[UnityEngine.Random.Range(0, GameLoop.Instance.AudioController.ActionsHypnosis.Length)] : GameLoop.Instance.AudioController.UIClick;
                GameLoop.Instance.AudioController.SFXSource.PlayOneShot(clip);
                if (HypnosysQuantityInt > 0)
                {
                    GameProgress.Instance.Data.PremiumActions.SetActionAmount(GameProgress.PremiumActionsListing.Hypnosis, HypnosysQuantityInt - 1);
                    var quantity = GameLoop.Instance.Units.Count;
                    while (quantity-- > 0)
                    {
                        GameLoop.Instance.Units[quantity].Fury = 0;
                        UnitStatusManager.DetermineSetAndShowStatusImage(GameLoop.Instance.Units[quantity]);
                        GameLoop.Instance.Units[quantity].SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.ActionsHypnosis);
                    }
                    UpdateHypnosysBtn();
                } 
            }
        }

        /// <summary>
        /// Next(100) gives a value from 0 to 99, so a percent of 70 returns true for 70 of the 100
        /// possible values; 0 or below never returns true, and 100 or above always does.
        /// </summary>
        public bool GetRandomBoolBypercent(int percent)
        {
            if (GameLoop.Instance.Random.Next(100) < percent) return true;
            return false;
        }
    }
