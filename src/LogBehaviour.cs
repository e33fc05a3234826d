/*
 * Blocks employees at a log and clears the log on tap. A unit that enters the trigger while
 * heading toward the log, or any unstuck unit staying inside it, is marked stuck with this log's
 * LogIndex. Tapping the log while the game runs at normal speed frees every unit carrying that
 * index, reports the log to IrritatingBeavers and deactivates the log.
 */
using UnityEngine;

public class LogBehaviour : MonoBehaviour
{
    public int LogIndex;

    /// <summary>
    /// Catches units that stay in the trigger while unstuck, whatever their direction.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        Employee emp = GameLoop.Instance.GetEmployeeByName(other.gameObject.name);
        if(emp != null && !emp.Stuck)
        {
            emp.EventDataInt = LogIndex;
            emp.Stuck = true;
            if(emp.Fury != emp.MaxFury)
            {
                UnitStatusManager.SetAndShowStatusImage(emp, StatusImages.WTF);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Employee emp = GameLoop.Instance.GetEmployeeByName(other.gameObject.name);
        if (emp != null)
        {
            // A unit counts as moving toward the log when a point a quarter of its movement vector
            // ahead is closer than the unit is now. Example: 2 units away, heading straight at the
            // log with a unit-length direction, the ahead point is 1.75 away, so the unit gets
            // stuck.
            Vector3 movementDir = emp.SpriteHandler.SpriteBehaviour.GetMovementDirection();
            float currentDist = Vector3.Distance(emp.SpriteHandler.UnitObj.transform.position, transform.position);
            Vector3 aheadPosition = emp.SpriteHandler.UnitObj.transform.position + movementDir / 4;
            float aheadDist = Vector3.Distance(aheadPosition, transform.position);
            if (aheadDist < currentDist)
            {
                emp.EventDataInt = LogIndex;
                emp.Stuck = true;
                if (emp.Fury != emp.MaxFury)
                {
                    UnitStatusManager.SetAndShowStatusImage(emp, StatusImages.WTF);
                }

                // Within 3 units, the agent is warped back two lengths of its movement direction
                // and given the destination it had before the warp.
                if (currentDist < 3f)
                {
                    Vector3 destination = emp.SpriteHandler.NavMeshAgent.destination;
                    emp.SpriteHandler.NavMeshAgent.Warp(emp.SpriteHandler.UnitObj.transform.position - movementDir * 2f);
                    emp.SpriteHandler.NavMeshAgent.SetDestination(destination);
                }
            }

        }
    }

    public void Update()
    {
        if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && PlatformSpecific.TouchPhaseMovedOrStationary()))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Cast Ray to world
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // Matches by name, so any hit object with this log's name counts.
                if(hit.transform.gameObject.name == gameObject.name)
                {
                    if (Time.timeScale == GameLoop.Instance.Balance.GameSpeed) //don't clear when it's paused!
                    {
                        // Frees every unit tied to this log, resets its stuck time and sets its
                        // marker to -1.
                        for (int i = GameLoop.Instance.Units.Count; i-- > 0;)
                        {
                            if (GameLoop.Instance.Units[i].EventDataInt == LogIndex)
                            {
                                GameLoop.Instance.Units[i].Stuck = false;
                                GameLoop.Instance.Units[i].StuckTimeSpent = 0;
                                GameLoop.Instance.Units[i].EventDataInt = -1;
                                UnitStatusManager.DetermineSetAndShowStatusImage(GameLoop.Instance.Units[i]);
                            }
                        }

                        GameLoop.Instance.IrritatingBeavers.SpawnLog = true;
                        GameLoop.Instance.IrritatingBeavers.Disabled[LogIndex] = true;

                        gameObject.SetActive(false);
                    }

                }
            }

        }
    }
}
