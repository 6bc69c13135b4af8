/*
 * Plays one Spine cutscene chosen through CutscenesManager, picking a wide-screen variant where
 * one exists and a skin for the current language, and destroys the other cutscene objects under
 * this one. Any key skips it once one second has passed. When it ends or is skipped, showcase and
 * ending runs return to the main menu, and endings flush the database first. Otherwise it shows a
 * loading overlay, generates 99 floors of random data with progress text, then loads the house
 * scene asynchronously. MasterAudio pauses while the app is paused or unfocused.
 */
using UnityEngine;
using System.Collections;

public class CutscenesShowcase : MonoBehaviour
{
    public SkeletonAnimation startOne;
    public SkeletonAnimation endOne;
    public SkeletonAnimation endTwo;
    public SkeletonAnimation endThree;
    public SkeletonAnimation endFour;
    public SkeletonAnimation startOnePhone;
    public SkeletonAnimation endOnePhone;
    public SkeletonAnimation endTwoPhone;
    public SkeletonAnimation endThreePhone;
    private bool isPhone = false;
    private tk2dTextMesh loadingText;
    /// <summary>
    /// Paired by index with systemLangs: the skin name at an index belongs to the language code at
    /// the same index.
    /// </summary>
    private string[] realLangs = {"RU","ENG","BRA","CHI","FRA","GER","ITA","JAP","KOR","POL","SPA","TUR"};
    private string[] systemLangs = {"ru", "en","pt-BR","zh-CHS","fr","de", "it", "ja", "ko", "pl","es","tr"};
    private string sceneName;
    private bool isCanSkip = false;
    private SkeletonAnimation anim;
    private AsyncOperation asyncl;
    private string randomGenerationText = string.Empty;
    private bool isShowcase = false;
    private bool isEnd = false;
    
	void Start ()
    {
        checkIfPhone();
        string cutsceneForShow = CutscenesManager.getI.cutsceneForShow;
        isShowcase = CutscenesManager.getI.isShowcaseMode;
        isEnd = CutscenesManager.getI.isEnd;

        // Outside showcase mode, end_1 to end_4 are recorded as unlocked, and end_2 and end_3 also
        // unlock an achievement; end_4 has no phone variant.
        switch(cutsceneForShow)
        {
            case "start_1":
                if(isPhone)
                {
                    anim = startOnePhone;
                }
                else
                {
                    anim = startOne;
                }
                destroyOthers();
                break;
            case "end_1":
                if(isPhone)
                {
                    anim = endOnePhone;
                }
                else
                {
                    anim = endOne;
                }
                destroyOthers();

                if(!isShowcase)
                {
                    CutscenesManager.getI.unlockCutscene("end_1");
                }
                break;
            case "end_2":
                if(isPhone)
                {
                    anim = endTwoPhone;
                }
                else
                {
                    anim = endTwo;
                }
                destroyOthers();

                if(!isShowcase)
                {
                    AchievementsManager.getI.achievementUnlocked("achievement_7");
                    CutscenesManager.getI.unlockCutscene("end_2");
                }
                break;
            case "end_3":
                if(isPhone)
                {
                    anim = endThreePhone;
                }
                else
                {
                    anim = endThree;
                }
                destroyOthers();

                if(!isShowcase)
                {
                    AchievementsManager.getI.achievementUnlocked("achievement_8");
                    CutscenesManager.getI.unlockCutscene("end_3");
                }
                break;
            case "end_4":
                anim = endFour;
                destroyOthers();
                if(!isShowcase)
                {
                    CutscenesManager.getI.unlockCutscene("end_4");
                }
                break;
        }



        // end_4 keeps its default skin and one sound event; the other cutscenes take the skin
        // matching the language code and, for "ru", the sound event with the "_ru" suffix. Reset
        // follows the skin assignment so the animation is rebuilt with it.
        if(cutsceneForShow != "end_4")
        {
            anim.initialSkinName = getrealNameBySystemName(LanguageManager.Instance.language);
            anim.Reset();
            anim.gameObject.SetActive(true);
            if(LanguageManager.Instance.language == "ru")
            {
                GetComponent<EventSounds>().ReceiveEvent(cutsceneForShow+"_ru");
            }
            else
            {
                GetComponent<EventSounds>().ReceiveEvent(cutsceneForShow);
            }
        }
        else
        {
            anim.Reset();
            anim.gameObject.SetActive(true);
            GetComponent<EventSounds>().ReceiveEvent(cutsceneForShow);
        }

        // Update ignores key presses until letSkip runs one second later.
        Invoke("letSkip", 1f);

        // The Spine End event leads to onCutsceneEnded, the same handler skip calls directly.
        anim.state.End += onCutsceneEnded;
	}

    private void checkIfPhone()
    {
        // Wider than 1.5 counts as phone: a 1920x1080 target gives 1.78 and selects phone
        // variants, 1024x768 gives 1.33 and does not.
        float aspectRatio = tk2dCamera.inst.TargetResolution.x/tk2dCamera.inst.TargetResolution.y;
        isPhone = aspectRatio>1.5f;
    }

