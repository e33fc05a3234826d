/*
 * Drives the character selection screen: picking a slot swaps the full-body sprite, moves the
 * pointer and records the character. The name field is copied on request, and confirming writes
 * fresh save data and then loads scene 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CharacterChoiseController : MonoBehaviour
{
    public Image FullBodyImage;
    public Sprite CharBody1;
    public Sprite CharBody2;
    public Sprite CharBody3;
    public Transform Pointer;
    public Transform Slot1, Slot2, Slot3;
    public InputField PlayerName;

    Characters selectedCharacter;
    /// <summary>
    /// Used as the saved name when SetCharName is never called.
    /// </summary>
    string characterName = "Player";

    public void SelectCharacter(int index)
    {
        // Indices 1 to 3 map to the three slots; any other index falls back to slot 1.
        switch (index)
        {
            case 1:
                FullBodyImage.sprite = CharBody1;
                Pointer.position = Slot1.position;
                selectedCharacter = Characters.Martin;
                break;
            case 2:
                FullBodyImage.sprite = CharBody2;
                Pointer.position = Slot2.position;
                selectedCharacter = Characters.Katie;
                break;
            case 3:
                FullBodyImage.sprite = CharBody3;
                Pointer.position = Slot3.position;
                selectedCharacter = Characters.Eugene;
                break;
            default:
                FullBodyImage.sprite = CharBody1;
                Pointer.position = Slot1.position;
                selectedCharacter = Characters.Martin;
                break;
        }
    }

    public void SetCharName()
    {
        characterName = PlayerName.text;
    }

    public void CreateNewGameData()
    {
        // Scene 1 loads only after GroundZeroSave succeeds; on failure the screen stays and a
        // warning is logged.
        if (GameProgress.Instance.GroundZeroSave(characterName, selectedCharacter) == true)
            SceneManager.LoadScene(1);
        else
        {
            Debug.LogWarning("Unable to create new game data.");
        }
    }

    // Use this for initialization
    void Start()
    {
        SelectCharacter(1);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
