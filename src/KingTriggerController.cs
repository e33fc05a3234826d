/*
 * Marks any employee whose collider enters or stays in this trigger as afflicted and completely
 * stuck, tags it with eventData and shows a WTF status. On exit it clears only the afflicted flag.
 */
using UnityEngine;

public class KingTriggerController : MonoBehaviour {
    private int eventData = 13;

    private void OnTriggerStay(Collider other) {
        // Employees are looked up by the colliding GameObject's name; when no employee matches,
        // nothing happens.
        var employee = GameLoop.Instance.GetEmployeeByName(other.gameObject.name);
        if (employee != null) {
            employee.EventDataInt = eventData;
            employee.Afflicted = true;
            employee.CompletelyStuck = true;
            // The status image is skipped for units with no Stars or whose Fury is already at
            // MaxFury.
            if (employee.Stars > 0 && employee.Fury != GameLoop.Instance.Balance.MaxFury) {
                UnitStatusManager.SetAndShowStatusImage(employee, StatusImages.WTF);
            }
        }
    }

    private void OnTriggerEnter(Collider other) {
        var employee = GameLoop.Instance.GetEmployeeByName(other.gameObject.name);
        if (employee != null) {
            employee.EventDataInt = eventData;
            employee.Afflicted = true;
            employee.CompletelyStuck = true;
            if (employee.Stars > 0 && employee.Fury != GameLoop.Instance.Balance.MaxFury) {
                UnitStatusManager.SetAndShowStatusImage(employee, StatusImages.WTF);
            }
        }
    }

    private void OnTriggerExit(Collider other) {
        var employee = GameLoop.Instance.GetEmployeeByName(other.gameObject.name);
        if (employee != null) {
            // CompletelyStuck and EventDataInt stay set after the employee leaves.
            employee.Afflicted = false;
        }
    }
}
