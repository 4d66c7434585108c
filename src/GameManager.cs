using UnityEngine;

public class GameManager : MonoBehaviour {

    public GameObject FollowCamera;
    public Transform Player;
    public Transform Horse;
    public GameObject SwitchButton;
    public GameObject PunchButton;
    public bool RidingMood;
    public bool IsAlive = true;

    // Gets the player onto the horse, or down from it; either way the player stands where the horse is.
    public void SwitchingPlayer()
    {
        RidingMood = !RidingMood;
        Player.position = Horse.position;
    }
}
