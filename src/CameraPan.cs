/*
 * Moves the game camera: drag, touch or WASD input pans it, a two-finger pinch changes the
 * orthographic size, and it glides toward a requested goal or the selected employee. Panning and
 * following run only while the game isn't paused and input is enabled, but the final clamp into
 * the map bounds runs every frame. The bounds come from CalculateCameraBoundaries and must be
 * recomputed whenever the size or screen aspect changes.
 */
using UnityEngine;


public class CameraPan : MonoBehaviour
{

    /// <summary>
    /// Allowed range of the camera position; the Y names bound world z.
    /// </summary>
    internal float minX, maxX, minY, maxY;

    public float PanSpeed, Threshold;

    public float MomentumFactor, MobileMomentumFactor;

    public Vector3 CameraGoal;
    public bool MoveToGoal;

    float momentumX, momentumY;
    float[] XY;

    bool[] BR = new bool[1];

    public float mapX = 60f;
    public float mapY = 60f;
    public float MinSize = 12, MaxSize = 16;
    float maxMinSizeGap;
    public float ZoomThreshold;
    public float ZoomSpeed = 0.5f;

    /// <summary>
    /// cameraY is the height captured at start and reused for every follow target; cameraVelocity
    /// carries SmoothDamp's state between zoom frames.
    /// </summary>
    float cameraY, cameraVelocity;

    public float VertExtent, HorzExtent;


    // Use this for initialization
    void Start()
    {
        CalculateCameraBoundaries();
        maxMinSizeGap = MaxSize - MinSize;
        momentumX = momentumY = 0;
        XY = new float[2];
        cameraY = transform.position.y;

        // Inspector values are scaled here once, so these fields hold the adjusted values from
        // then on.
        MomentumFactor *= MobileMomentumFactor;

        PanSpeed = PanSpeed / 6;
    }


    public void CalculateCameraBoundaries()
    {
        VertExtent = Camera.main.orthographicSize;
        // Half the visible width is the orthographic size times the aspect ratio; each bound keeps
        // that half-view inside a mapX by mapY area centred on the origin.
        HorzExtent = VertExtent * Screen.width / Screen.height;
        minX = HorzExtent - mapX / 2;
        maxX = mapX / 2 - HorzExtent;
        minY = VertExtent - mapY / 2;
        maxY = mapY / 2 - VertExtent;
    }

    public void SetCameraGoal(Vector3 position)
    {
        // Clamping keeps the goal reachable: a goal out of bounds would be held off by the final
        // clamp, and the 0.5 arrival check could never end MoveToGoal.
        position.x = Mathf.Clamp(position.x, minX, maxX);
        position.z = Mathf.Clamp(position.z, minY, maxY);
        CameraGoal = position;
        MoveToGoal = true;
    }

    /// <summary>
    /// Returns the distance from the camera to where it would stop to centre on target, clamped to
    /// bounds and at the camera's own height.
    /// </summary>
    public float DetermineTargetProximity(Vector3 target)
    {
        target.x = Mathf.Clamp(target.x, minX, maxX);
        target.z = Mathf.Clamp(target.z, minY, maxY);
        target.y = cameraY;
        return Vector3.Distance(transform.position, target);
    }


