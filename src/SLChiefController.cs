/*
 * Runs a 30-second timed request on a clickable object, which can end in one of two ways. A
 * looping coroutine fires idle animation triggers, a repeating call shows the seconds left once
 * per second, and Update advances the shared age timer. If age reaches 30 seconds first, every
 * unit gets RaiseWillPower(false, 2), an info dialog opens and the object deactivates. A short tap
 * on an object with the same tag, while storage holds enough food, pays RequiredFood and
 * deactivates it instead. Both endings reset age to zero, so the next activation starts the
 * countdown again at 30.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SLChiefController : MonoBehaviour
{
		/// <summary>
		/// Food taken from storage on a successful tap; a tap ends the request only when storage
		/// holds at least this much.
		/// </summary>
		public int RequiredFood = 100;
		/// <summary>
		/// Destroyed on the first short tap, whether or not there is enough food.
		/// </summary>
		public GameObject Arrow;
		public string Message;
		public bool Interactable;
		/// <summary>
		/// Set by any short tap on the object, even one that cannot pay; nothing here clears it.
		/// </summary>
		public bool WasClicked;
		public Text CountDownText;
		
		private Animator animator;
		private UnityEngine.Events.UnityAction onOk;
		
		/// <summary>
		/// Seconds the button or touch has been held while not over UI; decides whether a release
		/// counts as a tap.
		/// </summary>
		private float pressTime;
		/// <summary>
		/// Seconds since activation or the last reset, in scaled time; drives both the countdown
		/// text and the 30-second timeout.
		/// </summary>
		private float age;

		void Start()
		{
				Message = string.Empty;
				animator = transform.GetComponent<Animator>();
				StartCoroutine(Logic());
        InvokeRepeating("updateCountDown", 1.0f, 1.0f);
		}

		/// <summary>
		/// Deactivation stops the idle cycle and Start does not run again, so a later activation
		/// starts it here; the first activation leaves it to Start.
		/// </summary>
		void OnEnable()
		{
				if (animator != null)
						StartCoroutine(Logic());
		}
		
		void Wait1() {
			animator.SetTrigger("Wait1");
		}

		void Wait2() {
			animator.SetTrigger("Wait2");
		}
		
		/// <summary>
		/// Repeats a 35-second cycle: Wait1 at 10 s, Wait1 again at 20 s, Wait2 at 35 s, then it
		/// starts over.
		/// </summary>
		IEnumerator Logic() {
			for(;;) {
				yield return new WaitForSeconds(10f);
				animator.SetTrigger("Wait1");
				
				yield return new WaitForSeconds(10f);
				animator.SetTrigger("Wait1");

				yield return new WaitForSeconds(15f);
				animator.SetTrigger("Wait2");
			}
		}

    void updateCountDown() {
        // Example: age 12.7 truncates to 12, so the text reads "18"; it refreshes only once a
        // second, so it can lag by up to a second.
        CountDownText.text = (30 - (int)age).ToString();
    }



    public void Update()
		{
			age += Time.deltaTime;
			
			if (age >= 30.0f) {
				// Calls RaiseWillPower(false, 2) on every unit, walking the list from the last
				// index down to zero.
				for (int u = GameLoop.Instance.Units.Count - 1; u >= 0; u--)
				{
					GameLoop.Instance.Units[u].RaiseWillPower(false, 2);
				}
				
				GameLoop.Instance.InfoDialog.Show(GameLoop.Instance.ML.GetStringEx("Common_SECRETARY") , GameLoop.Instance.ML.GetStringEx("SL_Cook_2") , GameLoop.Instance.ML.GetStringEx("Common_OK"), true, null);
						
				// Reset before deactivating, so a later activation does not time out at once.
				age = 0;
        gameObject.SetActive(false);
			}
			else
			{
            // Holding the mouse button, or a moved or stationary touch, adds this frame's time
            // unless the pointer is over UI.
            if (Input.GetMouseButton(0) || (Input.touchCount > 0 && PlatformSpecific.TouchPhaseMovedOrStationary()))
            {
                    if (!PlatformSpecific.IsPointerOverGameObjectEx())
                    {
                            pressTime += Time.deltaTime;
                    }
            }
            if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
            {
                if (!PlatformSpecific.IsPointerOverGameObjectEx())
                {
                    // The ray is built from Input.mousePosition for both mouse and touch releases.
                    Ray ray = Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
                    RaycastHit hit;
                    // Ignored when not Interactable, when the hit object's tag differs from this
                    // one, or when the time scale is not the normal game speed.
                    if (Interactable && Physics.Raycast(ray, out hit)
                        && hit.transform.gameObject.tag == gameObject.tag
                        && Time.timeScale == GameLoop.Instance.Balance.GameSpeed)
                    {
                            // Example: a press held 0.1 s counts as a tap; one held 0.3 s is
                            // treated as a drag and does nothing.
                            if (pressTime <= 0.15f)
                            {
                                    WasClicked = true;
                                    if (Arrow != null)
                                            Destroy(Arrow);
                                    // With too little food, the tap still sets WasClicked and
                                    // removes Arrow, but the object stays active and the timer
                                    // keeps running.
                                    if (GameLoop.Instance.Storage.Food >= RequiredFood)
                                    {
                                            GameLoop.Instance.ClearSelection();
                                            GameLoop.Instance.Storage.Food -= RequiredFood;
                                            GameLoop.Instance.HeaderControllerEx.UpdateStats();
                                            age = 0;
        									
        									gameObject.SetActive(false);
                                    }
                            }
                    }

                    // Only releases that are not over UI reset the hold time; a release over UI
                    // leaves it to carry into the next press.
                    pressTime = 0.0f;
                }
            }
			}

        }

}
