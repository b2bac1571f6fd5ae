/*
 * Bends the world by writing one offset vector and a distance into every loaded material that uses
 * any of five named shaders. Start gathers those materials and applies the starting offset, which
 * it also keeps as prevOffset. During play, Update drifts offset.x toward randomly chosen targets.
 * It eases offset.y back to zero after ResetCurve and moves it back toward prevOffset.y after
 * BeginCurve or ContinueCurve, then pushes the result to the materials.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CurvatureManager : SingletonBehaviour<CurvatureManager>
{
    [System.Serializable]
    public class CurveParameters
    {
        public float MaxHorizontal = 30;
        public float MinHorizontal = -30;
        public float ChangeCurveSpeed = 1;
        public float Distance = 30;
    }
	
	public Vector4 offset = Vector4.zero;
	public CurveParameters Parameters;
    public Vector4 DEBUG_offset = Vector4.zero;
    private List<Material> materials;
    Vector4 prevOffset = Vector4.zero;
    
    public float nextChangeTimer;
    public float nextHorizontalCurve;
    float horizontalDirection;

    public float currentSpeed;
    
    public bool DEBUG_UpdateCurve;
    public bool DisableDinamicCurvature;

	private float resetingCurveTimer;
	private float resetTime;
	private float currentY;
	
	private bool isCurving = false;
	
    private int CurveSickness;

    void Awake()
    {
        materials = new List<Material>();
    }
	
	void Start () 
	{
		Material[] matList = (Resources.FindObjectsOfTypeAll(typeof (Material)) as Material[]);
		foreach (Material material in matList) 
		{
            if(material.shader.name == "Custom/Curved lightmapped" || material.shader.name == "Custom/bend lm spec" ||
               material.shader.name == "Custom/TorvivioShader" || material.shader.name == "QuantumTheory/CubeMapBendSpecLMCut" ||
               material.shader.name == "Custom/Bend transparent")
            {
				materials.Add(material);
			}
		}

        SetCurve(offset);
        SetDistance(Parameters.Distance);

        nextHorizontalCurve = offset.x;
	    prevOffset = offset;
    }

    void Update()
    {
        
		if ( !DisableDinamicCurvature && Application.isPlaying && !PlayerMove.Instance.IsDead && !WorldManager.Instance.BonusLevelEnabled) 
        {
			// With no horizontal player movement the frame ends here, so neither axis changes and
			// nothing is pushed to the materials.
			if (PlayerMove.PlayerDx == 0) 
			{
				return;
			}

			// A new target is half a range limit away from the current value, then clamped. With
			// limits ±30 and offset.x at 15, it becomes 30 or 0 with equal chance.
			if(nextHorizontalCurve == offset.x)
			{
			    if (WorldManager.Random.NextDouble() > 0.5)
			    {
			        nextHorizontalCurve += Parameters.MaxHorizontal*0.5f;
			        if (nextHorizontalCurve > Parameters.MaxHorizontal)
			        {
			            nextHorizontalCurve = Parameters.MaxHorizontal;
			        }
			    }
			    else
			    {
			        nextHorizontalCurve += Parameters.MinHorizontal*0.5f;
			        if (nextHorizontalCurve < Parameters.MinHorizontal)
			        {
			            nextHorizontalCurve = Parameters.MinHorizontal;
			        }
			    }

						
				if(nextHorizontalCurve < offset.x)
				{ 
					horizontalDirection = -1; 
				}
				else 
				{
					horizontalDirection = 1;
				}
			}

			if(nextHorizontalCurve != offset.x)
			{
				// Lerp from x to x plus the direction moves x by percent each frame.
				// ChangeCurveSpeed 1 at 60 fps gives about 0.017 per frame, so a 15-unit change
				// takes about 15 s.
				float percent = Time.deltaTime*Parameters.ChangeCurveSpeed;

				offset.x = Mathf.Lerp(offset.x, offset.x + horizontalDirection, percent);
                if (horizontalDirection == -1)
                {
                    if (offset.x < nextHorizontalCurve)
                    {
                        offset.x = nextHorizontalCurve;
                    }
                }
                else
                {
                    if (offset.x > nextHorizontalCurve)
                    {
                        offset.x = nextHorizontalCurve;
                    }
                }
			}
			
			if(resetingCurveTimer > 0)
			{
				// Sine easing: at half the reset time percent is sin(45°), about 0.71, so y has
				// covered about 71 percent of the way from currentY to zero.
				float percent = Mathf.Sin( Mathf.PI*0.5f*(1-resetingCurveTimer/resetTime) );
				offset.y = Mathf.Lerp(currentY, 0, percent);
				resetingCurveTimer -= Time.deltaTime;
			}
			
			if(isCurving && offset.y != prevOffset.y)
			{
				// Steps y toward prevOffset.y at the same rate as x and snaps onto it once within
				// 0.01.
				int dir = (prevOffset.y > offset.y)? 1 : -1;
				offset.y = Mathf.Lerp(offset.y, offset.y + dir, Time.deltaTime*Parameters.ChangeCurveSpeed);
				if(Mathf.Abs(offset.y - prevOffset.y) < 0.01f)
					offset.y = prevOffset.y;
			}
		
            SetCurve(offset);
            SetDistance(Parameters.Distance);
        }
    }
	
	public void Restart()
	{
		SetCurve(prevOffset);
	}

    float GetHorizontalCurve()
    {
		return (float)WorldManager.Random.NextDouble() * (Parameters.MaxHorizontal - Parameters.MinHorizontal) + Parameters.MinHorizontal;
    }

    public void SetCurve(Vector4 value)
    {
        foreach (Material m in materials)
        {
            m.SetVector("_QOffset", value);
        }
    }

    public void ResetCurve(float time)
    {
		// A reset already running keeps its duration. The start value is still retaken from the
		// current y, and any return toward prevOffset.y stops.
		if(resetingCurveTimer <= 0)
		{
			resetTime = time;
	    	resetingCurveTimer = time;
		}
		
		currentY = offset.y;
		
		isCurving = false;
    }
	
	public void ContinueCurve()
	{	
		isCurving = true;
	}
	
	public void BeginCurve()
	{
		// Unlike ContinueCurve, this first puts the whole offset, x included, back to the starting
		// values.
		isCurving = true;
		offset = prevOffset;
	}

    void SetDistance(float value)
    {
        foreach (Material m in materials)
        {
            m.SetFloat("_Dist", value);
        }
    }
}