    private void destroyOthers()
    {
        // Walks children from last to first and destroys each one whose SkeletonAnimation is not
        // anim, including children with none, so anim must be chosen first.
        for(int i = transform.childCount; i>0; i--)
        {
            Transform child = transform.GetChild(i-1);

            if(child.GetComponent<SkeletonAnimation>() != anim)
            {
                Destroy(child.gameObject);
            }
        }
    }

    private string getrealNameBySystemName(string systemName)
    {
        string realName = string.Empty;

        // Returns the skin name paired with the code, e.g. "de" at index 5 gives "GER"; an
        // unmatched code returns an empty string.
        for(int i=0; i<systemLangs.Length; i++)
        {
            if(systemLangs[i] == systemName)
            {
                realName = realLangs[i];
                break;
            }
        }

        return realName;
    }

    private void letSkip()
    {
        isCanSkip = true;
    }

    //	Update	//
    void Update ()
    {
        if(isCanSkip && Input.anyKeyDown)
        {
            // Cleared before skipping so later presses in this scene cannot start skip again.
            isCanSkip = false;
            skip();
        }
	}

    private void skip()
    {
        // The cutscene object is destroyed and "stop" is sent to the sound component, then the end
        // handler runs with no animation state.
        Destroy(anim.gameObject);
        GetComponent<EventSounds>().ReceiveEvent("stop");

        onCutsceneEnded(null, 0);
    }

    private void onCutsceneEnded(Spine.AnimationState state, int trackIndex)
    {
        isCanSkip = false;
        if(isShowcase)
        {
            sceneName = "load_main_menu_scene";
            StartCoroutine("loadScene");
        }
        else if(isEnd)
        {
            // An ending flushes the database, passing whether the app is playing, before returning
            // to the menu.
            DbManager.instance.flush(Application.isPlaying);
            sceneName = "load_main_menu_scene";
            StartCoroutine("loadScene");
        }
        else
        {
            loading();
        }
    }

    void loading()
    {
        // The End handler is removed before loading starts, so later End events do not run
        // onCutsceneEnded again.
        anim.state.End -= onCutsceneEnded;
        UI_PreloadOverlay.add("loading").onShowed_evnt += overlayShowed;
    }
    void overlayShowed(UI_PreloadOverlay overlay)
    {
        // The localized label is looked up once and reused for every progress update.
        if(randomGenerationText == string.Empty)
        {
            randomGenerationText = LanguageManager.Instance.GetTextValue("Random generation");
        }
        overlay.onShowed_evnt -= overlayShowed;
        loadingText = overlay.transform.FindChild("loading").FindChild("texts").FindChild("loading_txt").GetComponent<tk2dTextMesh>();
		loadingText.text = randomGenerationText+": 1%";
		loadingText.Commit();
        // With 99 floors, onFloorGenerated shows the count of finished floors as the percentage,
        // e.g. 50 floors shows "50%".
        RandomDataGenerator.instance.generateData(99);
        RandomDataGenerator.instance.onFloorGenerated_evnt += onFloorGenerated;
        RandomDataGenerator.instance.onAllGenerated_evnt += onAllDataGenerated;
    }
    void onFloorGenerated(int numOfGeneratedFloors)
    {
        loadingText.text = randomGenerationText+": "+numOfGeneratedFloors+"%";
		loadingText.Commit();
    }
    void onAllDataGenerated(RandomDataGenerator dataGenerator)
    {
        // Both generator handlers are removed before switching to the gameplay scene.
        RandomDataGenerator.instance.onFloorGenerated_evnt -= onFloorGenerated;
        RandomDataGenerator.instance.onAllGenerated_evnt -= onAllDataGenerated;
        loadGameplayScene();
    }
    void loadGameplayScene()
    {
        loadingText.text = LanguageManager.Instance.GetTextValue("Loading")+"...";
		loadingText.Commit();
        sceneName = "load_house_scene";
        StartCoroutine("loadScene");
    }
    //Some async load
    IEnumerator loadScene()
    {
        // Loads whichever scene sceneName holds in the background at priority 0, checking once per
        // frame until done.
        asyncl = Application.LoadLevelAsync(sceneName);
        asyncl.priority = 0;

        while (!asyncl.isDone)
        {
            yield return Time.deltaTime;
        }
    }
    void OnApplicationPause(bool pauseStatus)
    {
        // Pausing and losing focus both pause all MasterAudio sound; resuming or regaining focus
        // unpauses it.
        if(pauseStatus)
        {
            MasterAudio.PauseEverything();
        }
        else
        {
            MasterAudio.UnpauseEverything();
        }
    }
    void OnApplicationFocus(bool focusStatus)
    {
        if(focusStatus)
        {
            MasterAudio.UnpauseEverything();
        }
        else
        {
            MasterAudio.PauseEverything();
        }
    }
}
