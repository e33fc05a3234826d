/*
 * Scene singleton that looks up sprites by name in a list filled in the inspector.
 */
using UnityEngine;

public class LevelImages : MonoBehaviour {
    private static LevelImages instance;

    public static LevelImages Instance {
        get { return instance; }
    }

    public NamedImage[] Pictures;

    [System.Serializable]
    public struct NamedImage {
        public string Name;
        public Sprite Image;                
    }

    private void Awake() {
        // The first instance to wake keeps the slot; later instances do not replace it.
        if (instance == null) {
            instance = this;
        }
    }

    public Sprite GetImageByName(string name) {
        // Searches from the end, so with duplicate names the last entry wins; an unknown name
        // returns null.
        for (int i = Pictures.Length - 1; i >= 0; i--) {
            if (Pictures[i].Name == name)
                return Pictures[i].Image;
        }

        return null;
    }
}
