/*
 * Collects what the player's body touches into public flags for other gameplay code to read.
 * OnTriggerEnter handles named triggers: off-track and danger-zone markers, spline blocking,
 * camera boost, and pickups such as coins, power-ups and lives, which it passes to the HUD, score,
 * audio and character managers. Body-part colliders report through OnPartCollisionEnter and
 * OnPartCollisionStay. These only ever set the side, front, buffer, surface and manhole flags to
 * true, and the flags stay set until CleanCollisions clears them.
 */
using UnityEngine;

public class CharacterCollision : SingletonBehaviour<CharacterCollision> 
{
    public float invTime = 0.01f;
    public float timeleft;
    public bool IsCollisionEnabled = true;

    public bool IsCollision; 
    public bool IsSideCollision;      
    public bool SideCollisionEnabled; 
    public bool IsCollisionOnRight;
    public bool IsCollisionOnLeft;  
    public bool IsCollisionOnFrontRight; 
    public bool IsCollisionOnFrontLeft; 
    public bool IsFrontCollision; 
    public bool IsSurfaceCollision; 
    public bool IsBufforCollision; 
    public bool IsManHoleCollision; 

    GameObject anim;
    Quaternion rotation;
    GameObject Player;

    public bool IsOnElementSurface; 
    Vector3 _lastHitItemPosition = Vector3.zero;

    public bool IsOffTrack;
    /// <summary>
    /// 0 means none; entering an off-track trigger sets it back to 0.
    /// </summary>
    public int DangerZoneLevel; // 1 is min danger zone, 3 is max
    public bool RightTurn ;
    /// <summary>
    /// Position of the last off-track trigger handled. Entering a trigger at that same position
    /// again is ignored, so one marker counts once.
    /// </summary>
    Vector3 lastOfTrackPosition = Vector3.zero;

    public bool IsSplineBlocked ;
    public ContactPoint[] points;
	
    void Start ()
    {
        Player = PlayerMove.Instance.gameObject;
        
        rotation = Player.transform.localRotation;



    }

    void Update()
    {


    }

    void FixedUpdate ()
    {
    }

    public void CleanCollisions()
    {
        IsCollision = false;             
        IsCollisionOnLeft = false;       
        IsCollisionOnRight = false;      
        IsCollisionOnFrontLeft = false;  
        IsCollisionOnFrontRight = false; 
        IsFrontCollision = false;        
        IsBufforCollision = false;       
        IsSurfaceCollision =false;       
        IsManHoleCollision = false;      
    }

    //GameTrigger
    void OnTriggerEnter(Collider other) 
    {
        // GameTrigger and GameTrigger2 differ only in the turn direction they record: false for
        // the first, true for the second.
        if (other.name == "GameTrigger" && lastOfTrackPosition != other.transform.position)
        {
            IsOffTrack = true;
            DangerZoneLevel = 0;
            RightTurn = false;
            lastOfTrackPosition = other.transform.position;
        }

        if (other.name == "GameTrigger2" && lastOfTrackPosition != other.transform.position)
        {
            IsOffTrack = true;
            DangerZoneLevel = 0;
            RightTurn = true;
            lastOfTrackPosition = other.transform.position;
        }

        if (other.name == "SplineBlocker")
        {
            IsSplineBlocked = true;
        }

        if(other.name == "DangerZone1")
        {
            DangerZoneLevel = 1;
        }

        if(other.name == "DangerZone2")
        {
            DangerZoneLevel = 2;
        }

        if(other.name == "DangerZone3")
        {
            DangerZoneLevel = 3;
        }

        if(other.name == "BoostTrigger")
        {
            // Each boost trigger raises the main camera's SmoothFollow speed level by one, with no
            // upper limit here.
            Camera.main.GetComponent<SmoothFollow>().SpeedLevel = Camera.main.GetComponent<SmoothFollow>().SpeedLevel+1;
        }

        // Pickups are checked by position, not identity. A trigger at the same position as the
        // last handled one is skipped, so one object cannot be collected twice in a row.
        if (_lastHitItemPosition != other.transform.position)
        {
            if (other.name == "Item(Clone)")
            {
                Hud.AddCoin();
                // A taken coin leaves the track, so it counts once.
                Destroy(other.gameObject);
                ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.Coins, true);
                Audio.Instance.PlayCoin();
            }

            if (other.name == "BonusLevel")
            {
                Debug.Log("BONUS LEVEL!!");
                
                GameManager.Instance.OnBonusLevelEnter();
                ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.BonusLevel, true);
            }

