/*
 * Each frame recomputes the camera's allowed x and z range from its orthographic size and the
 * screen aspect inside a fixed 60 by 60 map, clamps the position into that range and logs the
 * bounds.
 */
using UnityEngine;
 
public class CameraBoundariesTest : MonoBehaviour
{
    private float minX;
    private float maxX;
    private float minY;
    private float maxY;
 
    private float mapX = 60f;
    private float mapY = 60f;
 
    public float vertExtent;
    public float horzExtent;
 
    void Start () {
        float cameraSize = Camera.main.orthographicSize;
        // Multiplication runs before division, so no integer division occurs. For example, size 12
        // at 1920x1080 gives 21.33, which limits x to about ±8.67 and z to ±18.
        float cameraX = cameraSize * Screen.width / Screen.height;
        minX = cameraX - mapX / 2;
        maxX = mapX / 2 - cameraX;   
        minY = cameraSize - mapY / 2;
        maxY = mapY / 2 - cameraSize;
        Debug.Log("minX " + minX + " | maxX " + maxX);
        Debug.Log("minY " + minY + " | maxY " + maxY);
    }

    void LateUpdate () {
        float cameraSize = Camera.main.orthographicSize;
        float cameraX = cameraSize * Screen.width / Screen.height;
        minX = cameraX - mapX / 2;
        maxX = mapX / 2 - cameraX;
        minY = cameraSize - mapY / 2;
        maxY = mapY / 2 - cameraSize;
        Vector3 position = transform.position;
        position.x = Mathf.Clamp(position.x, minX, maxX);
        position.z = Mathf.Clamp(position.z, minY, maxY);
        transform.position = position;
        Debug.Log("minX " + minX + " | maxX " + maxX);
        Debug.Log("minY " + minY + " | maxY " + maxY);
    }
}
