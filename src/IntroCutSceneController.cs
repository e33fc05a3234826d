/*
 * Plays the intro cut scene as a queue of timed steps, then creates a new save and loads the next
 * scene. Start fills the queue in CreateCutScene with localized background, show and hide steps.
 * Update calls Next once the scheduled time has passed, and each step's Execute returns the delay
 * before the following step. When the queue is empty, or when End is called, CreateNewGameData
 * writes a fresh save and loads build index 1.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class IntroCutSceneController : MonoBehaviour {
    public GameObject[] SceneObjects;
    public Sprite[] slides;

    /// <summary>
    /// Time.time at which Next runs again. It starts at 0, so the first step runs on the first
    /// Update.
    /// </summary>
    private float time2changeState;
    private Queue<ICutSceneState> cutScene = new Queue<ICutSceneState>();
    public TextMeshProUGUI t;

    private void Start() {
        CreateCutScene();
    }

    private void Update() {
        // This is checked once per frame, so a step with delay 0 is followed by the next step on
        // the following frame rather than at once.
        if (time2changeState <= Time.time) {
            Next();
        }
    }

    public void CreateNewGameData() {
        // If saving fails nothing loads, and because the queue stays empty, Update keeps calling
        // Next and this runs again every frame.
        if (GameProgress.Instance.GroundZeroSave("Architect", Characters.Player)) {
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        } else {
            Debug.LogWarning("Unable to create new game data.");
        }
    }

    public void Next() {
        if (cutScene.Count == 0) {
            CreateNewGameData();
        } else {
            // Example: a step that returns 3.5 at Time.time 10 schedules the next step for 13.5
            // seconds.
            time2changeState = Time.time + cutScene.Dequeue().Execute();
        }
    }

    public void End() {
        CreateNewGameData();
    }

    public void CreateCutScene() {
        MultiLang mLang = new MultiLang();
        string lang;
        // Without a saved language the text falls back to English for this run only; the
        // preference is not written.
        if (PlayerPrefs.HasKey("language")) {
            lang = PlayerPrefs.GetString("language");
            print(lang);
        } else {
            print("Ошибка, в настройках нет строки language. Переключаю на английский.");
            lang = "English";
        }
        mLang.SetLanguage(lang);



        //Интро

        cutScene.Enqueue(new ChangeBackgroundImage(slides[0], 0.5f));

        // Show and Hide steps pair up only through queue order. SceneObjects needs at least 16
        // entries and slides at least one.
        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[0], mLang.GetStringEx("CutSceneIntro_sc1t1"), 3.5f));
        cutScene.Enqueue(new HideCutSceneObject(SceneObjects[0], 0));

        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[1], mLang.GetStringEx(""), 1f));
        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[2], mLang.GetStringEx("CutSceneIntro_sc2d1"), 4));
        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[3], mLang.GetStringEx("CutSceneIntro_sc2d2"), 3));
        cutScene.Enqueue(new HideCutSceneObject(SceneObjects[2], 0));
        cutScene.Enqueue(new HideCutSceneObject(SceneObjects[3], 1));
        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[4], mLang.GetStringEx("CutSceneIntro_sc2d3"), 3));
        cutScene.Enqueue(new HideCutSceneObject(SceneObjects[4], 0));
        cutScene.Enqueue(new HideCutSceneObject(SceneObjects[1], 0));

        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[5], mLang.GetStringEx(""), 1f));
        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[6], mLang.GetStringEx("CutSceneIntro_sc3d1"), 5));
        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[7], mLang.GetStringEx("CutSceneIntro_sc3d2"), 3));
        cutScene.Enqueue(new HideCutSceneObject(SceneObjects[6], 0));
        cutScene.Enqueue(new HideCutSceneObject(SceneObjects[7], 0));
        cutScene.Enqueue(new HideCutSceneObject(SceneObjects[5], 0));

        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[8], mLang.GetStringEx(""), 1f));
        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[9], mLang.GetStringEx("CutSceneIntro_sc4d1"), 5));
        cutScene.Enqueue(new HideCutSceneObject(SceneObjects[8], 0));
        cutScene.Enqueue(new HideCutSceneObject(SceneObjects[9], 0));
        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[10], mLang.GetStringEx(""), 1f));


        // These three delays are 0, so objects 11 to 13 appear on consecutive frames, and object
        // 14 then stays for 10 seconds.
        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[11], mLang.GetStringEx("CutSceneIntro_sc5d1"), 0));
        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[12], mLang.GetStringEx("CutSceneIntro_sc5d2"), 0));
        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[13], mLang.GetStringEx("CutSceneIntro_sc5d3"), 0));
        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[14], mLang.GetStringEx("CutSceneIntro_sc5d4"), 10));
        cutScene.Enqueue(new ShowCutSceneObject(SceneObjects[15], mLang.GetStringEx(""), 3));
    }
}
