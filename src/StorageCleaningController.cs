/*
 * Turns a tap on this object into a short storage-cleaning animation. A quick release whose camera
 * ray first hits an object with this GameObject's name starts a coroutine. The coroutine swaps the
 * storage building sprite three times at half-second steps and then marks the storage as
 * accessible. The collider and this script are disabled right away, so the cleaning runs once.
 */
using System.Collections;
using UnityEngine;

public class StorageCleaningController : MonoBehaviour
{
    private StorageCleaningController storageCleaningController;
    private SphereCollider storageSphereCollider;

    // Use this for initialization
    private void Start()
    {
        storageCleaningController = gameObject.GetComponent<StorageCleaningController>();
        storageSphereCollider = gameObject.GetComponent<SphereCollider>();
    }

    // Update is called once per frame
    private void Update()
    {
        // && binds tighter than ||, so this reads as a mouse release, or exactly one touch whose
        // phase has just ended.
        if (Input.GetMouseButtonUp(0) || Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended)
        {
            if (GameLoop.Instance.LMBDownTimer < 0.25f)
            {
                Ray ray = GameLoop.Instance.MainCamera.ScreenPointToRay (Input.mousePosition);
                if (Physics.Raycast(ray, out RaycastHit hit))
                {
                    // The match is by name, so another object with the same name also triggers the
                    // cleaning.
                    if (hit.transform.gameObject.name == gameObject.name)
                    {
                        StartCoroutine(cleanStorage());

                        storageSphereCollider.enabled = false;
                        storageCleaningController.enabled = false;
                    }
                }
            }
        }
    }

    private IEnumerator cleanStorage()
    {
        yield return new WaitForSeconds(0.5f);
        SuperLevelController.Instance.StorageBuilding.sprite = SuperLevelController.Instance.Storage2;

        yield return new WaitForSeconds(0.5f);
        SuperLevelController.Instance.StorageBuilding.sprite = SuperLevelController.Instance.Storage1;

        yield return new WaitForSeconds(0.5f);
        SuperLevelController.Instance.StorageBuilding.sprite = SuperLevelController.Instance.Storage0;
        GameLoop.Instance.Storage.CanBeAccessed = true;

        yield return null;
    }
}
