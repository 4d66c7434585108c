/*
 * Drives the game's managers and people through scenes built by GameScene, advancing the simulated
 * clock with PlayerLoop.Run in 0.02-second frames. Results are read from what the scripts change:
 * activeSelf flags, texts, Image fill, the last cross-faded clip and SceneManager.Loaded. Actions
 * come from direct calls on the managers or from GameScene's Touch and Arrive, which send trigger
 * messages to the patrolling person. Every new GameScene loads the scene again, dropping all
 * earlier objects and pending coroutines.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Each test builds the start's own scene and runs it on the stand-in's player loop, whose state is shared,
// so all stay in this one class and run one after another.
public class GameTests {

    /// <summary>
    /// A 0.02-second run is exactly one pass of the loop, so every active script's Start and first
    /// Update have run before the test looks.
    /// </summary>
    static GameScene Started(int level)
    {
        var scene = new GameScene(level);
        PlayerLoop.Run(0.02f);
        return scene;
    }

    static string Clip(Component c) => c.GetComponent<Animation>().LastClip;

    // The scene loads after the three-second wait and the three-second fade, not before.
    static void LoadsAfterItsWaitAndFade(string sceneName)
    {
        // Run(5.9) is 295 frames and Run(0.2) ten more, bracketing the six-second mark: the scene
        // must still be 'game' a tenth before and loaded a tenth after, counted from when the
        // caller started the countdown.
        PlayerLoop.Run(5.9f);
        Assert.Equal("game", SceneManager.Loaded);
        PlayerLoop.Run(0.2f);
        Assert.Equal(sceneName, SceneManager.Loaded);
    }

    [Fact]
    public void LevelOnePlaysTheCutsceneThenStartsTheLevel()
    {
        var scene = Started(1);
        PlayerLoop.Run(1);
        Assert.True(scene.Manager.CutScene.activeSelf);
        Assert.False(scene.Manager.CanvasObjects[0].activeSelf);
        Assert.StartsWith("Sultan Suleiman", scene.Manager.TypingText.text);
        // At 15.02 seconds of simulated time the level is still hidden and at 15.42 it is shown,
        // so the cutscene ends between them.
        PlayerLoop.Run(14);
        Assert.False(scene.Level.activeSelf);
        PlayerLoop.Run(0.4f);
        Assert.True(scene.Level.activeSelf && scene.Game.FollowCamera.activeSelf && scene.Game.Player.gameObject.activeSelf);
        Assert.True(scene.Game.Horse.position == scene.Manager.SpawnPoint.transform.position);
        Assert.False(scene.Game.SwitchButton.activeSelf);
        Assert.True(scene.BagButton.activeSelf);
        Assert.StartsWith("Hint", scene.Manager.TypingText.text);
    }

    [Fact]
    public void LaterLevelsStartAtOnceAndTypeTheMission()
    {
        var scene = Started(3);
        // Level 3 shows no cutscene: level, fader and player are already active after the single
        // starting frame.
        Assert.True(scene.Level.activeSelf && scene.Manager.Fader.activeSelf && scene.Game.Player.gameObject.activeSelf);
        Assert.True(scene.Game.RidingMood);
        Assert.True(scene.Game.Player.position == scene.Manager.SpawnPoint.transform.position);
        PlayerLoop.Run(3);
        Assert.Equal(scene.Manager.MissionText, scene.Manager.TypingText.text);
        Assert.False(scene.Manager.Fader.activeSelf);
    }

    [Fact]
    public void ClosingTheTutorialSetsUpTheLevelOnce()
    {
        var scene = Started(5);
        scene.Manager.CloseTutorialButtonPressed();
        Assert.False(scene.Manager.TutorialPanel.activeSelf);
        Assert.True(scene.Manager.CanvasObjects.All(c => c.activeSelf) && scene.Game.SwitchButton.activeSelf && scene.BagButton.activeSelf);
        Assert.False(scene.Game.PunchButton.activeSelf);
        Assert.Equal("0 / 10", scene.Manager.ArmyQuantityText.text);
        // Reactivating the punch button and closing again checks that the second close does not
        // rerun the setup that hid it.
        scene.Game.PunchButton.SetActive(true);
        scene.Manager.CloseTutorialButtonPressed();
        Assert.True(scene.Game.PunchButton.activeSelf);

        scene = Started(4);
        scene.Manager.CloseTutorialButtonPressed();
        Assert.False(scene.Manager.GetComponent<GameUIManager>().Panel.activeSelf);
        scene = Started(6);
        scene.Manager.CloseTutorialButtonPressed();
        Assert.Equal("0 / 08", scene.Manager.ArmyQuantityText.text);
    }

    [Fact]
    public void ClosingTheTutorialDuringTheCutsceneBringsNothingBack()
    {
        var scene = Started(1);
        // Closing one second in, while the cutscene still runs, must leave the tutorial panel and
        // the hidden canvas object as they were.
        PlayerLoop.Run(1);
        scene.Manager.CloseTutorialButtonPressed();
        Assert.True(scene.Manager.TutorialPanel.activeSelf);
        Assert.False(scene.Manager.CanvasObjects[0].activeSelf);
    }

    [Fact]
    public void TheSwitchGetsThePlayerDownFromTheHorseAndBack()
    {
        var scene = Started(2);
        scene.Game.Horse.position = new Vector3(7, 0, 7);
        scene.Game.SwitchingPlayer();
        Assert.False(scene.Game.RidingMood);
        Assert.True(scene.Game.Player.position == new Vector3(7, 0, 7));
        scene.Game.SwitchingPlayer();
        Assert.True(scene.Game.RidingMood);
    }

    [Fact]
    public void HitsKillThePlayerAndFailTheLevel()
    {
        var scene = Started(2);
        scene.Manager.playerDamage();
        // One hit leaves the bar at 0.8, compared to three decimals; hits 2 to 5 bring health to
        // 0, and the death clip may appear only after the fifth.
        Assert.Equal(0.8f, scene.Manager.CanvasObjects[1].GetComponent<Image>().fillAmount, 3);
        for (int hits = 2; hits <= 5; hits++)
        {
            Assert.Null(Clip(scene.Game.Player));
            scene.Manager.playerDamage();
        }
        Assert.Equal(0f, scene.Manager.playerHealthValue, 3);
        Assert.Equal("M_Warlock_Death", Clip(scene.Game.Player));
        float health = scene.Manager.playerHealthValue;
        scene.Manager.playerDamage();
        Assert.Equal(health, scene.Manager.playerHealthValue);
        // No frame has run since the fatal hit, so the six seconds count from here.
        LoadsAfterItsWaitAndFade("levelfailed");
    }

    [Fact]
    public void AWonLevelLoadsLevelComplete()
    {
        var scene = Started(2);
        scene.Manager.StartCoroutine(scene.Manager.LevelComplete());
        LoadsAfterItsWaitAndFade("levelcomplete");
    }

    [Fact]
    public void PeopleStandOrPatrolAndWalkToTheirGoal()
    {
        var scene = Started(2);
        Assert.Equal("Idle", Clip(scene.Stander));
        Assert.Same(scene.Stander.transform, scene.Stander.Goal);
        Assert.Equal("Walk", Clip(scene.Patroller));
        Assert.Contains(scene.Patroller.Goal, scene.Patroller.PatrolingPoints);
        // Forcing the goal to Point 3 shows that the next frame points the NavMeshAgent at (3, 0,
        // 6).
        scene.Patroller.Goal = scene.Patroller.PatrolingPoints[2];
        PlayerLoop.Run(0.02f);
        Assert.True(scene.Patroller.GetComponent<NavMeshAgent>().destination == scene.Patroller.Goal.position);
    }

    [Fact]
    public void APersonAtItsGoalMovesOn()
    {
        var scene = Started(2);
        var goal = scene.Patroller.Goal;
        // Calls Arrive until Goal changes, at most 50 times; the goal is not required to change on
        // the first arrival.
        for (int i = 0; i < 50 && scene.Patroller.Goal == goal; i++)
        {
            scene.Arrive();
        }
        Assert.NotSame(goal, scene.Patroller.Goal);
        Assert.Contains(scene.Patroller.Goal, scene.Patroller.PatrolingPoints);
    }

    [Fact]
    public void APersonHitByAHandDiesAndFailsTheLevel()
    {
        var scene = Started(2);
        scene.Touch("Stone");
        // 6.1 seconds passes the six that a failure takes to load its scene, so 'game' still being
        // loaded shows that a Stone started none.
        PlayerLoop.Run(6.1f);
        Assert.Equal("Walk", Clip(scene.Patroller));
        Assert.Equal("game", SceneManager.Loaded);
        scene.Touch("Hand");
        Assert.Equal("Death", Clip(scene.Patroller));
        LoadsAfterItsWaitAndFade("levelfailed");
    }
}
