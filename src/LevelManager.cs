/*
 * Runs one level from a level number saved in PlayerPrefs: it picks the level object and its spawn
 * point, sets the mission text, and then either plays the opening cut scene for level 1 or places
 * the player at once for later levels. The Typing coroutine shows mission text by adding one
 * character at a time, so callers clear TypingText before starting a new message. Closing the
 * tutorial panel shows the game UI and runs the per-level button setup once. Damage lowers a
 * health fraction, and when it runs out, LevelFailed fades to the failure scene;
 * NormalPeopleBehavior also starts LevelFailed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class LevelManager : MonoBehaviour {

    /// <summary>
    /// Level objects are indexed from zero, so level n is Level[n - 1], and each one needs a child
    /// named SpawnPoint.
    /// </summary>
    public GameObject[] Level;
    public int CurrentLevel;
    public GameObject SpawnPoint;
    public GameObject CutScene;
    public GameObject Fader;
    /// <summary>
    /// UI objects that are hidden during the cut scene and shown together by StartTheGame or by
    /// closing the tutorial.
    /// </summary>
    public GameObject[] CanvasObjects;
    /// <summary>
    /// Set once the player has been placed in the level; until then the tutorial close button
    /// neither hides the panel nor shows the UI.
    /// </summary>
    public bool StartGame;
    public GameObject TutorialPanel;
    public bool tempMeetup;
    /// <summary>
    /// Shown against a target of 10 in the level 5 counter.
    /// </summary>
    public int NoOfFollowers;
    public GameObject ArmyQuantity;
    public Text ArmyQuantityText;
    public int Gems;
    public int lastLevelEnemies;
    /// <summary>
    /// Shown against a target of 08 in the level 6 counter.
    /// </summary>
    public int EnemiesKilled;
    [SerializeField]
      private Image PlayerHealthBar;
    /// <summary>
    /// Health as a fraction that starts at 1 (full) and is copied into the health bar's fill
    /// amount.
    /// </summary>
    public float playerHealthValue = 1;
    [SerializeField]
      private GameObject BagButton;
    public string MissionText;
    public Text TypingText;
   
    private bool levelSetUp;


    void Start () { 
        // Level numbers count from 1: level 3, for example, selects Level[2] and its SpawnPoint
        // child.
        CurrentLevel = PlayerPrefs.GetInt("CurrentLevel");
        SpawnPoint = Level[CurrentLevel - 1].transform.Find("SpawnPoint").gameObject;

        if (CurrentLevel == 1)
        {
            StartCoroutine(StarterCutScene());
            // LevelController must run before Typing so that the coroutine types this level's
            // mission text and not an earlier value.
            LevelController();
            StartCoroutine(Typing());           
        }
        else
        {
         
            LevelController();
            StartCoroutine(Typing());
            // Later levels skip the cut scene and do the same placement that StarterCutScene does
            // at its end: fade, turn on the level, camera and player, then move the horse to the
            // spawn point.
            StartGame = true;
            StartCoroutine(FaderController());
            Level[CurrentLevel - 1].SetActive(true);
            GetComponent<GameManager>().FollowCamera.SetActive(true);
            GetComponent<GameManager>().Player.gameObject.SetActive(true);
            GetComponent<GameManager>().Horse.position = SpawnPoint.transform.position;
            GetComponent<GameManager>().SwitchingPlayer();
        }
    }


    /// <summary>
    /// Shows every canvas object, and shows the switch button only when GameManager reports riding
    /// mood.
    /// </summary>
    void StartTheGame()
    {
        for (int i = 0; i < CanvasObjects.Length; i++)
        {
            CanvasObjects[i].SetActive(true);
        }

        if (GetComponent<GameManager>().RidingMood)
        {
            GetComponent<GameManager>().SwitchButton.SetActive(true);
        }
    }

    public IEnumerator Typing()
    {
        // Each character is added after a 0.02-second wait, so a 60-character mission takes about
        // 1.2 seconds; the text is appended to whatever TypingText already holds.
        foreach (char letter in MissionText.ToCharArray())
        {
            TypingText.text += letter;
            yield return new WaitForSeconds(0.02f);          
        }

    }

    IEnumerator StarterCutScene()
    {
        StartCoroutine(FaderController());
        CutScene.SetActive(true);
       
        // The canvas is hidden 0.4 seconds after the fade starts, and the cut scene then plays for
        // 9 more seconds before the second line of text.
        yield return new WaitForSeconds(0.4f);
        for (int i = 0; i < CanvasObjects.Length; i++)
        {
            CanvasObjects[i].SetActive(false);                      
        }
        yield return new WaitForSeconds(9.0f);

        // Cleared first because Typing appends to the text instead of replacing it.
        TypingText.text = null;
        MissionText = "Far in the sand storm, he sees a small city and village.";
        StartCoroutine(Typing());
        yield return new WaitForSeconds(4.2f);
        GetComponent<GameManager>().SwitchingPlayer();
        yield return new WaitForSeconds(1.5f);

        CutScene.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        // The cut scene lasts about 15.2 seconds (0.4 + 9 + 4.2 + 1.5 + 0.1) before the level is
        // shown.
        StartTheGame();

        StartGame = true;
        StartCoroutine(FaderController());
        Level[CurrentLevel - 1].SetActive(true);
        GetComponent<GameManager>().FollowCamera.SetActive(true);
        GetComponent<GameManager>().Player.gameObject.SetActive(true);
        GetComponent<GameManager>().Horse.position = SpawnPoint.transform.position;
        GetComponent<GameManager>().SwitchingPlayer();
        // StartTheGame may have shown the switch button, but level 1 starts with it hidden and
        // with the bag button shown.
        GetComponent<GameManager>().SwitchButton.SetActive(false);
        BagButton.SetActive(true);
        TypingText.text = null;
        MissionText = "Hint: Follow the GREEN dot, meet with a person and ask him for water.";
        StartCoroutine(Typing());
    }

    public IEnumerator FaderController()
    {
        Fader.SetActive(true);
        // The fader stays active for one second; the cross-fade into the Fader clip blends over
        // 0.1 seconds.
        Fader.GetComponent<Animation>().CrossFade("Fader",0.1f);
        yield return new WaitForSeconds(1);
        Fader.SetActive(false);
    }

    void LevelController()
    {
        // A level outside 1 to 6 leaves MissionText at whatever value it already holds.
        switch (CurrentLevel) 
        {
            case 1: 
                {
                    MissionText = "Sultan Suleiman, the great legend warrior, disguised as an Arab Bedouin is travelling in the vast Arab desert and sands.";
                    break;
                }
            case 2:
                {
                    MissionText = "Moves toward market and buy some food to eat. \n Hint: Follow green dot showing in map.";
                    break;
                }
            case 3:
                {
                    MissionText = "Go out of the motel, talk to the person about the city situation.\n Hint: Follow green dot showing in map.";
                    break;
                }
            case 4:
                {
                    MissionText = "Prepare for the war, search for war suit and belt, collect gold and diamonds. \n Hint: Follow all yellow dots showing in map.";
                    break;
                }
            case 5:
                {
                    MissionText = "Find and collect soldiers and make your own army to protect kingdom. \n Hint: Follow green dot showing in map.";
                    break;
                }
            case 6:
                {
                    MissionText = "Go into the warzone and protect your kingdom. Fight rivals.";
                    break;
                }

        }
    }


    public void CloseTutorialButtonPressed()
    {       
        // Before StartGame is set, for example while the level 1 cut scene is playing, the panel
        // stays open and the UI stays hidden, but the level blocks below still run.
        if (StartGame)
        {
            TutorialPanel.SetActive(false);
            for (int i = 0; i < CanvasObjects.Length; i++)
            {
                CanvasObjects[i].SetActive(true);
            }
        }

        // The levelSetUp flag lets the level setup below run once per scene; later presses only hide the
        // panel.
        if (CurrentLevel == 2 && levelSetUp == false)
        {
            levelSetUp = true;
            GetComponent<GameManager>().SwitchButton.SetActive(true);
            StartTheGame();
            GetComponent<GameManager>().PunchButton.SetActive(false);
            BagButton.SetActive(true);
        }
        if (CurrentLevel == 3 && levelSetUp == false)
        {
            levelSetUp = true;
            GetComponent<GameManager>().SwitchButton.SetActive(true);
            StartTheGame();
            GetComponent<GameManager>().PunchButton.SetActive(false);
            BagButton.SetActive(true);
        }
        if (CurrentLevel == 4 && levelSetUp == false)
        {
            levelSetUp = true;

            // Level 4 also calls the GameUIManager close handler before the common setup.
            GetComponent<GameUIManager>().CloseButtonPressed();
            GetComponent<GameManager>().SwitchButton.SetActive(true);
            StartTheGame();
            GetComponent<GameManager>().PunchButton.SetActive(false);
            BagButton.SetActive(true);
        }
        if (CurrentLevel == 5 && levelSetUp == false)
        {
            levelSetUp = true;
            GetComponent<GameManager>().SwitchButton.SetActive(true);
            ArmyQuantity.SetActive(true);  
            // The counter is written only here, for example "3 / 10" with three followers; this
            // class does not update it later.
            ArmyQuantityText.text = NoOfFollowers.ToString() + " / 10";
            StartTheGame();
            GetComponent<GameManager>().PunchButton.SetActive(false);
            BagButton.SetActive(true);
        }
        if (CurrentLevel == 6 && levelSetUp == false)
        {
            levelSetUp = true;
            GetComponent<GameManager>().SwitchButton.SetActive(true);
            ArmyQuantity.SetActive(true);               
            ArmyQuantityText.text = EnemiesKilled.ToString() + " / 08"; 
            StartTheGame();
            GetComponent<GameManager>().PunchButton.SetActive(false);
            BagButton.SetActive(true);
        }
    }

    public IEnumerator LevelComplete()
    {
        yield return new WaitForSeconds(3.0f);
        // Waits three seconds, then calls Initiate.Fade with the levelcomplete scene, black and a
        // three-second duration.
        Initiate.Fade("levelcomplete", Color.black, 3.0f);
    }

    public IEnumerator LevelFailed()
    {
        yield return new WaitForSeconds(3.0f);
        Initiate.Fade("levelfailed", Color.black, 3.0f);
    }

    public void playerDamage()
    {
        if (GetComponent<GameManager>().IsAlive)
        {
            // Starting from 1, five hits of 0.2 leave a rounding remainder just above zero,
            // so less than half a hit left counts as none.
            playerHealthValue -= 0.2f;
            PlayerHealthBar.fillAmount = playerHealthValue;
            if (playerHealthValue < 0.1f)
            {
                // Clearing IsAlive on the killing hit makes any later hits skip the check above.
                GetComponent<GameManager>().IsAlive = false;
                StartCoroutine(LevelFailed());
                GetComponent<GameManager>().Player.GetComponent<Animation>().CrossFade("M_Warlock_Death", 0.2f);
            }
        }
    }
}
