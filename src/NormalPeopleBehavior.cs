/*
 * Moves a bystander with a NavMeshAgent, either standing still or walking between randomly chosen
 * patrol points, and kills it when a trigger tagged Hand or Weapon touches it. A killed bystander
 * starts LevelFailed on the LevelManager of the object named ScriptManager, so harming one fails
 * the level.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(CapsuleCollider))]
public class NormalPeopleBehavior : MonoBehaviour {

    public bool CanPatrol;
    public Transform[] PatrolingPoints;
    public Transform Goal;

    private NavMeshAgent agent;
    int CurrentNum,NextNum;
    bool IsAlive = true;



    // Use this for initialization
    void Start ()
    {
        agent = GetComponent<NavMeshAgent>();
        // Random.Range with integers excludes the upper bound, so with four points it returns 0 to
        // 3.
        CurrentNum = UnityEngine.Random.Range(0, PatrolingPoints.Length);

        if (CanPatrol == false)
        {
            GetComponent<Animation>().CrossFade("Idle", 0.3f);
            // Using its own transform as the goal keeps a person who does not patrol in place.
            Goal = transform;
        }
        else
        {
            GetComponent<Animation>().CrossFade("Walk", 0.3f);
            Goal = PatrolingPoints[CurrentNum];
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The destination is refreshed every frame, so changing Goal is enough to redirect the
        // agent.
        agent.destination = Goal.position;

        if(IsAlive == false)
        {
            Goal = transform;
        }
	}

    void GenerateUniqueNumber()
    {
        NextNum = UnityEngine.Random.Range(0, PatrolingPoints.Length);
        if (NextNum == CurrentNum)     // same route selected
        {
            CurrentNum = UnityEngine.Random.Range(0, PatrolingPoints.Length);
        }
        else
        {
            CurrentNum = NextNum;
            Goal = PatrolingPoints[CurrentNum];
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (IsAlive && (col.tag == "Hand" || col.tag == "Weapon"))
        {
            OnHurt();
        }
    }

    private void OnTriggerStay(Collider col)
    {
        // Vector3 equality in Unity is approximate, so this matches when the touching collider's
        // transform sits on the goal point.
        if (col.transform.position == Goal.position)
        {
            GenerateUniqueNumber();
        }
    }

    void OnHurt()
    {
        IsAlive = false;
        GetComponent<Animation>().CrossFade("Death", 0.3f);
        // The manager is found by object name each time a bystander dies.
        StartCoroutine(GameObject.Find("ScriptManager").GetComponent<LevelManager>().LevelFailed());
    }
}
