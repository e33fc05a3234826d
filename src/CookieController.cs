/*
 * Lets an object wait out LifeSpan seconds, then move it each frame toward a world point derived
 * from a screen position, and hand it to GameLoop.CollectCookie once it is within 0.5 units.
 */
using UnityEngine;
public class CookieController : MonoBehaviour {
	private float age;
	public Vector3 ScreenDestination;
	private Vector3 realWorldDestination;
	public float LifeSpan = 5f;
	public float FlightSpeed = 20;
	public float RWXOffset = 16.5f;
	public float RWZOffset = -5.5f;

	// Use this for initialization
	void Start () {
		if(realWorldDestination==Vector3.zero){
			realWorldDestination = new Vector3(-17.1f, -68.9f, 0);
		}
	}
	
	// Update is called once per frame
	void Update () {
		age+=Time.deltaTime;
		if(age>=LifeSpan){/*move*/
			// The y is flipped as pixelHeight minus y, so ScreenDestination counts from the top
			// edge: y 100 on a 1080-pixel screen becomes 980. The target is recomputed every
			// frame, so it follows the camera.
			realWorldDestination = GameLoop.Instance.MainCamera.ScreenToWorldPoint(new Vector3(ScreenDestination.x, GameLoop.Instance.MainCamera.pixelHeight - ScreenDestination.y, GameLoop.Instance.MainCamera.nearClipPlane));//так потом он двигался
			realWorldDestination = new Vector3(realWorldDestination.x+RWXOffset, 0.09f, realWorldDestination.z+RWZOffset);//так они перемещались в сторону, как мы хотим
			if(Vector3.Distance(gameObject.transform.position, realWorldDestination)>0.5f){
				gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, realWorldDestination, Time.deltaTime*FlightSpeed);
			}else{
				GameLoop.Instance.CollectCookie(gameObject);
			}
		}
	}

	/// <summary>
	/// Setting age to LifeSpan makes the next Update start the flight at once.
	/// </summary>
	public void PrematureDeath(){
		age = LifeSpan;
	}
}
