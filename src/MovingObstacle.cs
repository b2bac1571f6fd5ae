/*
 * Drives an obstacle that, if picked at spawn, runs toward EndPoint and is timed to arrive when
 * the player does. StartMethod rolls WorldManager.Random against spawnProbability to wake or hide
 * the object. FixedUpdate waits until the player's time to EndPoint drops below the object's own
 * travel time, then moves the object each step at a speed rescaled so both arrive together. A hit
 * finishes the run and schedules Reset after resetTime. OnDisable clears IsInit so that the first
 * FixedUpdate after re-enabling resets and rerolls.
 */
using UnityEngine;


public class MovingObstacle : MonoBehaviour {

    [SerializeField]
    private Transform _object;
    [SerializeField]
    private Transform EndPoint;
    
    private SmoothFollow _camera;
	
    public float speed = 10;
    /// <summary>
    /// A roll at or below this wakes the obstacle, so 0.5 wakes it about half the time.
    /// </summary>
    public double spawnProbability = 0.5;
    public float resetTime = 3;
    /// <summary>
    /// Cleared by OnDisable; a false value makes the next FixedUpdate call Reset.
    /// </summary>
    private bool IsInit = true;
	
    private float endPointDistance;


    private Vector3 StartPoint = Vector3.zero;
    private float objectVelocity;
    private float objectTimeToGoal;
    private Vector3 initialPosition;

    public bool IsEnabled;
    public bool IsFinish;
    public bool IsHit;
    private bool IsAwake;

    public Animation charAnimation;
    public string animationName = "idle";
    public float normalizedSpeed = 0.5f;

    private float objectToCameraDistance;
    private float cameraTimeToGoal;

    private float playerStartSpeed;

	
    private void Awake()
    {
            if(charAnimation != null)
            {
                // The clip named by animationName must exist on charAnimation.
                charAnimation[animationName].normalizedSpeed = normalizedSpeed;
            }
    }

    // Use this for initialization
    void Start () {

        StartMethod();
        // StartMethod does not move the object, so this is still its starting position.
        initialPosition = _object.localPosition;
	}

    private void StartMethod()
    {
        double prob = WorldManager.Random.NextDouble();

        // Example: with 0.5, a roll of 0.3 wakes the obstacle and 0.7 hides it. IsAwake is never
        // cleared here; Reset and OnDisable clear it before a new roll.
        if (prob <= spawnProbability)
        {
            IsAwake = true;
        }
        Debug.Log("Rand:" + prob + " IsAwake: " + IsAwake);

        if (IsAwake)
        {
            _object.gameObject.SetActive(true);
            StartPoint = _object.localPosition;
            _camera = Camera.main.GetComponent<SmoothFollow>();
		
            
            endPointDistance = (StartPoint - EndPoint.localPosition).magnitude;
            objectVelocity = speed;
            // Example: 20 units at speed 10 gives 2 seconds of travel.
            objectTimeToGoal = Mathf.Abs(endPointDistance / objectVelocity);
            foreach (var coll in gameObject.GetComponentsInChildren<Collider>())
            {
                coll.enabled = true;
            }
            if (charAnimation != null)
            {
                // A random start time keeps many obstacles from animating in step.
                charAnimation[animationName].time = (float)WorldManager.Random.NextDouble()
                                                    * charAnimation[animationName].length;
                
            }
        }
        else
            _object.gameObject.SetActive(false);
    }
	
	void FixedUpdate () {
        
        if(!IsInit)
        {
            Reset();
        }

        if (!IsEnabled && IsAwake)
        {
            // When the player is stopped, the time is set to float.MaxValue so the obstacle never
            // starts.
            objectToCameraDistance = (EndPoint.position - PlayerMove.Instance.movableTargetOnSpline).magnitude;
            if (PlayerMove.Instance.speed > 0)
                 cameraTimeToGoal = objectToCameraDistance / PlayerMove.Instance.speed;
            else
                cameraTimeToGoal = float.MaxValue;
            // Example: with the player 30 units away at 10 per second (3 s) and the object needing
            // 2 s, it waits; at 19 units (1.9 s) it starts.
            if (cameraTimeToGoal < objectTimeToGoal)
            {
                playerStartSpeed = PlayerMove.Instance.speed;
                IsEnabled = true;
            }
            
        }
        else if(!IsFinish && IsAwake)
        {
            // After a hit, the obstacle stops moving and Reset runs after resetTime seconds.
            if (IsHit)
            {
                IsFinish = true;
                Invoke("Reset", resetTime);
            }
            else{
                if(PlayerMove.Instance.speed > playerStartSpeed)
                {
                    objectVelocity += PlayerMove.Instance.speed - playerStartSpeed;
                    playerStartSpeed = PlayerMove.Instance.speed;
                }
                objectToCameraDistance = (EndPoint.position - PlayerMove.Instance.movableTargetOnSpline).magnitude;
                if (PlayerMove.Instance.speed > 0)
                    cameraTimeToGoal = objectToCameraDistance / PlayerMove.Instance.speed;
                else
                    cameraTimeToGoal = float.MaxValue;
                // Distance still to travel, measured along local z only.
                endPointDistance = EndPoint.localPosition.z - _object.localPosition.z;
                objectTimeToGoal = endPointDistance / objectVelocity;
                if(PlayerMove.Instance.speed > 0)
                    objectVelocity = endPointDistance * PlayerMove.Instance.speed / objectToCameraDistance;

                _object.position += (EndPoint.position - _object.position).normalized * objectVelocity*Time.deltaTime;

                // The run counts as finished 0.1 short of EndPoint's z.
                if (_object.localPosition.z >= EndPoint.localPosition.z - 0.1f)
                    IsFinish = true;
    }
        }
    }

    private void OnDisable()
    {
        IsInit = false;
        IsAwake = false;
        // Colliders stay off until StartMethod wakes the obstacle again.
        foreach (var coll in gameObject.GetComponentsInChildren<Collider>())
        {
            coll.enabled = false;
        }
    }

    /// <summary>
    /// Moves the object back to its start and rolls again, so a reused obstacle may be hidden this
    /// time.
    /// </summary>
    private void Reset()
    {
        IsFinish = false;
        IsEnabled = false;
        IsAwake = false;
        _object.localPosition = initialPosition;
        StartMethod();
        IsInit = true;
    }
}
