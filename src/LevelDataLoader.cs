/*
 * Drives the level-select menu: it loads or creates the save, shows each building image according
 * to its level's completion, and scrolls the map forward. Start caches the building Images and
 * hands the level and continue buttons to GameProgress. It then walks every level's data and maps
 * level IDs 2, 3, 4, 8, 9, 10, 12 and 13 to a building image whose sprite follows the completion
 * value. Completed levels 12 and 13 each add one step, which the moveScrollSnap coroutine then
 * advances. The remaining public methods are entry points that forward to GameProgress or to the
 * main menu controller.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections;

public class LevelDataLoader : MonoBehaviour {
    public GameObject SuperLevelButton;
    public GameObject SuperLevelMessage;
    public TextMeshProUGUI Cookies;

    public GameObject[] LevelObj;
    public GameObject ContinueObj;

    public GameObject buildingManagementObj;
    public GameObject Buffet;
    public GameObject PowerStation;
    public GameObject Hospital;
    public GameObject NavigationTower;
    public GameObject Rescue;
    public GameObject Housing;
    public GameObject Palace;
    public GameObject Propeller;

    /// <summary>
    /// Image components of the building objects above. Start fills them, and the completion loop
    /// uses them.
    /// </summary>
    Image imgBuffet;
    Image imgPowerStation;
    Image imgHospital;
    Image imgNavigationTower;
    Image imgRescue;
    Image imgHousing;
    Image imgPalace;
    Image imgPropeller;

    /// <summary>
    /// Per-building sprites indexed by completion minus one, so each array needs at least three
    /// entries.
    /// </summary>
    public Sprite[] SpriteBuffet;
    public Sprite[] SpritePowerStation;
    public Sprite[] SpriteHospital;
    public Sprite[] SpriteNavigationTower;
    public Sprite[] SpriteRescue;
    public Sprite[] SpriteHousing;
    public Sprite[] SpritePalace;
    public Sprite[] SpritePropeller;
    public GameObject Arrow;
    public Button SwimAwayButton;

    private const string SLWarning = "SLWarning";
    private UnityEngine.UI.Extensions.ScrollSnap scrollSnap;
    /// <summary>
    /// Number of scroll-snap screens to advance after Start: one per completed level with ID 12 or
    /// 13, so 0 to 2.
    /// </summary>
    private int placesToMove = 0;

    /// <summary>
    /// Awake sets this unconditionally, so it returns the loader that woke most recently.
    /// </summary>
    public static LevelDataLoader Instance {
        get { return instance; }
    }

    

    private GameObject menuAudioObject;

    private static LevelDataLoader instance;

    private void Awake() {
        instance = this;
        // Restores normal time flow when the menu loads; the WaitForSeconds steps in
        // moveScrollSnap depend on it, since they count scaled time.
        Time.timeScale = 1;
    }

    private void Start() {

        // Images are cached once here; the loop below only swaps their sprites and toggles
        // enabled.
        imgBuffet = Buffet.GetComponent<Image>();
        imgPowerStation = PowerStation.GetComponent<Image>();
        imgHospital = Hospital.GetComponent<Image>();
        imgNavigationTower = NavigationTower.GetComponent<Image>();
        imgRescue = Rescue.GetComponent<Image>();
        imgHousing = Housing.GetComponent<Image>();
        imgPalace = Palace.GetComponent<Image>();
        imgPropeller = Propeller.GetComponent<Image>();

        // Frees assets that nothing references any more before the menu is set up.
        Resources.UnloadUnusedAssets();
        // Init runs before the first Load, so GameProgress already holds the menu's level and
        // continue buttons when loading.
        GameProgress.Instance.Init(LevelObj, ContinueObj);

        // When no save loads, a new one is written and read back. The Cookies label is filled only
        // on the branch where the first load succeeded.
        if (!GameProgress.Instance.Load(true)) {
            GameProgress.Instance.Save(true);
            // Reads the fresh save back so the level buttons show it (level 1 open).
            GameProgress.Instance.Load(true);
        }
        else if (GameProgress.Instance.Load(true)) {
            Cookies.text = GameProgress.Instance.Data.Cookies.ToString();
        }

        // Each level's ID selects one building. IDs with no branch below leave every image
        // unchanged.
        for (int i = 0; i < GameProgress.Instance.Data.LevelCount; i++) {
            GameProgress.LevelData levelData;
            levelData = GameProgress.Instance.Data.GetLevelData(i);
            if (levelData.ID == 2) {
                // Completion 0 or below hides the image. Values 1, 2 or 3 show sprite index 0, 1
                // or 2, so Completion 2 picks SpriteRescue[1]. Any larger value hides the image
                // again.
                if (levelData.Completion <= 0) {
                    imgRescue.enabled = false;
                }
                else {
                    imgRescue.enabled = true;
                    switch (levelData.Completion) {
                        case 1:
                            imgRescue.sprite = SpriteRescue[0];
                            break;
                        case 2:
                            imgRescue.sprite = SpriteRescue[1];
                            break;
                        case 3:
                            imgRescue.sprite = SpriteRescue[2];
                            break;
                       default:
                            imgRescue.enabled = false;
                            break;
                    }
                }
                
            } else if (levelData.ID == 3) {
                if (levelData.Completion <= 0) {
                    imgNavigationTower.enabled = false;
                }
                else {
                    imgNavigationTower.enabled = true;
                    switch (levelData.Completion) {
                        case 1:
                            imgNavigationTower.sprite = SpriteNavigationTower[0];
                            break;
                        case 2:
                            imgNavigationTower.sprite = SpriteNavigationTower[1];
                            break;
                        case 3:
                            imgNavigationTower.sprite = SpriteNavigationTower[2];
                            break;
                        default:
                            imgNavigationTower.enabled = false;
                            break;
                    }
                }
            } else if (levelData.ID == 8) {
                if (levelData.Completion <= 0) {
                    imgBuffet.enabled = false;
                }
                else {
                    imgBuffet.enabled = true;
                    switch (levelData.Completion) {
                        case 1:
                            imgBuffet.sprite = SpriteBuffet[0];
                            break;
                        case 2:
                            imgBuffet.sprite = SpriteBuffet[1];
                            break;
                        case 3:
                            imgBuffet.sprite = SpriteBuffet[2];
                            break;
                        default:
                            imgBuffet.enabled = false;
                            break;
                    }
                }
            } else if (levelData.ID == 9) {
                if (levelData.Completion <= 0) {
                    imgHospital.enabled = false;
                }
                else {
                    imgHospital.enabled = true;
                    switch (levelData.Completion) {
                        case 1:
                            imgHospital.sprite = SpriteHospital[0];
                            break;
                        case 2:
                            imgHospital.sprite = SpriteHospital[1];
                            break;
                        case 3:
                            imgHospital.sprite = SpriteHospital[2];
                            break;
                        default:
                            imgHospital.enabled = false;
                            break;
                    }
                }
            } else if (levelData.ID == 4) {
                if (levelData.Completion <= 0) {
                    imgPowerStation.enabled = false;
                }
                else {
                    imgPowerStation.enabled = true;
                    switch (levelData.Completion) {
                        case 1:
                            imgPowerStation.sprite = SpritePowerStation[0];
                            break;
                        case 2:
                            imgPowerStation.sprite = SpritePowerStation[1];
                            break;
                        case 3:
                            imgPowerStation.sprite = SpritePowerStation[2];
                            break;
                        default:
                            imgPowerStation.enabled = false;
                            break;
                    }
                }
            } else if (levelData.ID == 10) {
                if (levelData.Completion <= 0) {
                    imgHousing.enabled = false;
                }
                else {
                    imgHousing.enabled = true;
                    switch (levelData.Completion) {
                        case 1:
                            imgHousing.sprite = SpriteHousing[0];
                            break;
                        case 2:
                            imgHousing.sprite = SpriteHousing[1];
                            break;
                        case 3:
                            imgHousing.sprite = SpriteHousing[2];
                            break;
                        default:
                            imgHousing.enabled = false;
                            break;
                    }
                }
            } else if (levelData.ID == 12) {
                if (levelData.Completion <= 0) {
                    imgPropeller.enabled = false;
                }
                else {
                    // Besides setting its image, a completed level 12 adds one scroll step; level
                    // 13 below does the same.
                    placesToMove++;
                    imgPropeller.enabled = true;
                    switch (levelData.Completion) {
                        case 1:
                            imgPropeller.sprite = SpritePropeller[0];
                            break;
                        case 2:
                            imgPropeller.sprite = SpritePropeller[1];
                            break;
                        case 3:
                            imgPropeller.sprite = SpritePropeller[2];
                            break;
                        default:
                            imgPropeller.enabled = false;
                            break;
                    }
                }
            } else if (levelData.ID == 13) {
                if (levelData.Completion <= 0) {
                    imgPalace.enabled = false;
                }
                else {
                    placesToMove++;
                    imgPalace.enabled = true;
                    switch (levelData.Completion) {
                        case 1:
                            imgPalace.sprite = SpritePalace[0];
                            break;
                        case 2:
                            imgPalace.sprite = SpritePalace[1];
                            break;
                        case 3:
                            imgPalace.sprite = SpritePalace[2];
                            break;
                        default:
                            imgPalace.enabled = false;
                            break;
                    }
                }
            }

        }

        // A new game shows the guiding arrow; otherwise a finished game shows the swim-away
        // button. Neither object is hidden here when its condition is false.
        if (GameProgress.Instance.Data.NewGame) {
            Arrow.SetActive(true);
        } else if (GameProgress.Instance.Data.GameIsComplete()) {
            SwimAwayButton.gameObject.SetActive(true);
        }

        // The ScrollSnap component must sit on this same GameObject.
        scrollSnap = GetComponent<UnityEngine.UI.Extensions.ScrollSnap>();
        StartCoroutine(moveScrollSnap());
    }

    /// <summary>
    /// Waits half a second before each move, so with both levels complete the map moves at 0.5 s
    /// and again at 1.0 s.
    /// </summary>
    private IEnumerator moveScrollSnap() {
        for (var i = 0; i < placesToMove; i++) {
            yield return new WaitForSeconds(0.5f);
            scrollSnap.NextScreen();
        }
    }

    public void DeleteSaveFile() {
        // GameProgress handles the deletion entirely; the images and labels on screen are not
        // refreshed here.
        GameProgress.Instance.DeleteSaveFile();
    }

    public void LoadLevelByID(int ID) {
        // Destroys the menu music object, if one is tagged MenuAudio, before the menu is left.
        menuAudioObject = GameObject.FindGameObjectWithTag("MenuAudio");
        if (menuAudioObject != null)
            Destroy(menuAudioObject);

        // The first level launch clears NewGame and saves it, so Start will not show the arrow
        // again after returning.
        if (GameProgress.Instance.Data.NewGame) {
            GameProgress.Instance.Data.NewGame = false;
            GameProgress.Instance.Save(false);
        }

        // Finds the controller through the GameObject named MainMenuWindow; the scene load itself
        // happens there.
        GameObject.Find("MainMenuWindow").GetComponent<MainMenuController>().LoadSceneWithProgressBar(ID);
    }

    public void UpdateCookies() {
        // Leaves the label unchanged when no save data is loaded.
        if (GameProgress.Instance.Data != null) {
            Cookies.text = GameProgress.Instance.Data.Cookies.ToString();
        }
    }

    public void PlaceBuildingAt(int location) {
        GameProgress.Instance.PlaceBuildingAt(location, true);
    }

    public void DisableArrow() {
        if (Arrow.activeSelf) Arrow.SetActive(false);
    }
}