            if (other.name == "DoublePointsPowerUp")
            {
                ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.Powerup, true);
                CharacterManager.Instance.AddPowerUp(CollectableManager.PowerUpType.DoublePoints);
                
                Audio.Instance.PowerUpSound.Play();
            }

            if (other.name == "CollectAllPowerUp")
            {
                CharacterManager.Instance.AddPowerUp(CollectableManager.PowerUpType.Magnet);
            }

            if (other.name == "Life")
            {
                ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.Powerup, true);

                // A life pickup spawns a copy of the pickup's prefab at the same pose and passes
                // its transform to the character manager.
                GameObject life = Instantiate(other.GetComponent<Collectable>().prefab, other.transform.position, other.transform.rotation) as GameObject;
                life.collider.enabled = false; //fix appeared empty life

            

                CharacterManager.Instance.UpdateLife(false, life.transform);
                

                Audio.Instance.PowerUpSound.Play();
            }

            // Stored after the pickup checks and for any trigger, pickup or not. Bullets or an
            // animation trigger at the same position as the previous trigger are therefore skipped
            // too.
            _lastHitItemPosition = other.transform.position;

            if (other.name == "bullets")
            {
                // Bullets count as a hit on the whole front: center, front-left and front-right
                // are all set.
                IsFrontCollision = true;
                IsCollisionOnFrontLeft = true;
                IsCollisionOnFrontRight = true;
            }

            if(other.name == "AnimationTrigger")
            {
            	CharacterManager.Instance.Animations.Play(AnimationType.StartRail, false, null);
				CharacterManager.Instance.Animations.IsAlternateSurface = true;
			}
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Leaving undoes what entering did: the spline block is lifted and the rail animation
        // stops with the alternate surface cleared.
        if (other.name == "SplineBlocker")
        {
            IsSplineBlocked = false;
        }

        if(other.name == "AnimationTrigger")
        {
        	CharacterManager.Instance.Animations.Play(AnimationType.StopRail, false, null);
        	CharacterManager.Instance.Animations.IsAlternateSurface = false;
        }
    }


    void OnCollisionEnter(Collision collision)
    {
    }

    void OnCollisionStay(Collision collision)
    {
        Debug.Log(collision.gameObject.name);
        // Contacts are overwritten on each physics step while touching, so points holds only the
        // latest collision's contacts.
        points = collision.contacts;
    }

    //parts colliders 
    public void OnPartCollisionEnter(string partName, Collider collider)
    {
        if(partName == "SurfaceCollider")
        {

        }


        // Enter and stay behave the same, so a part held against a collider raises its flag again
        // after a clean.
        SetCollisions(partName,collider);
    
    }

    public void OnPartCollisionStay(string partName, Collider collider)
    {
        SetCollisions(partName, collider);
    }

    void SetCollisions(string partName, Collider collider)
    {
        // When the character can destroy obstacles, obstacle-tagged colliders raise no flags.
        // IsCollisionEnabled then blocks every other contact.
        if(CharacterManager.Instance.canDestroyObstacles &&
           collider.tag == "obstacle"
          )
        {
            return;
        }


        if(!IsCollisionEnabled)
        {
            return;
        }

        //character
		if( partName == "LeftCollider" ) 
		{
            IsCollisionOnLeft = true;
        }

		if( partName == "RightCollider" ) 
		{
            IsCollisionOnRight = true;
        }

		if( partName == "FrontLeftCollider" ) 
		{
            IsCollisionOnFrontLeft = true;
        }

		if( partName == "FrontRightCollider" ) 
		{
            IsCollisionOnFrontRight = true;
        }

        if(collider.name == "Item(Clone)")
        {
        }

		if (partName == "BufforCollider" ) 
		{
            IsBufforCollision = true;
        }

		if (partName == "SurfaceCollider" ) 
		{
            IsSurfaceCollision = true;
        }

        if (partName == "FrontCollider") 
		{
            IsFrontCollision = true;

            // A manhole is only detected through the front collider, and it also counts as a front
            // collision.
            if (collider.name == "ManHole") 
			{
                IsManHoleCollision = true;
            }
        }
    }
}
