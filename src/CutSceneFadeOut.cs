/*
 * Fades a black Image from transparent to opaque over three seconds while lowering the main
 * camera's AudioSource volume by the same amount, then holds both at the end values.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutSceneFadeOut : MonoBehaviour {
    private float firstValue, time, newValue;
    private float secondValue = 1.0f;
    private float duration = 3.0f;

    private Image image;
    private AudioSource source;


    // Use this for initialization
    void Start () {
        image = gameObject.GetComponent<Image>();
        source = Camera.main.GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {

        if(time < 1.0f)
        {
            newValue = Mathf.Lerp(firstValue, secondValue, time);

            image.color = new Color(0, 0, 0, newValue);

            source.volume = 1 - newValue;

            // time grows by 1/duration per second, so after 1.5 s it is 0.5, which gives alpha 0.5
            // and volume 0.5.
            time += Time.deltaTime / duration;
        }
        else
        {
            image.color = new Color(0, 0, 0, 1);
            source.volume = 0;
        }
	}
}
