// The start: saves the level, builds its scene, then runs the steps named on the command line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

// args[0] is the level, 1 to 6; each later argument is a step, and wait and touch also consume the
// argument after them.
var scene = new GameScene(int.Parse(args[0]));
var manager = scene.Manager;
var game = scene.Game;
for (int i = 1; i < args.Length; i++)
{
    // Keeps the step's first index so the echo covers its argument too: for 'wait 1.5',
    // args[first..(i + 1)] is both words.
    int first = i;
    switch (args[i])
    {
        // Invariant culture makes '1.5' parse the same under any locale; Run turns it into
        // Math.Round(1.5 / 0.02) = 75 frames.
        case "wait": PlayerLoop.Run(float.Parse(args[++i], CultureInfo.InvariantCulture)); break;
        case "close": manager.CloseTutorialButtonPressed(); break;
        case "switch": game.SwitchingPlayer(); break;
        case "hit": manager.playerDamage(); break;
        case "complete": manager.StartCoroutine(manager.LevelComplete()); break;
        case "touch": scene.Touch(args[++i]); break;
        case "arrive": scene.Arrive(); break;
        // Stops at the first unknown step with exit code 1, after the earlier steps' reports have
        // been printed.
        default: Console.WriteLine("unknown step: " + args[i]); return 1;
    }
    var shown = new[] { manager.CutScene, manager.Fader, scene.Level }.Concat(manager.CanvasObjects)
        .Concat(new[] { manager.TutorialPanel, game.SwitchButton, game.PunchButton, scene.BagButton, manager.ArmyQuantity })
        .Where(g => g.activeSelf).Select(g => g.name);
    // A dash stands for no clip cross-faded yet, or for no goal.
    string Person(NormalPeopleBehavior p) => $"{p.gameObject.name} {p.GetComponent<Animation>().LastClip ?? "-"} to {p.Goal?.gameObject.name ?? "-"}";
    Console.WriteLine($"{Time.time:0.00}s {string.Join(" ", args[first..(i + 1)])}: scene {SceneManager.Loaded}; shown {string.Join(", ", shown)}; riding {game.RidingMood}; "
        + $"health {manager.playerHealthValue:0.0}; army '{manager.ArmyQuantityText.text}'; player {game.Player.GetComponent<Animation>().LastClip ?? "-"}; "
        + $"{Person(scene.Patroller)}, destination {scene.Patroller.GetComponent<NavMeshAgent>().destination}; {Person(scene.Stander)}; "
        + $"text '{manager.TypingText.text?.Replace("\n", "\\n")}'");
}
return 0;
