/*
 * Moves a runner character along three lanes (splines 0 to 2) that belong to each map node.
 * FixedUpdate advances the distance `pos` by speed plus boost and turns it into a world point
 * through SplineManager data for the current MapNode, moving on to the next node when the distance
 * passes the end of the spline. It then adds a sideways offset during lane changes and a vertical
 * offset from jump or fly logic, and moves the rigidbody there. Update turns arrow keys into
 * GoLeft, GoRight, Jump and Down; these start timed moves or, when a move is already running,
 * store the request in NextAction for replay once the move ends. Each physics step, collision
 * flags from CharacterCollision become blocked or partially blocked states; a partial block costs
 * a life, and a full block respawns an immortal player or ends the run. StartRun and StartFly
 * switch between normal running and the bonus flying mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Player controller.
/// </summary>
public class PlayerMove : SingletonBehaviour<PlayerMove>
{
    /// <summary>
    /// Static copy of speed, refreshed every Update so other code can read it without an instance.
    /// </summary>
    public static float PlayerSpeed;
    public MovementTimers Timers;
	public GameObject CurrentSegment;
	/// <summary>
	/// Made active and played when an immortal player is respawned instead of dying, and on Revive.
	/// </summary>
	public ParticleSystem ImmportalParticles;
	/// <summary>
	/// Fetched in Awake from the same GameObject; its flags drive UpdateBlock, off-track movement
	/// and lane-change collision handling.
	/// </summary>
	public CharacterCollision collisions;
    public Transform CharacterModel;
    public Transform CharacterModelBox;
    public Transform CharacterPosition;
	public Transform PlaneShadow;
	public Vector3 PlaneShadowScale;
	public bool Debug_Restart = false;
	
	Transform RayPosition; //position of center ray
	/// <summary>
	/// Its local height scales the direction of the ground ray cast every physics step in
	/// CheckVertical.
	/// </summary>
	Transform FrontRayPosition; //position of front ray
	Transform BackRayPosition; //position of back ray
	
    /// <summary>
    /// Lane index 0..2 the player follows; the helper methods treat a splineNum of -1 as this
    /// value.
    /// </summary>
    public int currentSpline;
    /// <summary>
    /// Target lane during a lane change; it becomes currentSpline only when the change finishes
    /// with splineSwap still set.
    /// </summary>
    private int nextSpline;
    private ImportSpline currSegmentSpline;
	/// <summary>
	/// Difficulty speed from Awake and Revive, restored by Reset when Debug_Restart is on.
	/// </summary>
	private float _defaultSpeed;
	/// <summary>
	/// Speed captured at the moment of death, just before speed is set to zero.
	/// </summary>
	private float defaultSpeed;
	
	public bool IsReseting = false;
	public bool IsImmortal = false;
	public bool isJetPack = false;
    /// <summary>
    /// Seconds left in the current lane change; above zero means a change is running, and StartRun
    /// and StartFly set -1 to mark idle.
    /// </summary>
    private float changingSplineTimeLeft;
    /// <summary>
    /// Countdown for the bonus-level vertical moves in UpdateFly, started at changingSplineTime by
    /// Jump and Down.
    /// </summary>
    private float changingVerticalSplpineTimeLeft;
    public bool isRolling;
    public bool isJumping;
    private bool isSideJumpVertical;
    public int selectedGeometry = 0;
    /// <summary>
    /// True while a lane change is moving on unhindered; when the timer runs out with it set, pos
    /// and currentSpline are moved to nextSpline.
    /// </summary>
    private bool splineSwap;
    /// <summary>
    /// Direction of the last lane change, read by UpdateBlock and UpdateChangeSpline to tell the
    /// leading side from the trailing side.
    /// </summary>
    private splineChangeDirection changing;
    /// <summary>
    /// Set to the target lane as soon as a change starts, not when it completes.
    /// </summary>
    public int CameraLookAtSpline = 0; //zmienna do wykrywania na ktorym torze jest gracz
    private WorldManager manager;
    public GameObject Triggers;
    /// <summary>
    /// One buffered input; a newer request overwrites an older one, and Update clears it whenever
    /// controls are not allowed.
    /// </summary>
    private Action NextAction = Action.None;
    private GameObject character;
    public CharacterMgr charmgr;

    public bool sinusEnabled = true;
    /// <summary>
    /// Set by GoLeft or GoRight when the player is off track; the body is then eased toward the
    /// lane instead of interpolated, and both this flag and IsOffTrack are cleared when the timer
    /// ends.
    /// </summary>
    public bool TrackCorrectionEnabled = false;
    /// <summary>
    /// Reset to 0 by StartRun and StartFly and shifted by one per completed left or right change;
    /// unlike currentSpline it is not clamped.
    /// </summary>
    public int virtualSplineNum = -1;
    /// <summary>
    /// Vertical speed of a jump in units per second: Jump sets it to jumpForce times the
    /// multiplier, and UpdateJump adds gravityDamping every step.
    /// </summary>
    public float verticalForce;

    /// <summary>
    /// Set to jetPackTime by a mid-air jetpack boost and to zero by Down and StartFly.
    /// </summary>
    public float jetPackTimer = 0;
    /// <summary>
    /// Allows one jetpack boost per time in the air; cleared by OnJumpEnd, Down and StartFly.
    /// </summary>
    private bool jetPackUsed = false;

    /// <summary>
    /// Indexed by UserData.difficultyLevel, which has to be 0 or 1 for these two entries.
    /// </summary>
    public float[] initSpeed= {3.4f, 4 };

    /// <summary>
    /// Base height of the bonus-level flight, stepped by one unit up or down in UpdateFly.
    /// </summary>
    private float _height;
    /// <summary>
    /// Height above the spline point, applied along the track's up direction.
    /// </summary>
    private float verticalPosition;

    public float splineDistance = 0.95f;
    /// <summary>
    /// Read through getup, which indexes the array from its middle.
    /// </summary>
    public float[] up = { 0.30f, 0.08f, 0f, 0.08f, 0.30f };

    public float DeadthCameraShakeDistance = 0.6f;
    public float DamageCameraShakeDistance = 0.2f;

    public float speed = 10f; //max speed on straights
    public float changingSplineTime = 0.25f; //speed of swaping tracks
    public float jumpTime = 0.4f; //width of parabole on jump in seconds
    public float jumpAmplitude = 1f; //max jump hight
    public float JumpToRollPower = 6f; //fall speed after roll end

    /// <summary>
    /// Total distance run, used to award one point each time its whole-number part changes.
    /// </summary>
    private float distanceToCast = 0;
	public bool ControllEnabled = true;
    /// <summary>
    /// map position
    /// </summary>
    public float pos = 5f;
    /// <summary>
    /// Follows pos, but during a lane change holds the matching distance on the target lane.
    /// </summary>
    public float cameraLookAtPos = 5f;
	
    public bool isGrounded = true;
    /// <summary>
    /// Set when a lane change hits something and bounces back; keeps the progress running in
    /// reverse until the timer ends.
    /// </summary>
    bool isChangeLineCollision = false;
	/// <summary>
	/// Recomputed at the start of every UpdateBlock.
	/// </summary>
	bool isSideHit = false;

    /// <summary>
    /// Jump overwrites this with a negative value, so the 9.8 only holds before the first jump.
    /// </summary>
    public float gravityDamping = 9.8f;
    public float jumpForce = 50f;
	//Jep Pack effect
	public float jetPackTime = 1f;
	private ParticleSystem jetPackEffect;

	/// <summary>
	/// Captured in Start and put back by StartRun when it is not a respawn.
	/// </summary>
	private Quaternion cameraDefaultRotation = Quaternion.identity;

	/// <summary>
	/// Pose of the model box, restored by SetOrientation(false).
	/// </summary>
	private Quaternion orginalRotation = Quaternion.identity;
	/// <summary>
	/// Raised by 0.4 in the jetpack compatibility mode; SetOrientation(false) copies it into
	/// offsetPosition.
	/// </summary>
	private Vector3 orginalPosition = Vector3.zero;
	/// <summary>
	/// Set by SetOrientation and moved down by up to 0.4 and back by UpdateRoll.
	/// </summary>
	private Vector3 offsetPosition = Vector3.zero;

	/// <summary>
	/// Node on which a track correction started; easing toward the lane only continues while the
	/// player is still on this node, otherwise it snaps.
	/// </summary>
	private MapNode CorrectionNode;
	private Vector3 triggerPosition = Vector3.zero; //pozycja obiektu Triggers
    public Vector3 worldPositionOnSpline = Vector3.zero; //pozycja swiata na splajnie
    public Vector3 movableTargetOnSpline = Vector3.zero; //pozycja znaczka do swapowania toru   
    /// <summary>
    /// Recomputed every FixedUpdate from the current lane at pos.
    /// </summary>
    private Quaternion trackRotation = Quaternion.identity; //rotacja toru
    public float movableTargetOffset = 2f; //odleglosc znaczka od auta
    public float boostSpeedUp = 2f;
    /// <summary>
    /// Eased in Update toward the camera's SpeedLevel times boostSpeedUp and added to speed when
    /// advancing.
    /// </summary>
    public float boostSpeed = 0.0f;
    /// <summary>
    /// World target while on track: spline point plus side offset plus verticalPosition along the
    /// track's up direction.
    /// </summary>
    private Vector3 positionOnNode = Vector3.zero;
    /// <summary>
    /// Lane offset relative to the node position; comes from GetCurrentData, or from the lerp
    /// between lanes during a change.
    /// </summary>
    private Vector3 sideMoveVector = Vector3.zero;
    private Vector3 HitPoint = Vector3.zero;
    private Vector3 HitPointDeath = Vector3.zero;
    /// <summary>
    /// Offset from the current node position used off track, during correction and after death;
    /// GetCurrentData shifts it when the node changes.
    /// </summary>
    private Vector3 nextPositionOnNode = Vector3.zero;
    /// <summary>
    /// Offset of the current lane at pos; the start point of the lane-change lerp.
    /// </summary>
    private Vector3 positionOnSpline = Vector3.zero;
	/// <summary>
    /// Distance measure
    /// </summary>
	private bool IsDistanceMeasure = false;
	/// <summary>
	/// Grows by PlayerDx while IsDistanceMeasure is set, and is logged on landing.
	/// </summary>
	public float DistanceInAir = 0;
	/// <summary>
	/// Set by a normal-level jump; at the top of the arc it zeroes the vertical speed once and
	/// starts the jumpWaitTimer hover.
	/// </summary>
	private bool jumpStart = false;

    //UI sytuacie fullBlock
    private bool IsBlocked = false;	
	//UI sytuacie partialBlock
    private bool IsPartiallyBlocked = false; //UI
    /// <summary>
    /// Set when a lane change is asked for at the outer lane; the next UpdateBlock turns it into
    /// one partial block.
    /// </summary>
    private bool IsSideJumpBlocked = false; //UI
    /// <summary>
    /// Latch so a partial block that lasts several steps costs only one life.
    /// </summary>
    private bool IsDamaged = false;
    
    public bool IsDead = false;
	/// <summary>
	/// UpdateJump continues from this value while airborne, not from its parameter.
	/// </summary>
	private float prevVerticalPosition = 0;
    /// <summary>
    /// Target speed that Update eases speed back up to.
    /// </summary>
    private float _CurrentSpeed = 0.0f;
	
	private List<Vector3> DebugNonHit= new List<Vector3>();

	//raycast on bottom of the character
	public bool isHit = false;
	/// <summary>
	/// Result of CheckVertical's ground ray; RayInfo2 is also read by the plane shadow and the
	/// gizmos.
	/// </summary>
	private bool isHit2 = false;
	private bool isHit3 = false;
	
	private RaycastHit RayInfo;
	private RaycastHit RayInfo2;
	private RaycastHit RayInfo3;

    float prevAngle = 0;
	
	/// <summary>
	/// Hover at the top of a jump: while it runs down from jumpWaitTime (0.1 s), gravity is not
	/// applied.
	/// </summary>
	float jumpWaitTimer = 0;
	private float jumpWaitTime=0.1f;
	
	public bool IsUfoPlaying = false;
	/// <summary>
	/// Which side a lane change goes to; UpdateBlock picks leading and trailing sensors from it.
	/// </summary>
	private enum splineChangeDirection
	{
		left,
		right
	}
	
	/// <summary>
	/// Inputs that can be buffered in NextAction.
	/// </summary>
	private enum Action
	{
		MoveLeft,
		MoveRight,
		Jump,
		Roll,
		None
	}
	
	/// <summary>
	/// Distance advanced in the current physics step, shared statically.
	/// </summary>
	public static float PlayerDx = 0;
	
	/// <summary>
    /// pobiera wysokość w obrebie splajnu
    /// 0-gora 
    /// 1-dol 
    ///-1-bok
    /// </summary>
    /// <param name="p"> pozycja na splajnie</param>
    /// <returns> wysokość</returns>
    public float getup(int p)
    {
        // With five entries a is 2, so p from -2 to 2 maps to indices 0..4: getup(0) gives 0,
        // getup(1) and getup(-1) give 0.08, and getup(2) and getup(-2) give 0.30; any other p
        // throws IndexOutOfRangeException.
        int a = up.Length / 2;

        return up[a + p];

    }
	/// <summary>
	/// Sets the difficulty speed and finds the ray children before Start runs.
	/// </summary>
	void Awake()
    {
		// speed is stored as the default here and then, in Start, moved into _CurrentSpeed and
		// zeroed.
		speed = initSpeed[UserData.difficultyLevel];
		_defaultSpeed = speed;
		collisions = GetComponent<CharacterCollision>();
		
		// These children must exist under CharacterPosition; FrontRayPosition is dereferenced
		// every physics step in CheckVertical.
		RayPosition = CharacterPosition.FindChild("SurfaceRay");
		FrontRayPosition = CharacterPosition.FindChild("FrontSurfaceRay");
		BackRayPosition = CharacterPosition.FindChild("BackRay");
    }
	
	/// <summary>
	/// Links scene objects and sets up the compatibility pose, then starts either running or
	/// flying.
	/// </summary>
	void Start ()
    {
        //detach plane shadow from player
		PlaneShadow.parent=null;
		// Base scale that FixedUpdate shrinks from as the player rises above the ground.
		PlaneShadowScale = PlaneShadow.localScale;
		
		charmgr = GameObject.Find("Player").GetComponent<CharacterMgr>();
        manager = WorldManager.Instance;
		character = GameObject.Find("Player");
 
        Triggers = GameObject.Find("Triggers");
        // The model comes from the chosen character, and its parent is the box that SetOrientation
        // tilts.
        CharacterModel = CharacterManager.Instance.chosenCharacter.transform;
		CharacterModelBox = CharacterModel.parent;
        
        #region Compatibility 3.8 - turn on compatibylity mod when leaving character animations and jetpack enabled
		if(WorldManager.Instance.DisableAnimations)
		{
			if(!isJetPack)
			{
				// Without a jetpack the model itself is moved 0.4 up and 0.2 back.
				CharacterModel.transform.localPosition += Vector3.up * 0.4f;
                CharacterModel.transform.localPosition -= Vector3.forward * 0.2f;
				SetColliders(true);
			}
			else
			{
				// With a jetpack the lift goes into orginalPosition, so it reaches the model
				// through SetOrientation and UpdateRoll, and the model is tilted 50 degrees about
				// x.
				orginalPosition += Vector3.up * 0.4f;
                CharacterModel.transform.localRotation = Quaternion.AngleAxis(50, Vector3.right);
				SetColliders(true);
			}
            // With these values Jump gives gravity -5/0.55, about -9.1 per second squared, so a
            // normal jump rises for 0.55 s.
            jumpTime = 0.55f;
            jumpForce = 5f;
		}
        #endregion
        
        // The box's own pose, which SetOrientation(false) restores; the compatibility tilt stays on
        // the model.
        orginalRotation = CharacterModelBox.localRotation;
		
		// Saved before any mode changes the camera so StartRun can restore it.
		cameraDefaultRotation = Camera.main.transform.localRotation;
		
		if (!WorldManager.Instance.BonusLevelEnabled)
		{
			StartRun(false);
		}
		else
		{
			StartFly();
		}
		// The mode's speed becomes the target and speed starts at 0, so Update ramps up from rest;
		// with a 3.4 target at 60 fps the first frame gives about 3.4 * 0.042 = 0.14. In bonus
		// mode StartFly has already set speed to 12, which becomes the target.
		_CurrentSpeed = speed;
		speed = 0;
    }
	
	/// <summary>
	/// Editor-only drawing of the last ground hit, its normal and the point mirrored into the
	/// player's local space.
	/// </summary>
	void OnDrawGizmos()
	{
		 Gizmos.DrawLine(RayInfo2.point, RayInfo2.point + RayInfo2.normal * 2);
		 Vector3 lp = transform.InverseTransformPoint(RayInfo2.point);
		 // The local hit point is divided by the x scale before being drawn next to the player.
		 Gizmos.DrawSphere(transform.position + lp*(1f/transform.localScale.x), 0.15f);
		 Gizmos.color = Color.red;
		 Gizmos.DrawSphere(RayInfo2.point, 0.15f);
		 Gizmos.color = Color.black;
		 
		 Gizmos.color= Color.white;
		 foreach(Vector3 v in DebugNonHit)
		 {
		 	Gizmos.DrawSphere(v, 0.15f);
		 }
	}
	
	/// <summary>
	/// Per physics step: resolve blocking, advance along the spline, apply the lane and vertical
	/// offsets, and move the rigidbody and the shadow.
	/// </summary>
	void FixedUpdate()
    {
        // A surface contact clears the buffer flag before UpdateBlock reads it.
        if (collisions.IsSurfaceCollision)
        {
            collisions.IsBufforCollision = false;
        }
        if (!IsDead)
        {
			UpdateBlock();
        }
        
		if (IsPartiallyBlocked)
		{
			if (!IsDamaged)
			{
				IsDamaged = true;
				// A true result means a life was taken and the player goes on with sound, shake
				// and animation; false turns the hit into a full block, which the death branch
				// below handles in the same step.
				if (CharacterManager.Instance.UpdateLife(true)==true)
                {
					Audio.Instance.BHitSound.audio.Play();
					Camera.main.GetComponent<SmoothFollow>().ShakeCamera(DamageCameraShakeDistance);
				    if (!WorldManager.Instance.DisableAnimations && !jetPackUsed)
                    {
				        charmgr.Animations.Play(AnimationType.HalfCollision,false);
				    }
				}
				else
				{
					IsBlocked = true;
				}
			}
		}
		else
		{
			// The latch opens again only once the partial block clears.
			IsDamaged = false;
		}

		if(!IsBlocked && !IsDead)
		{
			// Inside FixedUpdate Time.deltaTime returns the fixed step, so with speed 4, no boost
			// and a 0.02 s step this is 0.08.
			PlayerDx=(speed *Time.deltaTime+boostSpeed*Time.deltaTime);
			
			float lastDistance = distanceToCast;
			distanceToCast += PlayerDx;
			
			// One point whenever the whole-number part changes, e.g. 2.96 to 3.04; a step longer
			// than one unit still gives only one point.
			if((int)(lastDistance) != (int)(distanceToCast))
            {
                Hud.AddPoints();
            }
            if (IsDistanceMeasure)
            {
                DistanceInAir += PlayerDx;
            }
            pos += PlayerDx;
            cameraLookAtPos = pos;
        }
        else if(!IsDead)
        {
			Audio.Instance.AHitSound.Play();
            if (IsImmortal)
            {
                ImmportalParticles.gameObject.SetActiveRecursively(true);
                CharacterManager.Instance.PlayRespawnEffect();
			    ImmportalParticles.Play();
				_CurrentSpeed=speed;
				Respawn();
				CharacterManager.Instance.RemoveImmortal();
				charmgr.Animations.ChangeEnabled = true;
            }
            else
            {
	            // Restart hides the shadow and schedules QuickRestart in one second, which Revive
	            // can cancel.
	            Restart();
	            IsDead = true;
				
	            NextAction = Action.None;
	            charmgr.Animations.ChangeEnabled = true;
	            charmgr.Animations.Play(AnimationType.FrontCollision,true);
	            if (collisions.IsManHoleCollision)
	            {
		            StartCoroutine("RotateCharacter");
	            }
	            Triggers.SetActive(false);
	            // Locks the animation so the front-collision clip can't be replaced after death.
	            charmgr.Animations.ChangeEnabled = false;
	            Hud.UpdatePlayerStats(true, 0, CharacterManager.Instance.MaxLife);
	            Hud.RemoveHeartBar();
	            Camera.main.GetComponent<SmoothFollow>().ShakeCamera(DeadthCameraShakeDistance);

	            defaultSpeed = speed;
	            // With speed 0 PlayerDx stays 0, and Update does not ramp it back while IsDead.
	            speed = 0;
            }
        }
		
		SplineInfo currentSplineInfo=null;
		// mn starts at the manager's current node; GetCurrentData may move it and the manager
		// forward when pos has passed the end of the spline.
		MapNode mn=manager.currentNode;
		trackRotation=GetCurrentRotation(ref currentSplineInfo, ref mn, pos, -1);
		if(!collisions.IsOffTrack)
		{
			// Off track the rotation is left to the lane-change or correction logic.
			rigidbody.MoveRotation(trackRotation);
		}
		
		positionOnSpline= GetCurrentData(ref currentSplineInfo, ref mn, -1);
		
		// Jump physics on normal levels and stepped flight heights on bonus levels.
		if (!GameManager.IsBonusLevel)
		{
            verticalPosition = UpdateJump(verticalPosition, Time.deltaTime);
		}
		else
		{
			verticalPosition = UpdateFly(verticalPosition, Time.deltaTime);
		}
		
		// Runs before the world position is assembled because it sets sideMoveVector for this
		// step.
		UpdateChangeSpline();
		
        worldPositionOnSpline = mn.Position + sideMoveVector;
        // A marker movableTargetOffset units behind the player along its forward axis.
        movableTargetOnSpline = worldPositionOnSpline - transform.forward * movableTargetOffset;
        positionOnNode=worldPositionOnSpline + trackRotation * new Vector3(0, verticalPosition, 0);
        
		if (!IsDead)
		{
            if (!TrackCorrectionEnabled)
			{
                if (collisions.IsOffTrack)
				{
                    // While a lane change runs, follow its offset; otherwise keep moving forward
                    // by PlayerDx from the node position.
                    if (changingSplineTimeLeft > 0)
					{
                        nextPositionOnNode = sideMoveVector;
                    }
					else
					{
                        nextPositionOnNode += PlayerDx*transform.forward;
                    }
                    // This local shadows the field pos; the map distance is not changed here.
                    Vector3 pos =manager.currentNode.Position + nextPositionOnNode + transform.rotation * new Vector3(0, verticalPosition, 0);
                    pos=CheckVertical(pos);
                    rigidbody.MovePosition(pos);
                }
				else
				{
                    nextPositionOnNode = sideMoveVector;
                    Vector3 position=CheckVertical(positionOnNode);
                    // CheckVertical only lifts, so the length is the lift, and it is added to the
                    // height so the next step starts from the corrected height.
                    verticalPosition += (position - positionOnNode).magnitude;
                    positionOnNode=position;
                    rigidbody.MovePosition(positionOnNode);
                }
            }
			else if (TrackCorrectionEnabled)
			{
                // Correction mode moves from nextPositionOnNode, which UpdateChangeSpline eases
                // toward the lane.
                Vector3 pos =manager.currentNode.Position + nextPositionOnNode + transform.rotation * new Vector3(0, verticalPosition, 0);
                pos=CheckVertical(pos);
                
                rigidbody.MovePosition(pos);
            }
			collisions.CleanCollisions();	

			//measure distance and display jump distance to debug.log
			if (IsDistanceMeasure && isGrounded)
            {
				IsDistanceMeasure=false;
                UnityEngine.Debug.Log("Distance in Air:"+DistanceInAir);
            }
			
			//update shadow on plane
			PlaneShadow.localScale= PlaneShadowScale - 0.25f * PlaneShadowScale * (RayInfo2.point - rigidbody.position).magnitude;
			// Kept 0.15 above the last ground hit along the track's up direction.
			PlaneShadow.rigidbody.MovePosition(RayInfo2.point + trackRotation * Vector3.up *0.15f);
			PlaneShadow.rigidbody.MoveRotation(trackRotation);
		}
		else
		{
			// After death the body stays at a fixed offset from the current node, with only
			// vertical motion and ground lifting applied.
			Vector3 pos =manager.currentNode.Position + nextPositionOnNode + transform.rotation * new Vector3(0, verticalPosition, 0);
			pos=CheckVertical(pos);
			
			rigidbody.MovePosition(pos);
		}
    }
	
	/// <summary>
	/// Keeps the position on or above the ground and turns leaving the ground into a fall.
	/// </summary>
	Vector3 CheckVertical(Vector3 position)
    {
        // Casts from one unit above the position along the track's up direction, downward, up to
        // 10 units, against layer mask 1 only (the Default layer).
        isHit2 = Physics.Raycast(position + trackRotation*Vector3.up * 1, -(trackRotation * Vector3.up * FrontRayPosition.localPosition.y), out RayInfo2, 10, 1);
		if(isHit2)
		{
			float d=(position - RayInfo2.point).magnitude;
            // An angle of 90 degrees or more between track up and hit-to-position means the
            // position is under the surface, so d becomes negative; e.g. 0.1 below gives d = -0.1
            // and a 0.1 lift.
            float angle = Vector3.Angle(trackRotation * Vector3.up,  (position - RayInfo2.point).normalized);
            if (angle >= 90) 
            {
                d = d * -1;

                // Sinking while falling counts as landing.
                if(!isGrounded && verticalForce<0)
                {
                    isGrounded = true; 
					isJumping = false;
				}
            }
			// More than 0.02 above the surface without a jump starts a fall from zero vertical
			// speed, which UpdateJump then integrates.
			if(d > 0.02f && !isJumping)
			{
				isGrounded=false;
		        isJumping = true;
				verticalForce=0;
            }
			
			if(d<0)
			{
				position+= trackRotation * Vector3.up * Mathf.Abs(d);
			}
		}
		return position;
	}
	
    /// <summary>
    /// Reads input once per frame and eases boost and speed toward their targets.
    /// </summary>
    void Update ()
    {
		PlayerSpeed=speed;
        // Input is ignored, and any buffered action dropped, while resetting, dead or with
        // controls disabled.
        if (!IsReseting && !IsDead && ControllEnabled)
        {
            Controls();
        }
        else
        {
            NextAction = Action.None;
        }
		if (!IsDead)
		{
            float target = Camera.main.GetComponent<SmoothFollow>().SpeedLevel * boostSpeedUp;
            // Exponential approach at a rate of 2.5 per second.
            boostSpeed = Mathf.Lerp(boostSpeed, target, Time.deltaTime * 2.5f);
            // Speed is only ramped upward; a speed above the target is left as it is.
            if (speed < _CurrentSpeed - 0.01f)
            {
                speed = Mathf.Lerp(speed, _CurrentSpeed, Time.deltaTime*2.5f);
            }
        }
		// StartRun sets IsReseting, so controls stay off until the drop from height 6 lands.
		if(IsReseting && isGrounded)
		{
			IsReseting = false;	
		}
    }
	
    /// <summary>
    /// Bonus-level vertical moves: a jump raises the flight height by one unit and a roll lowers it
    /// by one, each over changingSplineTime.
    /// </summary>
    float UpdateFly(float position, float dt)
	{
		if (isJumping)
        {
			changingVerticalSplpineTimeLeft -= dt;			
			// The ratio goes from 0 to 1 as the timer runs down; e.g. with 0.25 s and 0.1 s gone
			// it is 0.4, so from a base of 0.6 the height is 1.0.
			float ratio = 1f - changingVerticalSplpineTimeLeft / changingSplineTime;

            // Upward moves only run below 2.6, so from the start height of 0.6 the reachable
            // levels are 0.6, 1.6 and 2.6.
            if(position < 2.6f)
            {
				position = Mathf.Lerp(_height, _height + 1.0f, ratio);
			}
			else
			{
				isJumping=false;
			}
            // Once within 0.01 of the goal, snap to it and make it the new base.
            if (position > _height + .99f)
            {
                position = _height + 1;
                _height = position;
                isJumping = false;
            }
		}
        else if (isRolling)
        {
			changingVerticalSplpineTimeLeft -= dt;			
			float ratio = 1f - changingVerticalSplpineTimeLeft / changingSplineTime;

			// The lower limit of 0.6 mirrors the 2.6 ceiling.
			if(position > 0.6f)
			{
				position = Mathf.Lerp(_height, _height - 1.0f, ratio);
			}
			else
			{
				isRolling = false;
			}
            if (position < _height - .99f)
            {
                position = _height - 1;
                _height = position;
                isRolling = false;
            }
		}
		return position;
    }
    
	/// <summary>
	/// Integrates the jump arc and decides landing; returns the new height above the spline.
	/// </summary>
	float UpdateJump(float position, float dt)
	{
    	//we are in air, and we are jumpng or we are moving down
        if ((!isGrounded && isJumping) || (isGrounded && verticalForce > 0))
        {
            // In this branch the parameter is ignored and the height continues from the last
            // returned value.
            position = prevVerticalPosition;
            if (isJumping)
            {
				//fixes black-hole bug
                if(IsDead && verticalForce>0)
                {
                    // After death any upward speed is dropped so the body can only fall.
                    verticalForce = 0;
                }
                float percent =  Mathf.Pow(1-Mathf.Abs(verticalForce/jumpForce),2)*gravityDamping;
				
				if(jumpWaitTimer <= 0)
				{
					//jump gravity
					if(!isRolling)
					{
	                	// gravityDamping is negative after Jump, so this slows the rise and then
	                	// speeds the fall.
	                	verticalForce += gravityDamping  * dt;
					}
					else // if hit person on roll 
					{
						// Rolling in the air multiplies gravity by JumpToRollPower: with -125 per
						// second squared and a power of 6 it becomes -750.
						verticalForce += gravityDamping * dt * JumpToRollPower;
					}
				}
				else
				{
					jumpWaitTimer -= dt;
				}
                

                // At the top of a normal jump the speed is zeroed once and the body hovers for
                // jumpWaitTime before falling.
                if (verticalForce <= 0 && jumpStart)
                {
                    verticalForce = 0;
                    jumpStart = false;
					jumpWaitTimer = jumpWaitTime;
				}

                position += verticalForce * dt;
                
                // Landing needs both height at or below zero and CheckVertical having set
                // isGrounded.
                if (position <= 0 && isGrounded)
                {
					OnJumpEnd();
				}
            }
            else
            {
                // Grounded with upward speed but not jumping: the height is pinned at 0.
                position = 0;
            }
        }
        else if (isGrounded && isJumping)
        {
            //race condition
			OnJumpEnd();
        }
		// Stored so the airborne branch continues from here next step.
		prevVerticalPosition = position;
        return position;
	}
	
    /// <summary>
    /// Turns CharacterCollision flags into IsBlocked, IsPartiallyBlocked and isSideHit for this
    /// step.
    /// </summary>
    private void UpdateBlock()
    {
		isSideHit=false;
        // Side collision is enabled only while a lane change runs; this branch only sets flags,
        // and the else branch clears them on a later step once the change is over.
        if (collisions.SideCollisionEnabled)
        {
            if (changing == splineChangeDirection.left)
            {
                // Hitting on the leading front and leading side bounces the change back
                // (isSideHit) and costs a life.
                if (collisions.IsCollisionOnFrontLeft && collisions.IsCollisionOnLeft)
                {
                    IsPartiallyBlocked = true;
					isSideHit=true;
				}
				else if (collisions.IsCollisionOnFrontLeft && collisions.IsCollisionOnFrontRight)
				{
					// Both front sensors hit: the outcome depends on how much of the change is
					// left. With 0.25 s, under 0.0625 s left gives a partial block, under about
					// 0.188 s a full block, and otherwise a full block with a bounce. The
					// right-hand branch uses 0.25 and 0.5 of the time instead.
					if(changingSplineTimeLeft<(changingSplineTime/4))
					{
						IsPartiallyBlocked = true;
					}
					else if(changingSplineTimeLeft<(changingSplineTime/1.33f))
					{
						IsBlocked=true;
					}
					else
					{
						IsBlocked=true;
						isSideHit=true;
					}
				}
				else if(collisions.IsCollisionOnFrontLeft)
				{
					// Only the leading front sensor blocks fully; the trailing front or the
					// leading side alone only costs a life.
					IsBlocked = true;
				}
                else if(collisions.IsCollisionOnFrontRight)
				{
					IsPartiallyBlocked = true;	
				}
				else if(collisions.IsCollisionOnLeft)
				{
					IsPartiallyBlocked = true;	
				}
            }
            else if (changing == splineChangeDirection.right)
            {
                if (collisions.IsCollisionOnFrontRight && collisions.IsCollisionOnRight)
                {
                    IsPartiallyBlocked = true;
					isSideHit=true;
					Debug.Log("SideHit");
                }
                else if (collisions.IsCollisionOnFrontLeft && collisions.IsCollisionOnFrontRight)
                {
                    if (changingSplineTimeLeft < (changingSplineTime * 0.25f))
                    {
                        IsPartiallyBlocked = true;
                    }
                    else if (changingSplineTimeLeft < (changingSplineTime * 0.5f))
                    {
                        IsBlocked = true;
                    }
                    else
                    {
                        IsBlocked = true;
                        isSideHit = true;
                    }
                }
                else if (collisions.IsCollisionOnFrontRight)
                {
                    IsBlocked = true;
                }
                else if (collisions.IsCollisionOnFrontLeft)
                {
                    IsPartiallyBlocked = true;
                }
                else if (collisions.IsCollisionOnRight)
                {
                    IsPartiallyBlocked = true;
                }
            }
        }
        else
        {
            // Running straight: a front hit stops the player, while a hit on only the buffer costs
            // a life.
            if ((collisions.IsFrontCollision || collisions.IsBufforCollision) && !IsDead)
            {
                if (!collisions.IsFrontCollision)
                {
                    IsBlocked = false;
                    IsPartiallyBlocked = true;
                    // A buffer-only hit ends any jump, and verticalPosition takes the body's world
                    // y.
                    OnJumpEnd();
                    verticalPosition = transform.position.y;
                }
                else
                {
                    if (IsPartiallyBlocked)
                    {
                        // A front hit that follows a partial block marks the player as jumping
                        // before the full block.
                        isJumping = true;
                    }
                    IsBlocked = true;
                    IsPartiallyBlocked = false;
                }
            }
            else
            {
                // A refused lane change at the outer lane becomes one step of partial block
                // outside bonus levels; the step after that clears it.
                if (IsSideJumpBlocked && !GameManager.IsBonusLevel)
                {
                    IsSideJumpBlocked = false;
                    IsPartiallyBlocked = true;
                }
                else
                {
                    IsPartiallyBlocked = false;
                    IsBlocked = false;
                    IsSideJumpBlocked = false;
                }
            }
        }
        // A full block wins over a partial one, so FixedUpdate does not also take a life.
        if (IsBlocked)
        {
            IsPartiallyBlocked = false;
        }
    }
    
    /// <summary>
    /// Advances a running lane change or track correction; when idle, completes a finished swap and
    /// replays buffered actions.
    /// </summary>
    private void UpdateChangeSpline()
    {
        if(changingSplineTimeLeft>0)
        {
            SplineInfo currentSplineInfo=null;
			MapNode mn=manager.currentNode;
			
			if (!TrackCorrectionEnabled)
			{
	            float characterModelAngle=0f;
	            collisions.SideCollisionEnabled = true;
	            // Counts down in fixed steps, matching the FixedUpdate it runs in.
	            changingSplineTimeLeft -= Time.fixedDeltaTime;
	            Vector3 smoothPosition=Vector3.zero;
	            float progress=0;
	            float distanceOnNextSpline=0;
	            
	            if (changing == splineChangeDirection.left)
	            {				
					if(!isSideHit && !isChangeLineCollision)
					{
						splineSwap = true;
						// Progress rises from 0 to 1 over the change.
						progress = 1 - changingSplineTimeLeft / changingSplineTime;
					}
					else
					{
						if(!isChangeLineCollision)
						{
							splineSwap = false;
							isChangeLineCollision = true;
							// On the first hit the remaining time becomes the elapsed time, so
							// progress starts from where it was and falls back to 0. E.g. with
							// 0.25 s, a hit at 0.1 s left (progress 0.6) sets 0.15 s left, still
							// 0.6, and then shrinks. splineSwap is false, so the lane does not
							// change.
							changingSplineTimeLeft = changingSplineTime - changingSplineTimeLeft;
							charmgr.Animations.Play(AnimationType.LeftCollision,false);
						}
						progress = changingSplineTimeLeft / changingSplineTime;
					}
					if (!IsDead && !WorldManager.Instance.BonusLevelEnabled)
	                {
	                    // The model yaws from 0 toward the angle and back, peaking at half of it:
	                    // progress 0.25 and 0.75 both give -30, and 0.5 gives -60.
	                    float angle = -120;
	
	                    if (progress < 0.5f)
	                    {
	                        characterModelAngle = Mathf.Lerp(0, angle, progress);
	                    }
	                    else
	                    {
	                        characterModelAngle = Mathf.Lerp(0, angle, 1f - progress);
	                    }
	                    
	                }
					
					// pos is mapped to the matching distance on the target lane, and the side
					// offset is lerped between the current lane's point and the target lane's
					// point.
					distanceOnNextSpline=GetRelativeDistance(ref currentSplineInfo, ref mn, pos, nextSpline);
	                Vector3 currentSplinePosition = GetDataAtDistance(ref currentSplineInfo, ref mn, distanceOnNextSpline, nextSpline);
	                smoothPosition = Vector3.Lerp(positionOnSpline, currentSplinePosition, progress);
	            }
	            else if (changing == splineChangeDirection.right)
	            {
					if(!isSideHit && !isChangeLineCollision)
					{
						splineSwap = true;
						progress = 1 - changingSplineTimeLeft / changingSplineTime;
					}
					else
					{
						if(!isChangeLineCollision)
						{
							splineSwap = false;
							isChangeLineCollision = true;
							changingSplineTimeLeft = changingSplineTime - changingSplineTimeLeft;
							charmgr.Animations.Play(AnimationType.LeftCollision,false);
						}
						progress = changingSplineTimeLeft / changingSplineTime;
					}
					if (!IsDead && !WorldManager.Instance.BonusLevelEnabled)
	                {
	                    float angle = 120;
	
	                    if (progress < 0.5f)
	                    {
	                        characterModelAngle = Mathf.Lerp(0, angle, progress);
	                    }
	                    else
	                    {
	                        characterModelAngle = Mathf.Lerp(0, angle, 1f - progress);
	                    }
	                    
	                }
					
					distanceOnNextSpline=GetRelativeDistance(ref currentSplineInfo, ref mn, pos, nextSpline);	
	                Vector3 currentSplinePosition = GetDataAtDistance(ref currentSplineInfo, ref mn, distanceOnNextSpline, nextSpline);
	                smoothPosition = Vector3.Lerp(positionOnSpline, currentSplinePosition, progress);
	            }
				// The camera already looks along the target lane during the change.
				cameraLookAtPos=distanceOnNextSpline;
				
	            if (!collisions.IsOffTrack)
	            {
	                Quaternion quatRotation = GetCurrentRotation(ref currentSplineInfo, ref mn, distanceOnNextSpline, nextSpline);
	                // The slerp starts from the already turned rotation every step, so it
	                // compounds and reaches the target rotation at progress 1.
	                transform.rotation = Quaternion.Slerp(transform.rotation, quatRotation, progress);
	            }
	                
	            
	            sideMoveVector = smoothPosition;
	            CharacterModel.localRotation=Quaternion.Euler(0, characterModelAngle, 0);
            }
			else
			{
				// In correction mode currentSpline has already been switched, so the target is
				// that lane's point.
				sideMoveVector = GetCurrentData(ref currentSplineInfo, ref mn, currentSpline);
				positionOnNode=manager.currentNode.Position + sideMoveVector + transform.rotation * new Vector3(0, verticalPosition, 0);
				
				// Turns toward the track at speed * 90 degrees per second, e.g. 360 at speed 4.
				rigidbody.MoveRotation( Quaternion.RotateTowards(transform.rotation, trackRotation,  Time.fixedDeltaTime * speed * 90));
				// The step is fixedDeltaTime * speed * 1.5, 0.12 units at speed 4 and 0.02 s;
				// larger gaps on the same node move by one step toward the lane, and anything else
				// snaps.
				if(Time.fixedDeltaTime * speed * 1.5f < (sideMoveVector-nextPositionOnNode).magnitude 
						&& CorrectionNode == WorldManager.Instance.currentNode)
                {
				nextPositionOnNode=Vector3.Lerp(nextPositionOnNode, nextPositionOnNode +(sideMoveVector-nextPositionOnNode).normalized, Time.fixedDeltaTime * speed * 1.5f) ;
				}
				else
				{
				nextPositionOnNode=sideMoveVector;
				}
				
				// The correction ends once within 0.0025 units of the lane.
				if((nextPositionOnNode-sideMoveVector).magnitude<0.0025f)
				{
					changingSplineTimeLeft = 0;
		
				}
			}
		}
        else
        {
            // Runs every idle step: side collisions are turned off and the bounce flag is cleared.
            sinusEnabled = true;
            collisions.SideCollisionEnabled = false;
			
			isChangeLineCollision=false;
			
			SplineInfo currentSplineInfo=null;
			MapNode mn=manager.currentNode;
	        if (splineSwap)
	        {
	            // A finished swap moves pos to the target lane's distance, snaps the rotation on
	            // track and adopts the new lane index.
	            pos = GetRelativeDistance(ref currentSplineInfo, ref mn, pos, nextSpline);
	            cameraLookAtPos = pos;
	            if (!collisions.IsOffTrack)
	            {
					transform.rotation = GetCurrentRotation(ref currentSplineInfo, ref mn, pos, nextSpline);
	            }
	            splineSwap = false;
	
	            if (changing == splineChangeDirection.left)
	            {
	                virtualSplineNum -= 1;
	                currentSpline = nextSpline;
	            }
	            else if (changing == splineChangeDirection.right)
	            {
	                virtualSplineNum += 1;
	                currentSpline = nextSpline;
	            }
	        }
			
			if(TrackCorrectionEnabled)
			{
				collisions.IsOffTrack=false;
				TrackCorrectionEnabled=false;
			}
			
			if(CharacterModel.localPosition!=Vector3.zero)
			{
				CharacterModel.localPosition = Vector3.zero;
			}
			
			// The idle offset follows the current lane at pos.
			sideMoveVector = GetCurrentData(ref currentSplineInfo, ref mn, currentSpline);
			
            // Buffered actions are replayed here on every idle step, which is how a move queued
            // during a lane change fires afterwards.
            if (NextAction == Action.MoveLeft)
            {
                GoLeft();
            }
            if (NextAction == Action.MoveRight)
            {
                GoRight();
            }
            if (NextAction == Action.Roll)
            {
                Down();
            }
            if (NextAction == Action.Jump)
            {
                Jump();
            }

            if (WorldManager.Instance.DisableAnimations || isJetPack)
            {
                // Without animations or a jetpack no roll callback runs, so a roll ends when the
                // player is grounded.
                if (!isJetPack && isGrounded && isRolling)
                {
                    isRolling = false;
                }

                // After death the model slides back to its local origin unless it has been
                // attached to the UFO trail.
                if (IsDead && CharacterModel.transform.parent != CharacterManager.Instance.UfoTrail)
                {
                    CharacterModel.localPosition = Vector3.Slerp(CharacterModel.localPosition, Vector3.zero, Time.fixedDeltaTime * 5f);
                }



            }
         
			
        }

    }
    
    /// <summary>
    /// Closes a jump: unlocks animations, allows the jetpack again and replays a buffered jump at
    /// once.
    /// </summary>
    private void OnJumpEnd()
    {
        isJumping = false;
		jetPackUsed = false;
		charmgr.Animations.ChangeEnabled = true;
		
		if(isJetPack)
		{
			// Goes back to the run clip only if the jetpack clip is still playing and no
			// half-collision clip has taken over.
			if(!IsDead && !isRolling && charmgr.Animations.IsPlaying(AnimationType.JetPack) && !charmgr.Animations.IsPlaying(AnimationType.HalfCollision))
			{
				charmgr.Animations.Play(AnimationType.Run,false);
			}
		}
		
        if (!IsDead && NextAction == Action.Jump)
        {
            NextAction = Action.None;
            Jump();
        }
    }

    /// <summary>
    /// These helpers look up the node's SplineInfo into data, use currentSpline when splineNum is
    /// -1, and query the selected geometry.
    /// </summary>
    private float GetDistanceAtRatio(ref SplineInfo data, ref MapNode mn, float ratio, int splineNum =-1)
    {
        int spline = (splineNum == -1) ? currentSpline : splineNum;

        data = SplineManager.I[mn];
        return data.GetDistance(selectedGeometry, spline, ratio);
    }

    private float GetProgressRatio(ref SplineInfo data, ref MapNode mn, float distance, int splineNum = -1)
    {
        int spline = (splineNum == -1) ? currentSpline : splineNum;

        data = SplineManager.I[mn];
        return data.GetRatio(selectedGeometry, spline, distance);
    }

    private float GetRelativeDistance(ref SplineInfo data, ref MapNode mn, float distance, int nextSpline)
    {
        data = SplineManager.I[mn];
        // Maps a distance on currentSpline to the matching distance on nextSpline.
        return data.GetRelativeDistance(selectedGeometry, currentSpline, distance, nextSpline);
    }

    private Vector3 GetDataAtRatio(ref SplineInfo data, ref MapNode mn, float ratio, int splineNum =-1)
    {
        int spline = (splineNum == -1) ? currentSpline : splineNum;
        
        data = SplineManager.I[mn];
        return data.GetNormalizedPosition(selectedGeometry, spline, ratio);
    }

    private Vector3 GetDataAtDistance(ref SplineInfo data, ref MapNode mn, float distance, int splineNum =-1)
    {
        int spline = (splineNum == -1) ? currentSpline : splineNum;

        data = SplineManager.I[mn];
        bool newSegment;
        // The new-segment flag is discarded, so no move to the next node happens here.
        return data.getPos(selectedGeometry, spline, distance, out newSegment);
    }

    /// <summary>
    /// Returns the lane offset at pos; for the default lane it moves to the next node until pos
    /// fits inside the spline.
    /// </summary>
    private Vector3 GetCurrentData(ref SplineInfo data, ref MapNode mn, int splineNum = -1)
    {
        bool correctNodeWasFound = true;
        Vector3 result;

        int spline = (splineNum == -1) ? currentSpline : splineNum;
        
        do
        {
            data = SplineManager.I[mn];
            result=data.getPos(selectedGeometry, spline, pos, out correctNodeWasFound);
            
            // Only the default lane moves on to the next node; an explicit lane gets whatever
            // getPos returns for the distance.
            if (!correctNodeWasFound && splineNum == -1)
            {
                manager.moveToNextNode(0);
                // Off the track the position is kept from the current node, so it moves with it.
                nextPositionOnNode -= manager.currentNode.Position - mn.Position;
                mn = manager.currentNode;
                // The finished spline's length is removed from pos, e.g. 52 on a 50-long spline
                // leaves 2 on the next node; the loop repeats while pos is still past the end.
                pos -=  data.lengths[selectedGeometry][spline];
            }
        } while (!correctNodeWasFound && splineNum == -1);
        
        return result;
    }

    private Quaternion GetCurrentRotation(ref SplineInfo data, ref MapNode mn, float distance, int splineNum = -1)
    {
        Quaternion rotPos = Quaternion.identity;
        data = SplineManager.I[mn];
        int spline = (splineNum == -1) ? currentSpline : splineNum;
        
        // The rotation is taken relative to the related node's transform.
        rotPos = data.getRotation(selectedGeometry, spline, distance, mn.RelatedNode.transform);

        return rotPos;
    }
    private void Controls()
    {
        // GetKeyDown fires once per press; keys pressed in the same frame run in the order left,
        // right, up, down.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            GoLeft();
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            GoRight();
        }
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            Jump();
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            Down();
        }
    }


    /// <summary>
    /// Starts a jump, fires a mid-air jetpack boost, or buffers the jump.
    /// </summary>
    public void Jump(int forceMultiplier = 1)
    {
        // A new jump needs no jump in progress, no lane change, and an animation that can be
        // changed.
        if (!isJumping && changingSplineTimeLeft <= 0 && charmgr.Animations.ChangeEnabled)
        {
			if (GameManager.IsBonusLevel && isRolling)
			{
				// In bonus mode a jump during a roll is buffered rather than cancelling the roll.
				NextAction = Action.Jump;
			}
			else
			{
            changingVerticalSplpineTimeLeft = changingSplineTime;
            NextAction = Action.None;
            verticalForce = jumpForce * forceMultiplier;
            // Gravity is chosen so the upward speed reaches zero after jumpTime * forceMultiplier:
            // with 50 and 0.4 it is -125 per second squared, and the top comes at 0.4 s for a
            // multiplier of 1.
            gravityDamping = -verticalForce / (jumpTime * forceMultiplier);
            if (!GameManager.IsBonusLevel)
            {
                Audio.Instance.PlayJump(1f);

                ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.Jump, true);
                // A world height above 0.3 at the moment of jumping also counts as a double jump.
                if (transform.position.y > 0.3f)
                {
                    ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.DoubleJump, true);
                }

                if (!WorldManager.Instance.DisableAnimations && !charmgr.Animations.IsAlternateSurface)
                {
                    // Half the jumps play the salto clip and half the plain jump.
                    if (WorldManager.Random.NextDouble() > 0.5)
                    {
                        charmgr.Animations.Play(AnimationType.Salto, false);
                    }
                    else
                    {
                        charmgr.Animations.Play(AnimationType.Jump, false);
                    }
                    // Stronger jumps measure their length and replay a jump clip after 0.4 s;
                    // Invoke finds JumpAnimation by name.
                    if (forceMultiplier > 1)
                    {
                        IsDistanceMeasure = true;
						Invoke("JumpAnimation", 0.4f);
                    }
                }

                jumpStart = true;
            }
            isGrounded = false;
            isJumping = true;
            isRolling = false; 
			}
        }
		else if (isJetPack && !jetPackUsed && !isRolling && !IsDead && !isGrounded  && !GameManager.IsBonusLevel && isJumping)
        {
			jetPackTimer = jetPackTime;
			jetPackUsed = true;
			charmgr.Animations.ChangeEnabled = true;
			charmgr.Animations.Play(AnimationType.JetPack,false);
			charmgr.Animations.ChangeEnabled = false;
			CharacterManager.Instance.SetJetpackEffect(true);
        }
        else
        {
            // Anything else is buffered, to be replayed by OnJumpEnd or the idle branch of
            // UpdateChangeSpline.
            NextAction = Action.Jump;
        }
    }
	
	/// <summary>
	/// Called through Invoke by its name, so renaming it stops the delayed clip.
	/// </summary>
	private void JumpAnimation()
	{
		if (WorldManager.Random.NextDouble() > 0.5)
        {
        	charmgr.Animations.Play(AnimationType.Salto, false);
        }
        else
        {
        	charmgr.Animations.Play(AnimationType.Jump, false);
        }
	}

    /// <summary>
    /// Starts a roll, or buffers it while a lane change or roll is running.
    /// </summary>
    public void Down()
    {
        if (!IsDead)
        {
            if (changingSplineTimeLeft <= 0 && !isRolling)
            {
				if (GameManager.IsBonusLevel && isJumping)
				{
					// In bonus mode a roll during a jump waits until the jump has finished.
					NextAction = Action.Roll;
				}
				else
				{
	                changingVerticalSplpineTimeLeft = changingSplineTime;
	                NextAction = Action.None;
		
		            if (!GameManager.IsBonusLevel)
		            {
		                Audio.Instance.PlayJump(0.8f);
		                if (!WorldManager.Instance.DisableAnimations)
		                {
		                    charmgr.Animations.ChangeEnabled = true;
		                    // OnRollEnd runs when the roll clip ends and restores the collider.
		                    charmgr.Animations.Play(AnimationType.Roll,false,OnRollEnd);
		                }
						else if(isJetPack)
						{
							// Without animations, only a jetpack gets the coroutine roll, which
							// ends through OnRollEnd.
							StartCoroutine(UpdateRoll());
						}
						if(!WorldManager.Instance.DisableAnimations || isJetPack)
                        {
		                    ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.Roll, true);
		                }
		                if (transform.position.y > 0.3f)
		                {
		                    ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.RollFromAir, true);
		                }
		            }
		            if (!WorldManager.Instance.DisableAnimations || isJetPack)
		            {
						// Half-height collider for the roll, restored in OnRollEnd.
						ColliderHeight(true);
		            }
		            isRolling = true;
					// A roll cancels any jetpack boost.
					jetPackTimer=0;
                	jetPackUsed = false;
	                
				}
            }
            else
            {
                NextAction = Action.Roll;
            }
        }
    }
	
	/// <summary>
	/// Dips offsetPosition down by up to 0.4 and back over 0.5 s along sin(2 pi t), deepest at 0.25
	/// s; Lerp clamps the slightly negative value after 0.5 s to zero.
	/// </summary>
	IEnumerator UpdateRoll()
	{
		Quaternion goalRotation=Quaternion.AngleAxis(75, Vector3.right);
		float ratio =0;
		float timer =0;
		while(timer <= 0.5f)
		{
			timer += Time.deltaTime;
			
			ratio = Mathf.Sin(Mathf.PI*timer*2);
			
			offsetPosition = Vector3.Lerp(orginalPosition, orginalPosition - Vector3.up *0.4f, ratio);
			
			yield return 0;
		}
		OnRollEnd();
	}
	
	/// <summary>
	/// Tips the model 90 degrees about x over 0.5 s; started by name in FixedUpdate.
	/// </summary>
	IEnumerator RotateCharacter()
	{
		Quaternion startRotation=CharacterModel.localRotation;
		Quaternion goalRotation=Quaternion.AngleAxis(90, Vector3.right);
		float timer =0;
		while(timer <= 0.5f)
		{
			timer += Time.deltaTime;
			
			CharacterModel.localRotation = Quaternion.Slerp(startRotation, goalRotation, timer/0.5f);
			
			yield return 0;
		}
	}

    /// <summary>
    /// With a roll queued the collider stays at half height and Down is called again; otherwise the
    /// full height comes back.
    /// </summary>
    private void OnRollEnd()
    {
        if (!IsDead && NextAction == Action.Roll)
        {
            NextAction = Action.None;
            Down();
        }
        else
		{
			ColliderHeight(false);
		}
        isRolling = false;
    }

    public void GoLeft()
    {
        // A blocked spline refuses the move outright; a move during a lane change or before a swap
        // completes is buffered.
        if (!IsDead && !collisions.IsSplineBlocked)
        {
            if (changingSplineTimeLeft <= 0 && !splineSwap)
            {
                changingSplineTimeLeft = changingSplineTime;
                // Off track during a left turn, this starts a correction instead: the target lane
                // comes from DangerZoneLevel, and combinations not listed keep the previous
                // nextSpline.
                if (collisions.IsOffTrack && !collisions.RightTurn)
                {
					MapNode mn=manager.currentNode;
					SplineInfo currentSplineInfo=null;
                    TrackCorrectionEnabled = true;
                    if (currentSpline == 0)
                    {
                        if (collisions.DangerZoneLevel == 1)
                        {
                            nextSpline = 1;
                        }
                        else if (collisions.DangerZoneLevel == 2)
                        {
                            nextSpline = 2;
                        }
                    }
                    if (currentSpline == 1)
                    {
                        if (collisions.DangerZoneLevel == 0)
                        {
                            nextSpline = 0;
                        }
                        else if (collisions.DangerZoneLevel == 2)
                        {
                            nextSpline = 2;
                        }
                    }
                    if (currentSpline == 2)
                    {
                        if (collisions.DangerZoneLevel == 0)
                        {
                            nextSpline = 0;
                        }
                        else if (collisions.DangerZoneLevel == 1)
                        {
                            nextSpline = 1;
                        }
                    }
					if(currentSpline != nextSpline)
					{
	                    // A move of two lanes converts pos through lane 1 when starting from 0 and
	                    // leaves it as it is when starting from 2.
	                    if (Mathf.Abs(currentSpline - nextSpline) == 2)
						{
							if(currentSpline==0)
							{
								pos = GetRelativeDistance(ref currentSplineInfo, ref mn, pos, 1);
							}
						}
						else
						{
							pos = GetRelativeDistance(ref currentSplineInfo, ref mn, pos, nextSpline);
						}
                    	// The lane switches at once, and UpdateChangeSpline eases the body across.
                    	currentSpline = nextSpline;
					}
					CorrectionNode = WorldManager.Instance.currentNode;
                }
                else
                {
                    NextAction = Action.None;

                    if (!GameManager.IsBonusLevel)
                    {
                        Audio.Instance.PlayJump(1.4f);
                        
                        if (!WorldManager.Instance.DisableAnimations)
                        {
                           charmgr.Animations.Play(AnimationType.Left,false);
                        }
   
                        if (transform.position.y > 0.3f)
                        {
                            ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.AirChangeLine, true);
                        }
                    }
                    // Clamped at lane 0, so a left move from lane 0 targets lane 0; that cancels
                    // the timer and sets IsSideJumpBlocked, which costs a life on the next
                    // UpdateBlock.
                    nextSpline = Mathf.Clamp(currentSpline - 1, 0, 2);
                    CameraLookAtSpline = nextSpline;
					
				 changing = splineChangeDirection.left;
				 if (!isJumping)
				 {
				 	isSideJumpVertical = true;
				 }
				 else
				 {
				 	isSideJumpVertical = false;
				 }
                    if (currentSpline == nextSpline)
                    {
                        changingSplineTimeLeft = 0;
                        IsSideJumpBlocked = true;
                    }
                }
            }
            else
            {
                NextAction = Action.MoveLeft;
            }
        }
    }

    public void GoRight()
    {
        if (!IsDead && !collisions.IsSplineBlocked)
        {
            if (changingSplineTimeLeft <= 0 && !splineSwap)
            {
                changingSplineTimeLeft = changingSplineTime;
                // Mirror of GoLeft for right turns; the correction table is the reverse of
                // GoLeft's.
                if (collisions.IsOffTrack && collisions.RightTurn)
                {
                    TrackCorrectionEnabled = true;
					MapNode mn=manager.currentNode;
					SplineInfo currentSplineInfo=null;
                    if (currentSpline == 0)
                    {
                        if (collisions.DangerZoneLevel == 0)
                        {
                            nextSpline = 2;
                        }
                        else if (collisions.DangerZoneLevel == 1)
                        {
                            nextSpline = 1;
                        }
                    }
                    if (currentSpline == 1)
                    {
                        if (collisions.DangerZoneLevel == 0)
                        {
                            nextSpline = 2;
                        }
                        else if (collisions.DangerZoneLevel == 2)
                        {
                            nextSpline = 0;
                        }
                    }
                    if (currentSpline == 2)
                    {
                        if (collisions.DangerZoneLevel == 1)
                        {
                            nextSpline = 1;
                        }
                        else if (collisions.DangerZoneLevel == 2)
                        {
                            nextSpline = 0;
                        }
                    }
					
					if(currentSpline != nextSpline)
					{
	                    // Here a move of two lanes converts pos through lane 1 when starting from
	                    // 2 and leaves it as it is when starting from 0.
	                    if (Mathf.Abs(currentSpline - nextSpline) == 2)
						{
							if(currentSpline==2)
							{
								pos = GetRelativeDistance(ref currentSplineInfo, ref mn, pos, 1);
							}
						}
						else
						{
							pos = GetRelativeDistance(ref currentSplineInfo, ref mn, pos, nextSpline);
						}
	                    currentSpline = nextSpline;
					}
					CorrectionNode = WorldManager.Instance.currentNode;
					
                }
                else
                {
                    NextAction = Action.None;

                    if (!GameManager.IsBonusLevel)
                    {
                        Audio.Instance.PlayJump(1.4f);
                        
                        if (!WorldManager.Instance.DisableAnimations)
                        {
                           charmgr.Animations.Play(AnimationType.Right,false);
                        }
                        if (transform.position.y > 0.3f)
                        {
                            ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.AirChangeLine, true);
                        }
                    }
                    changingSplineTimeLeft = changingSplineTime;
                    // Clamped at lane 2, so a right move from the right lane is refused in the
                    // same way as on the left.
                    nextSpline = Mathf.Clamp(currentSpline + 1, 0, 2);
		            CameraLookAtSpline = nextSpline;
					changing = splineChangeDirection.right;
					if (!isJumping)
				 	{
				 		isSideJumpVertical = true;
				 	}
				 	else
				 	{
				 		isSideJumpVertical = false;
				 	}
                    if (currentSpline == nextSpline)
                    {
                        changingSplineTimeLeft = 0;
                        IsSideJumpBlocked = true;
                    }
                }
            }
            else
            {
                NextAction = Action.MoveRight;
            }
        }
    }

    /// <summary>
    /// Switches to bonus flight: hides the shadow, clears off-track state, tilts the box 45 degrees
    /// and starts at height 0.6 with a half collider.
    /// </summary>
    public void StartFly() //setting up players speed, position etc.
	{
		CharacterManager.Instance.Animations.IsAlternateSurface = false;
		if(isJetPack)
		{
			charmgr.Animations.ChangeEnabled = true;
			jetPackUsed = false;
			jetPackTimer = 0;
		}
		
		PlaneShadow.renderer.enabled = false;
		
		TrackCorrectionEnabled=false;
        collisions.IsOffTrack = false;

		isJumping=false;
		isRolling=false;
		
		SetOrientation(true);

		Camera.main.GetComponent<SmoothFollow>().MoveHigher();
        charmgr.Animations.Play(AnimationType.Fly,true);

        _height = 0.6f;
        verticalPosition = 0.6f;
        virtualSplineNum = 0;
        NextAction = Action.None;
        // -1 marks idle, so no lane change runs.
        changingSplineTimeLeft = -1;
        splineSwap = false;
        ColliderHeight(true);
        // The previous speed becomes the ramp target and flight speed is 12; when called from
        // Start, Start then makes 12 the target and ramps up from 0.
        _CurrentSpeed = speed;
        speed = 12;
	}
	
	/// <summary>
	/// Switches to running: a fresh start drops from height 6 with no vertical speed, while a
	/// respawn only restores the run clip and clears the block.
	/// </summary>
	public void StartRun(bool isRespawn) //setting up players speed, position etc.
    {
		CharacterManager.Instance.Animations.IsAlternateSurface = false;
		SetOrientation(false);
		
		if(!isRespawn)
		{
        	charmgr.Animations.Play(AnimationType.Jump, false);
		
	        Camera.main.transform.localRotation = cameraDefaultRotation;
	        _height = 6;
	        // Height and previous height are both 6 with isGrounded false, so UpdateJump lets the
	        // player fall until CheckVertical lands it.
	        verticalPosition = 6;
	        prevVerticalPosition = verticalPosition;
	        verticalForce = 0;
	        isGrounded = false;
	        ColliderHeight(false);
	        NextAction = Action.None;
		}
		else
		{
			
			charmgr.Animations.ChangeEnabled = true;
			charmgr.Animations.Play(AnimationType.Run,false);

			IsBlocked=false;
		}
		TrackCorrectionEnabled=false;
        collisions.IsOffTrack = false;
        PlaneShadow.renderer.enabled = true;

        virtualSplineNum = 0;
        changingSplineTimeLeft = -1;
        splineSwap = false;
		// The map distance restarts at 5 on the current node.
		pos=5;
        
		// Keeps controls off until Update sees the player grounded.
		IsReseting=true;
    }
    
    public void Stop() //stop player speed
    {
        speed = 0;
    }
	
    /// <summary>
    /// Cancels the pending QuickRestart from Restart, spends one diamond upgrade level, saves, and
    /// respawns at the difficulty speed.
    /// </summary>
    public void Revive()
    {
        CancelInvoke("QuickRestart");
        UserData.upgradeLevel_diamonds--;
        UserData.Save();
        ImmportalParticles.gameObject.SetActiveRecursively(true);
        CharacterManager.Instance.PlayRespawnEffect();
        ImmportalParticles.Play();
        _CurrentSpeed = speed;
        IsDead = false;
        Camera.main.GetComponent<SmoothFollow>().type = SmoothFollow.ECameraType.Standard;
        Respawn();
        CharacterManager.Instance.RemoveImmortal();

        charmgr.Animations.ChangeEnabled = true;
        speed = initSpeed[UserData.difficultyLevel];
        _defaultSpeed = speed;
        _CurrentSpeed = speed;
    }
    
    public void Restart() // restart 
	{
		CharacterManager.Instance.OnDeath();
		PlaneShadow.renderer.enabled = false;
        // Invoke by name; Revive cancels it by the same name.
        Invoke("QuickRestart", 1f);
        
	}
	
	/// <summary>
	/// Waits for the UFO sequence to finish, then respawns when Debug_Restart is on and loads the
	/// menu otherwise.
	/// </summary>
	IEnumerator Reset()//restart player
	{
        CharacterManager.Instance.StartUfo();
        while (CharacterManager.Instance.IsUfoPlaying())
        {
			IsUfoPlaying=true;
            yield return 0;
        }
		IsUfoPlaying=false;
		
		if(Debug_Restart)
		{
			_CurrentSpeed = _defaultSpeed;
			Respawn();
		}
		else
		{
        	GameManager.LoadMenu();
		}
		
	}
	
	public void QuickRestart()
	{
        GameManager.LoadMenu();	
	}
    /// <summary>
    /// Refills life, resets the HUD hearts and clears collision flags before GameManager respawns
    /// the player.
    /// </summary>
    public void Respawn() //normal respawn
    {
        CharacterManager.Instance.Life = CharacterManager.Instance.MaxLife;
        Hud.UpdatePlayerStats(false, CharacterManager.Instance.MaxLife, CharacterManager.Instance.MaxLife);
        Hud.ResetHeartBar();
        collisions.CleanCollisions();
        GameManager.Instance.Respawn();
        Camera.main.GetComponent<SmoothFollow>().MoveHigher();
    }

    /// <summary>
    /// Half height is a 0.9 capsule centred at 0.4 with triggers scaled to half height; full height
    /// is 1.7 centred at 0.85.
    /// </summary>
    private void ColliderHeight(bool half)
    {
        if (half)
        {
            GetComponent<CapsuleCollider>().height = 0.9f;
            GetComponent<CapsuleCollider>().center = new Vector3(0, 0.4f, 0);
            Triggers.transform.localScale = new Vector3(1, 0.5f, 1);
        }
        else
        {
            GetComponent<CapsuleCollider>().height = 1.7f;
            GetComponent<CapsuleCollider>().center = new Vector3(0, 0.85f, 0);
            Triggers.transform.localScale = new Vector3(1, 1, 1);
        }

    }
	
	/// <summary>
	/// Turning the triggers off also clears any collision flags they had set.
	/// </summary>
	public void SetColliders(bool enabled)
	{
		Triggers.SetActiveRecursively(enabled);
		if (!enabled)
        {
            collisions.CleanCollisions();
		}
	}
	
	/// <summary>
	/// Flying drops the position offset and tilts the box 45 degrees; running restores the pose
	/// saved in Start.
	/// </summary>
	private void SetOrientation(bool bonus)
	{
		if(bonus)
		{
			offsetPosition = Vector3.zero;
			CharacterModelBox.localRotation = Quaternion.AngleAxis(45, Vector3.right);
		}
		else
		{
			offsetPosition= orginalPosition;
			
			CharacterModelBox.localRotation = orginalRotation;
		}
	}
	
	/// <summary>
	/// Puts the player on the middle lane at pos, facing along the track and keeping the current
	/// height, by setting the transform directly, then resets the camera.
	/// </summary>
	public void ResetPosition()
	{
		SplineInfo currentSplineInfo=null;
		MapNode mn=manager.currentNode;
		currentSpline=1;
		trackRotation=GetCurrentRotation(ref currentSplineInfo, ref mn, pos, -1);
		transform.rotation = trackRotation;
		
		positionOnSpline= GetCurrentData(ref currentSplineInfo, ref mn, -1);
		verticalForce=0;
		isRolling = false;
		transform.position= positionOnSpline + transform.rotation * new Vector3(0, verticalPosition, 0);
		Camera.main.GetComponent<SmoothFollow>().ResetPosition();
	}
}
