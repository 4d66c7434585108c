// Stand-in for the scene-fading asset's Initiate: draws nothing, and loads the scene once the fade's time has passed.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Initiate {

    public static void Fade(string scene, Color color, float time)
    {
        PlayerLoop.Resume(Load(scene, time));
    }

    static IEnumerator Load(string scene, float time)
    {
        yield return new WaitForSeconds(time);
        SceneManager.LoadScene(scene);
    }
}
