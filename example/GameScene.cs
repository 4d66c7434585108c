// The engine's part: builds the scene that the game's scripts expect, as loading the game's scene would.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameScene {

    public LevelManager Manager;
    public GameManager Game;
    public GameObject Level;
    public GameObject BagButton;
    public NormalPeopleBehavior Patroller;
    public NormalPeopleBehavior Stander;

    public GameScene(int level)
    {
        // Saved as the game's menu would, before the scene loads.
        PlayerPrefs.SetInt("CurrentLevel", level);
        // Runs before any object is made: SceneManager.LoadScene empties GameObject.All and the
        // waiting coroutines, so objects made earlier would get no Start or Update.
        SceneManager.LoadScene("game");
        var scripts = new GameObject("ScriptManager");
        Manager = scripts.AddComponent<LevelManager>();
        Game = scripts.AddComponent<GameManager>();
        scripts.AddComponent<GameUIManager>().Panel = new GameObject("ShopPanel");

        // Six hidden levels, each with a SpawnPoint child at (10 * index, 0, 5), so Level 3's sits
        // at (20, 0, 5); level must be 1 to 6, or the indexing below throws.
        Manager.Level = new GameObject[6];
        for (int i = 0; i < Manager.Level.Length; i++)
        {
            Manager.Level[i] = Hidden("Level " + (i + 1));
            Child("SpawnPoint", Manager.Level[i], new Vector3(10 * i, 0, 5));
        }
        Level = Manager.Level[level - 1];

        // Objects made with Hidden start inactive and the rest start active; Program reports
        // whichever are active after each step.
        Manager.CutScene = Hidden("CutScene");
        Manager.Fader = Hidden("Fader");
        Manager.Fader.AddComponent<Animation>();
        var healthBar = new GameObject("HealthBar");
        Manager.CanvasObjects = new[] { new GameObject("Joystick"), healthBar };
        Manager.TutorialPanel = new GameObject("TutorialPanel");
        Manager.ArmyQuantity = Hidden("ArmyQuantity");
        Manager.ArmyQuantityText = Manager.ArmyQuantity.AddComponent<Text>();
        Manager.TypingText = new GameObject("MissionText").AddComponent<Text>();
        BagButton = Hidden("BagButton");
        // Private serialized fields, set as scene loading sets them.
        Serialize("PlayerHealthBar", healthBar.AddComponent<Image>());
        Serialize("BagButton", BagButton);

        Game.FollowCamera = Hidden("FollowCamera");
        Game.Player = Hidden("Player").transform;
        // Without an Animation component, GetComponent<Animation>() in Program's report would
        // return null, and reading LastClip would then throw.
        Game.Player.gameObject.AddComponent<Animation>();
        Game.Horse = new GameObject("Horse").transform;
        Game.SwitchButton = Hidden("SwitchButton");
        Game.PunchButton = new GameObject("PunchButton");

        Patroller = Person("Villager", true);
        // Three points under Level at (i, 0, 2i): (1, 0, 2), (2, 0, 4) and (3, 0, 6); each gets a
        // Collider so Arrive can pass the goal's collider to OnTriggerStay.
        Patroller.PatrolingPoints = Enumerable.Range(1, 3).Select(i => Child("Point " + i, Level, new Vector3(i, 0, 2 * i))).ToArray();
        foreach (var point in Patroller.PatrolingPoints)
        {
            point.gameObject.AddComponent<Collider>();
        }
        Stander = Person("Guard", false);
    }

    static GameObject Hidden(string name)
    {
        var hidden = new GameObject(name);
        hidden.SetActive(false);
        return hidden;
    }

    static Transform Child(string name, GameObject parent, Vector3 position)
    {
        var child = new GameObject(name).transform;
        child.parent = parent.transform;
        child.position = position;
        return child;
    }

    NormalPeopleBehavior Person(string name, bool canPatrol)
    {
        // Each person starts at the origin under Level with no patrol points; the patroller's
        // points are set after this returns.
        var person = Child(name, Level, new Vector3()).gameObject.AddComponent<NormalPeopleBehavior>();
        person.gameObject.AddComponent<Animation>();
        person.CanPatrol = canPatrol;
        person.PatrolingPoints = new Transform[0];
        return person;
    }

    /// <summary>
    /// GetField returns null for a name that LevelManager does not declare as a non-public instance
    /// field, and SetValue on that null then throws.
    /// </summary>
    void Serialize(string field, object value)
    {
        typeof(LevelManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Manager, value);
    }

    // Something tagged with the tag enters the patrolling person's trigger.
    public void Touch(string tag)
    {
        // Only the tag is set; the Collider goes as the message argument, and every component of
        // the patroller that has an OnTriggerEnter method, private ones too, receives it.
        var thing = new GameObject("Thing") { tag = tag };
        Patroller.gameObject.SendMessage("OnTriggerEnter", thing.AddComponent<Collider>());
    }

    // The patrolling person stays in its goal's collider for a frame.
    public void Arrive()
    {
        // Throws if Patroller.Goal is still null; the tests call this only after a frame has run.
        Patroller.gameObject.SendMessage("OnTriggerStay", Patroller.Goal.GetComponent<Collider>());
    }
}
