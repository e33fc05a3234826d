using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clicking the object with this component's tag opens a dialog that trades fixed amounts of cash,
/// food and ice for 500 ice cubes.
/// </summary>
public class ExchangeController : MonoBehaviour
{
    public string Message;
    public int RequiredCash;
    public int RequiredFood;
    public int RequiredIce;
    public bool Interactable;
    public bool WasClicked;

    private Animator animator;
    private UnityEngine.Events.UnityAction onOk;
    private const float pressTimeMax = 0.15f;
    private float pressTime;


    // Update is called once per frame
    public void Update()
    {
        //pressTime only goes up if the mouse button is down and the mouse is not over a UI object
        if ((Input.GetMouseButton(0) || (Input.touchCount > 0 && PlatformSpecific.TouchPhaseMovedOrStationary())) && !PlatformSpecific.IsPointerOverGameObjectEx())
        {
            // Accumulates hold time so a drag or long press is not taken as a click.
            pressTime += Time.deltaTime;
        }

        //if mouse button released or screen touch ended, the click is quick on an object with my tag and the game runs at normal speed,
        //shows the exchange dialog
        if ((Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)) && !PlatformSpecific.IsPointerOverGameObjectEx())
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // Only quick taps (up to 0.15 s) count, and only at the normal game speed, so no
            // exchange happens while fast-forwarded.
            if (Physics.Raycast(ray, out hit) && hit.transform.gameObject.tag == this.gameObject.tag && Time.timeScale == GameLoop.Instance.Balance.GameSpeed && pressTime <= pressTimeMax)
            {
                WasClicked = true;

                if (GameLoop.Instance.Storage.Cash >= RequiredCash && GameLoop.Instance.Storage.Food >= RequiredFood && GameLoop.Instance.Storage.Ice >= RequiredIce)
                {
                    // The trade runs only if the player confirms; when resources fall short, onOk
                    // is null and the dialog offers no trade.
                    onOk = () => {
                        GameLoop.Instance.ClearSelection();

                        GameLoop.Instance.Storage.Cash -= RequiredCash;
                        GameLoop.Instance.Storage.Food -= RequiredFood;
                        GameLoop.Instance.Storage.Ice -= RequiredIce;
                        GameLoop.Instance.Storage.IceCubes += 500;
                        GameLoop.Instance.HeaderControllerEx.UpdateStats();
                    };
                }
                else
                {
                    onOk = null;
                }

                GameLoop.Instance.YesNoDialog.Show(Characters.Exchange, GameLoop.Instance.ML.GetStringEx("Common_EXCHANGE"), GameLoop.Instance.ML.GetStringEx("Common_EXCHANGE_Prompt"), GameLoop.Instance.ML.GetStringEx("Common_Chief_No"), true, onOk);
            }
            // Reset on every release so the next press is timed from zero.
            pressTime = 0;
        }
    }

}