    // Update is called once per frame
    void Update()
    {
        if (GameLoop.Instance.Paused == false && GameLoop.Instance.InputEnabled == true)
        {
            if (!MoveToGoal)
            {
                // Because && binds tighter than ||, the over-UI check applies only to mouse and
                // touch, so WASD pans even over UI.
                if ((Input.GetMouseButton(0) || (Input.touchCount > 0 && PlatformSpecific.TouchPhaseMovedOrStationary())) && !PlatformSpecific.IsPointerOverGameObjectEx() || Input.GetKey("a") || Input.GetKey("w") || Input.GetKey("s") || Input.GetKey("d"))
                {
                    if (Input.touchCount == 2)
                    {
                        // Store both touches.
                        Touch touchZero = Input.GetTouch(0);
                        Touch touchOne = Input.GetTouch(1);

                        // Find the position in the previous frame of each touch.
                        Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                        Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                        // Find the magnitude of the vector (distance) between the touches in each frame.
                        float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                        float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                        // Find the difference in the distances between each frame.
                        float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                        // deltaMagnitudeDiff is positive when the fingers pinch together, which
                        // grows the size and zooms out. Example: a distance going from 300 to 280
                        // gives 20; times ZoomSpeed 0.5 that is +10, clamped to 12..16, and
                        // SmoothDamp moves only part of the way this frame.
                        if (Mathf.Abs(deltaMagnitudeDiff) > ZoomThreshold)
                        {
                            float size = GameLoop.Instance.MainCamera.orthographicSize + deltaMagnitudeDiff * ZoomSpeed;
                            size = Mathf.Clamp(size, MinSize, MaxSize);
                            GameLoop.Instance.MainCamera.orthographicSize = Mathf.SmoothDamp(GameLoop.Instance.MainCamera.orthographicSize, size, ref cameraVelocity, 0.05f);
                            // The bounds depend on the size, so they are refreshed after each zoom
                            // step.
                            CalculateCameraBoundaries();
                        }
                    }
                    else
                    {
                        GameLoop.Instance.LMBDownTimer += Time.deltaTime;

                        PlatformSpecific.GetAxisXY(XY, PanSpeed);

                        if (Input.GetKey("a"))
                            XY[0] -= 0.02f;
                        if (Input.GetKey("w"))
                            XY[1] += 0.02f;
                        if (Input.GetKey("s"))
                            XY[1] -= 0.02f;
                        if (Input.GetKey("d"))
                            XY[0] += 0.02f;

                        // Axis values at or below Threshold on both axes are ignored; an actual
                        // pan also clears the selection.
                        if (Mathf.Abs(XY[0]) > Threshold || Mathf.Abs(XY[1]) > Threshold)
                        {
                            GameLoop.Instance.ClearSelection();
                            transform.Translate(new Vector3(XY[0], XY[1], 0));
                        }
                    }
                }
                else
                {
                    if (momentumX != 0 || momentumY != 0)
                    {
                        momentumX = momentumX * MomentumFactor;
                        momentumY = momentumY * MomentumFactor;
                        if (momentumX != 0 || momentumY != 0)
                        {
                            transform.Translate(new Vector3(momentumX, momentumY, 0));
                        }
                    }
                }
            }



            if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
            {
                GameLoop.Instance.LMBDownTimer = 0;
            }

            if (GameLoop.Instance.SelectedEmployee != null || MoveToGoal)
            {
                float targetX, targetZ;
                if (MoveToGoal)
                {
                    targetX = CameraGoal.x;
                    targetZ = CameraGoal.z;
                }
                else
                {
                    targetX = GameLoop.Instance.SelectedEmployee.SpriteHandler.UnitObj.transform.position.x;
                    targetZ = GameLoop.Instance.SelectedEmployee.SpriteHandler.UnitObj.transform.position.z;
                }
                Vector3 followTarget = new Vector3(targetX, cameraY, targetZ);
                // A Lerp factor of Time.deltaTime * 2 covers a fraction of the remaining gap each
                // frame, so the motion eases out. MoveToGoal ends within 0.5 units, while
                // following a selected employee continues for as long as it stays selected.
                transform.position = Vector3.Lerp(transform.position, followTarget, Time.deltaTime * 2);

                if (Vector3.Distance(transform.position, followTarget) < 0.5f)
                    MoveToGoal = false;
            }
        }

        Vector3 clampedPosition = transform.position;
        clampedPosition.x = Mathf.Clamp(clampedPosition.x, minX, maxX);
        clampedPosition.z = Mathf.Clamp(clampedPosition.z, minY, maxY);
        transform.position = clampedPosition;
    }
}
