/*
 * Detects a drag across four UI images in a fixed order and reports progress through public flags.
 * Each frame, Update raycasts the UI under the held pointer. It keeps hits only when they also
 * include this object's own graphic, picks one of the four images and passes it to
 * updatePreviouslyActivatedImage. That method advances a step counter from 1 to 4, or calls
 * ResetProgress on an out-of-order, too-slow or interrupted move. SetDirection reverses the
 * sequence by swapping the four image references, and blinkArrowColor lights the arrow texts in
 * turn while idle. Start must run first, because ResetProgress and a direction change both use the
 * Image components it caches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SwipeController : MonoBehaviour
{
    #region Publicy Exposed Options
    // Swipe Controller Options
    public GameObject ImageObj1;
    public GameObject ImageObj2;
    public GameObject ImageObj3;
    public GameObject ImageObj4;
    /// <summary>
    /// Start uses the four references in the order they were assigned, whatever this holds.
    /// SetDirection compares its argument against this value to decide whether to swap them, so
    /// changing the field directly does not reorder anything.
    /// </summary>
    public bool LeftToRight = true;
    public float AllowedInterruptionTime = 0.25f; // time between touches on the images.
    public float MaximumTimeBetweenSteps = 0.5f; // max time between hovering over between two distinct steps.
    // Exposed attributes
    public bool SwipeOngoing;
    public bool SwipeComplete;
    public bool CompletionAcknowledged;
    #endregion

    #region Arrows Blinking Options
    public bool UpdateText = true;    // change text
    public bool ArrowsBlink = true;  // change arrow colors
    public float ArrowBlinkInterval = 0.125f; // how fast the arrow colors change 
    #endregion

    #region Private
    // Text objects
    public Text TextArrow1;
    public Text TextArrow2;
    public Text TextArrow3;
    public Text TextArrow4;
    Image image1;
    Image image2;
    Image image3;
    Image image4;
    Image backgroundImage;
    Color defaultImageColor;
    Color defaultBackgroundImageColor;
    /// <summary>
    /// The last step reached: 0 means none and 1 to 4 is the image index. Image 1 is accepted from
    /// step 0 or 1; any other image only from the step just before it.
    /// </summary>
    int previouslyActivatedImage;
    /// <summary>
    /// Time.timeSinceLevelLoad of the last accepted step. ResetProgress sets it to 0, so afterwards
    /// the elapsed time is large and only image 1 can start a new swipe.
    /// </summary>
    float lastDistinctActivationTime;
    /// <summary>
    /// The next arrow to light, from 0 to 4. The value 0 lights none, which gives a five-phase
    /// cycle.
    /// </summary>
    int currentlyBlinkingText;
    CanvasGroup canvasGroup;
    #endregion

    // overrideable text
    string leftToRightText = "▶";
    string rightToLeftText = "◀";

    // Reset progress on swipe controller
    public void ResetProgress() 
    {
        // Returns to the idle state and restores the colours cached in Start. It fails with a null
        // reference if called before Start has assigned the Image components.
        SwipeOngoing = false;
        SwipeComplete = false;
        CompletionAcknowledged = false;
        previouslyActivatedImage = 0;
        lastDistinctActivationTime = 0;        

        image1.color = defaultImageColor;
        image2.color = defaultImageColor;
        image3.color = defaultImageColor;
        image4.color = defaultImageColor;
        backgroundImage.color = defaultBackgroundImageColor;

    }

    // sets direction
    public void SetDirection(bool leftToRight)
    {
        // Clears any highlight and restarts the blink for the new direction: from 0 counting up
        // for left-to-right, from 4 counting down otherwise.
        TextArrow1.color = Color.white;
        TextArrow2.color = Color.white;
        TextArrow3.color = Color.white;
        TextArrow4.color = Color.white;

        if (leftToRight)
        {
            currentlyBlinkingText = 0;
            TextArrow1.text = leftToRightText;
            TextArrow2.text = leftToRightText;
            TextArrow3.text = leftToRightText;
            TextArrow4.text = leftToRightText;
        }
        else 
        {
            currentlyBlinkingText = 4;
            TextArrow1.text = rightToLeftText;
            TextArrow2.text = rightToLeftText;
            TextArrow3.text = rightToLeftText;
            TextArrow4.text = rightToLeftText;
                        
        }

        // Reverses the sequence only on an actual change, so repeated calls with the same value do
        // not swap back. Going to right-to-left makes the object that was fourth become step 1.
        // The Image caches are fetched again so the colouring follows the new order.
        if (LeftToRight != leftToRight)
        {
            var temp1 = ImageObj1; var temp2 = ImageObj2; var temp3 = ImageObj3; var temp4 = ImageObj4;
            ImageObj1 = temp4; ImageObj2 = temp3; ImageObj3 = temp2; ImageObj4 = temp1;

            // reinitialize variables in case direction is changed
            image1 = ImageObj1.GetComponent<Image>(); image2 = ImageObj2.GetComponent<Image>();
            image3 = ImageObj3.GetComponent<Image>(); image4 = ImageObj4.GetComponent<Image>();
        } 

        LeftToRight = leftToRight;
    }

    // Use this for initialization
    void Start()
    {
        // Caches the components used every frame and the idle colours, taking image1's colour as
        // the default for all four images.
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
        // get components
        image1 = ImageObj1.GetComponent<Image>(); image2 = ImageObj2.GetComponent<Image>();
        image3 = ImageObj3.GetComponent<Image>(); image4 = ImageObj4.GetComponent<Image>();

        defaultImageColor = image1.color;
        backgroundImage = gameObject.GetComponent<Image>();
        defaultBackgroundImageColor = backgroundImage.color;
        // Calls blinkArrowColor by name every ArrowBlinkInterval seconds. With 0.125 a full
        // five-phase cycle takes 0.625 s. Renaming that method without updating this string stops
        // the blinking.
        InvokeRepeating("blinkArrowColor", ArrowBlinkInterval, ArrowBlinkInterval);
    }

    private void blinkArrowColor()
    {
        // Blinks only while the canvas group is visible and no swipe has started or finished;
        // otherwise all four arrows are set to white.
        if (canvasGroup.alpha > 0 && ArrowsBlink && !SwipeComplete && !SwipeOngoing)
        {
            switch (currentlyBlinkingText)
            {
                case 1:
                    TextArrow1.color = Color.green;
                    TextArrow2.color = Color.white;
                    TextArrow3.color = Color.white;
                    TextArrow4.color = Color.white;
                    break;
                case 2: 
                    TextArrow1.color = Color.white;
                    TextArrow2.color = Color.green;
                    TextArrow3.color = Color.white;
                    TextArrow4.color = Color.white;
                    break;
                case 3:
                    TextArrow1.color = Color.white;
                    TextArrow2.color = Color.white;
                    TextArrow3.color = Color.green;
                    TextArrow4.color = Color.white;
                    break;
                case 4:
                    TextArrow1.color = Color.white;
                    TextArrow2.color = Color.white;
                    TextArrow3.color = Color.white;
                    TextArrow4.color = Color.green;
                    break;
                default:
                    TextArrow1.color = Color.white;
                    TextArrow2.color = Color.white;
                    TextArrow3.color = Color.white;
                    TextArrow4.color = Color.white;
                    break;
            }
            // Advances the counter after drawing. Left-to-right runs 0, 1, 2, 3, 4 and wraps to 0;
            // right-to-left runs 4, 3, 2, 1, 0 and wraps to 4.
            if (LeftToRight)
            {
                if (currentlyBlinkingText < 4)
                {
                    currentlyBlinkingText++;
                }
                else
                {
                    currentlyBlinkingText = 0;
                }
            }
            else
            {
                if (currentlyBlinkingText > 0)
                {
                    currentlyBlinkingText--;
                }
                else
                {
                    currentlyBlinkingText = 4;
                }
            }
        }
        else 
        {
            TextArrow1.color = Color.white;
            TextArrow2.color = Color.white;
            TextArrow3.color = Color.white;
            TextArrow4.color = Color.white;
        }
    }

    /// <summary>
    /// Maps a hit object to its step by comparing against the references in their current order,
    /// returning 0 for anything else. Update calls it only for objects already matched to one of
    /// the four, so there it returns 1 to 4.
    /// </summary>
    private int getImageIndex(GameObject imageObj)
    {
        if (imageObj.Equals(ImageObj1))
        {
            return (1);
        }
        else if (imageObj.Equals(ImageObj2))
        {
            return (2);
        }
        else if (imageObj.Equals(ImageObj3))
        {
            return (3);
        }
        else if (imageObj.Equals(ImageObj4))
        {
            return (4);
        }
        return (0);
    }

    /// <summary>
    /// Applies one step. Image 1 is always processed and refreshes the timestamp. Any other image
    /// is processed only before completion and only when it differs from the current step, so
    /// resting on it changes nothing. For example, from step 2, hitting image 3 makes step 3 and
    /// turns it green, while hitting image 4 calls ResetProgress.
    /// </summary>
    private void updatePreviouslyActivatedImage(GameObject imageObj,
        int index)
    {
        // internally updates stuff
        if ((!SwipeComplete && previouslyActivatedImage != index) || index == 1)
        {
            lastDistinctActivationTime = Time.timeSinceLevelLoad;

            if (imageObj.Equals(ImageObj1))
            {
                if (previouslyActivatedImage == 0 ||
                    previouslyActivatedImage == 1)
                {
                    previouslyActivatedImage = 1;
                    image1.color = Color.green;
                    TextArrow1.color = Color.white;
                    SwipeOngoing = true;
                }
                else
                {
                    ResetProgress();
                }
            }
            else if (imageObj.Equals(ImageObj2))
            {
                if (previouslyActivatedImage == 1 ||
                    previouslyActivatedImage == 2)
                {
                    previouslyActivatedImage = 2;
                    image2.color = Color.green;
                    TextArrow2.color = Color.white;
                    SwipeOngoing = true;
                }
                else
                {
                    ResetProgress();
                }
            }
            else if (imageObj.Equals(ImageObj3))
            {
                if (previouslyActivatedImage == 2 ||
                    previouslyActivatedImage == 3)
                {
                    previouslyActivatedImage = 3;
                    image3.color = Color.green;
                    TextArrow3.color = Color.white;
                    SwipeOngoing = true;
                }
                else
                {
                    ResetProgress();
                }
            }
            else if (imageObj.Equals(ImageObj4))
            {
                if (previouslyActivatedImage == 3 ||
                    previouslyActivatedImage == 4)
                {
                    // Reaching the last step ends the swipe: SwipeComplete stops further input in
                    // Update, and the background takes a fixed completion colour.
                    previouslyActivatedImage = 4;
                    image4.color = Color.green;
                    TextArrow4.color = Color.white;
                    SwipeOngoing = false;
                    SwipeComplete = true;
                    backgroundImage.color = new Color(0.15f, 0.75f, 0f);
                }
                else
                {
                    ResetProgress();
                }
            }
            else
            {
                ResetProgress();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // No input is read after completion until ResetProgress is called from elsewhere.
        if (SwipeComplete == false)
        {
            if (Input.GetMouseButton(0) || (Input.touchCount == 1 &&
                PlatformSpecific.TouchPhaseMovedOrStationary()))
            {
                // Builds a pointer event at the current mouse position and collects every UI
                // graphic under it from the current EventSystem.
                PointerEventData pointerEvent = new PointerEventData(
                    EventSystem.current);
                pointerEvent.position = new Vector2(
                    Input.mousePosition.x, Input.mousePosition.y);

                List<RaycastResult> results = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pointerEvent, results);

                if (results.Count > 0)
                {
                    // Image hits count only if the same raycast also hits this object's own
                    // graphic. A pointer outside the panel therefore does nothing, instead of
                    // resetting progress.
                    bool raycastHitBackground = false;
                    for (int i = 0; i < results.Count; i++)
                    {
                        if (results[i].gameObject.Equals(gameObject))
                        {
                            raycastHitBackground = true;
                        }
                    }
                    if (raycastHitBackground)
                    {
                        List<IndexedImage> imagesHit = new List<IndexedImage>();
                        for (int i = 0; i < results.Count; i++)
                        {
                            if (results[i].gameObject.Equals(ImageObj1) ||
                                results[i].gameObject.Equals(ImageObj2) ||
                                results[i].gameObject.Equals(ImageObj3) ||
                                results[i].gameObject.Equals(ImageObj4))
                            {
                                // Pairs each matching hit with its step index so the hits can be
                                // sorted.
                                imagesHit.Add(
                                    new IndexedImage(
                                        results[i].gameObject, 
                                        getImageIndex(results[i].gameObject)));
                            }
                        }
                        if (imagesHit.Count > 0)
                        {
                            if (imagesHit.Count > 1)
                            {
                                // When several images are under the pointer, they are ordered by
                                // IndexedImage's own comparison and only the first is used.
                                imagesHit.Sort();
                            }

                            // Image 1 has no time limit. A later image must arrive within
                            // MaximumTimeBetweenSteps of the last accepted step. With 0.5, a step
                            // accepted at t=10.0 followed by image 3 at t=10.4 advances; the same
                            // hit at t=10.6 resets. Resting on a later image does not refresh the
                            // timestamp, so holding on image 2 for more than 0.5 s also resets.
                            if (imagesHit[0].Index == 1)
                            {
                                updatePreviouslyActivatedImage(
                                    imagesHit[0].ImageObj, imagesHit[0].Index);
                            }
                            else if (imagesHit[0].Index > 1 && 
                                (Time.timeSinceLevelLoad 
                                    - lastDistinctActivationTime) <= 
                                MaximumTimeBetweenSteps)
                            {
                                updatePreviouslyActivatedImage(
                                    imagesHit[0].ImageObj, imagesHit[0].Index);
                            }
                            else
                            {
                                ResetProgress();
                            }
                        }
                    }
                }// mouse didn't pick up on anything; do nothing
            }
            else if (Time.timeSinceLevelLoad - lastDistinctActivationTime 
                > AllowedInterruptionTime)
            {
                // With nothing pressed, a gap longer than AllowedInterruptionTime since the last
                // accepted step resets progress. With 0.25, a step at t=9.9 survives until
                // t=10.15. This check repeats on each idle frame, which simply repeats the reset.
                ResetProgress();
            }
        }
    }
}
