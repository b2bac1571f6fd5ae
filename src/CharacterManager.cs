/*
 * Sets up and runs the player character for one run. Awake derives life and power-up durations
 * from the upgrade levels in UserData, builds the chosen model, and attaches the trails and the
 * jetpack or motor tool to its bones. Each frame, Update counts down the immortality,
 * double-points and magnet timers, keeps the Hud timers in step and undoes each effect when it
 * runs out. AddPowerUp starts those timers, and UpdateLife keeps Life within 0..MaxLife and
 * reports death. HideTool and ShowTool let GameManager remove the tool for the bonus level and
 * later restore it to the pose saved in Awake.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class CharacterManager : SingletonBehaviour<CharacterManager>
{
    #region OBIEKTY
    /// <summary>
    /// ShowCharacter and HideCharacter index this array directly by id.
    /// </summary>
    public GameObject[] characters;

    public GameObject Ufo;
    public GameObject SpaceUfo;
    public GameObject Model;
    public Transform UfoTrail;
    public Transform SpaceUfoTrail;

    public GameObject chosenCharacter;
    public GameObject Magnet;

    /// <summary>
    /// Seconds left on the magnet; zero or below means the magnet is off.
    /// </summary>
    public float MagnetTimer = 0;

    public Transform JetPackParent;
	public Transform JetPackTool;
	public ParticleSystem[] jetPackParticle;
	
	public Transform MotorTool;
	/// <summary>
	/// Stays null when SetTools shows neither tool, and then HideTool and ShowTool do nothing.
	/// </summary>
	private Transform chosenTool;

	private Vector3 chosenToolPosition;
	private Quaternion chosenToolRotation;

    public int Life = 5;
    public int MaxLife = 5;
    /// <summary>
    /// MaxLife = BaseMaxLife + MaxLifePerLevel × energy level; with level 3 that is 2 + 1 × 3 = 5,
    /// overwriting the inspector value.
    /// </summary>
    public int BaseMaxLife = 2;
    public int MaxLifePerLevel = 1;
    /// <summary>
    /// Remaining immortality charges, loaded in Awake and written back to UserData on each use.
    /// </summary>
    public int ImmortalityNumber = 100;

    /// <summary>
    /// MultiplierTime = 5 + 1.5 × multiplier level; at level 2 double points last 8 seconds.
    /// </summary>
    public float BaseMultiplierTime = 5;
    public float BaseMultiplierPerLevel = 1.5f;

    public int activeCharacter = 0;
    public CharacterAnimations Animations;
    public Upgrades CharacterUpgrades;
	
    private float _MultiplierTimer;
    public float MultiplierTime = 10;

    public float _ImmortalTimer;
    public float ImmortalTime = 10;

    private PlayerMove CharacterMovment;

    //***Particle***
    public GameObject TrailLeft;
    public GameObject TrailRigt;
    public ParticleSystem FireLeft;
    public ParticleSystem FireRight;
    public ParticleSystem Dust;
    public ParticleSystem DieParticle;
    public ParticleSystem Energy;
    public ParticleSystem LifeUp;

    public bool canDestroyObstacles;
    #endregion

    private void Awake()
    {
        MaxLife = BaseMaxLife + MaxLifePerLevel * UserData.upgradeLevel_energy;
        MultiplierTime = BaseMultiplierTime + BaseMultiplierPerLevel * UserData.upgradeLevel_multiplier;
        // Charges are stored in the same UserData field that is read as an upgrade level, so using
        // one lowers what the next run loads.
        ImmortalityNumber = UserData.upgradeLevel_immortal;
        if (ImmortalityNumber > 0)
            Hud.Instance.ImmortalCounter.text = ImmortalityNumber.ToString();
        else
            Hud.Instance.ImmortalButton.SetActive(false);

        
        Animations = GetComponent<CharacterAnimations>();
        SetCharacter();
        // Life starts full, so this must come after MaxLife is computed above.
        Life = MaxLife;
        Hud.UpdatePlayerStats(false, Life, MaxLife);
        CharacterMovment = PlayerMove.Instance;
        // The jetpack tier in use (0: none) gives the run its jetpack; SetTools shows it.
        CharacterMovment.isJetPack = UserData.GetItemLevel(EItemType.EIT_JETPACK) > 0;
        SetImmortalEffects(false);
        Ufo.SetActiveRecursively(false);
		// SetTools reads CharacterMovment.isJetPack and chosenCharacter, so it must run after both
		// are set above.
		SetTools();
		
		// The tool's local pose is saved here so ShowTool can put it back after SetTools
		// re-parents it.
		if(chosenTool != null)
		{
			chosenToolPosition = chosenTool.localPosition;
			chosenToolRotation = chosenTool.localRotation;
		}
    }

    private void Start()
    {
    }

    private void Update()
    {
        // While a bonus level runs, the immortality and multiplier countdowns pause without being
        // reset.
        if (_ImmortalTimer > 0 && GameManager.IsBonusLevel == false)
        {
            _ImmortalTimer -= Time.deltaTime;

            // RemoveImmortal sets the timer to 0, so this branch stops running on later frames.
            if (_ImmortalTimer <= 0)
            {
                RemoveImmortal();
            }
            else
            {
                Hud.SetTimer(CollectableManager.PowerUpType.Immortality, _ImmortalTimer);
            }
        }


        if (_MultiplierTimer > 0 && GameManager.IsBonusLevel == false)
        {
            _MultiplierTimer -= Time.deltaTime;
            // The first frame that crosses zero restores the multiplier to 1; after that the outer
            // check fails.
            if (_MultiplierTimer <= 0)
            {
                Hud.RemovePowerUp(CollectableManager.PowerUpType.DoublePoints);
                GameManager.Instance.PointMultiplier = 1;
            }
            else
            {
                Hud.SetTimer(CollectableManager.PowerUpType.DoublePoints, _MultiplierTimer);
            }
        }

        // The magnet keeps counting during bonus levels, and its Hud entry uses the BonusLevel
        // slot, the same one GameManager uses for the bonus-level timer.
        if (MagnetTimer > 0)
        {
            MagnetTimer -= Time.deltaTime;
            if (MagnetTimer <= 0)
            {
                Hud.RemovePowerUp(CollectableManager.PowerUpType.BonusLevel);
                Magnet.SetActive(false);
            }
            else
            {
                Hud.SetTimer(CollectableManager.PowerUpType.BonusLevel, MagnetTimer);
            }
        }
    }

    public void SetCharacter()
    {        
        // When the menu picked a prefab, the default first child of Model is hidden and a copy of
        // the prefab replaces it; otherwise that first child is used as is.
        if (MenuCharacters.chosenPrefab != null)
        {
            Model.transform.GetChild(0).gameObject.SetActiveRecursively(false);
            chosenCharacter = Instantiate(MenuCharacters.chosenPrefab) as GameObject;
            chosenCharacter.transform.parent = Model.transform;
            chosenCharacter.transform.localPosition = Vector3.zero;
            chosenCharacter.transform.localRotation = Quaternion.identity;
            chosenCharacter.transform.localScale = new Vector3(1, 1, 1);
            // Only the first SkinnedMeshRenderer found under the new model is moved to the
            // Character layer.
            chosenCharacter.GetComponentInChildren<SkinnedMeshRenderer>().gameObject.layer = LayerMask.NameToLayer("Character");
        }
        

        else
            chosenCharacter = Model.transform.GetChild(0).gameObject;

        // Each trail follows the first transform whose name ends in LLegAnkle or RLegAnkle; if
        // none is found, the trail keeps its current parent.
        GameObject[] findingAnkels = chosenCharacter.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name.EndsWith("LLegAnkle")).Select(j => j.gameObject).ToArray();
        if(findingAnkels.Length > 0)
            TrailLeft.transform.parent = findingAnkels[0].transform;

        findingAnkels = chosenCharacter.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name.EndsWith("RLegAnkle")).Select(j => j.gameObject).ToArray();
        if(findingAnkels.Length > 0)
            TrailRigt.transform.parent = findingAnkels[0].transform;

        // Every MeshRenderer under the character is moved to the "Swiatlo" layer.
        MeshRenderer[] listOfMeshRenderers = chosenCharacter.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshRenderer in listOfMeshRenderers)
        {
            meshRenderer.gameObject.layer = LayerMask.NameToLayer("Swiatlo");
        }
    }
	
    private void ShowCharacter(int id)
    {
        characters[id].renderer.enabled = true;
    }

    private void HideCharacter(int id)
    {
        characters[id].renderer.enabled = false;
    }

    /// <summary>
    /// Example: with Life 1, removing gives Max(0, 0) = 0, so died is true and the method returns
    /// false. Adding at MaxLife leaves Life unchanged but still calls Hud.AddHeart.
    /// </summary>
    public bool UpdateLife(bool remove,Transform heart = null)
    {
        if (!remove)
        {
            Life = Mathf.Min(Life + 1, MaxLife);
            Hud.AddHeart(heart, false);
        }
        else
        {
            Life = Mathf.Max(Life - 1, 0);
            Hud.RemoveHeart();
        }

        bool died = Life == 0;
        Hud.UpdatePlayerStats(died, Life, MaxLife);
        return !died;
    }

    public void MovePlayerUp()
    {
        // The coroutine is started by name so that StopPlayerUp can stop it by the same name.
        StartCoroutine("PlayerUp");
    }

    /// <summary>
    /// Raises the player 20 units per second each frame until StopPlayerUp ends it.
    /// </summary>
    IEnumerator PlayerUp()
    {
        while (true)
        {
            transform.position += Vector3.up * 20 * Time.deltaTime;
            yield return 0;
        }
    }

    public void StopPlayerUp()
    {
        StopCoroutine("PlayerUp");
    }

    public void AddPowerUp(CollectableManager.PowerUpType powerUp)
    {
        switch (powerUp)
        {
            // Only shows the Hud entry, and only when the magnet is not already using that slot;
            // GameManager owns the bonus-level timer itself.
            case CollectableManager.PowerUpType.BonusLevel:
                if (MagnetTimer <= 0)
                {
                    Hud.AddPowerUp(powerUp, GameManager.Instance.BonusLevelTime);
                }
            break;
        // A magnet picked up while one is running is ignored, not extended.
        case CollectableManager.PowerUpType.Magnet:
                if (MagnetTimer <= 0)
                {
                    Hud.AddPowerUp(CollectableManager.PowerUpType.BonusLevel, GameManager.Instance.BonusLevelTime);
                    MagnetTimer = GameManager.Instance.BonusLevelTime;
                    Magnet.SetActive(true);
                }
            break;
            // Each pickup refills the timer to its full length, but a Hud entry is added only when
            // none is running.
            case CollectableManager.PowerUpType.DoublePoints:
                if (_MultiplierTimer <= 0)
                {
                    Hud.AddPowerUp(powerUp, MultiplierTime);
                }
                _MultiplierTimer = MultiplierTime;
                GameManager.Instance.PointMultiplier = 2;
                break;
            case CollectableManager.PowerUpType.Immortality:
                // Without charges left this case does nothing; with one, the timer is refilled and
                // the charge is spent.
                if(ImmortalityNumber>0){
                    Audio.Instance.DoubleTap.Play();
                    ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.ImmortalityUse,true);
                    if (_ImmortalTimer <= 0)
                    {
                        Hud.AddPowerUp(powerUp, ImmortalTime);
                    }
                    SetImmortalEffects(true);
                    _ImmortalTimer = ImmortalTime;
                    ImmortalityNumber--;

                    if (ImmortalityNumber > 0)
                        Hud.Instance.ImmortalCounter.text = ImmortalityNumber.ToString();
                    else
                        Hud.Instance.ImmortalButton.SetActive(false);
                    // The used charge is saved at once, so it is gone from UserData even if the
                    // run ends early.
                    UserData.upgradeLevel_immortal = ImmortalityNumber;
                    UserData.Save();
                    CharacterMovment.IsImmortal = true;
                }
                break;
        }
    }

    /// <summary>
    /// Setting the timer to 0 stops Update from counting and calling this again.
    /// </summary>
    public void RemoveImmortal()
    {
        Hud.RemovePowerUp(CollectableManager.PowerUpType.Immortality);
        CharacterMovment.IsImmortal = false;
        SetImmortalEffects(false);
        _ImmortalTimer = 0;
    }

    /// <summary>
    /// The ankle trails double as the immortality effect; Awake turns them off.
    /// </summary>
    private void SetImmortalEffects(bool enable)
    {
        TrailLeft.active = enable;
        TrailRigt.active = enable;
    }

    public void PlayRespawnEffect()
    {
        LifeUp.Play();
    }

    public void StartUfo()
    {
    }

   public bool IsUfoPlaying()
   {
       return false;
   }

    /// <summary>
    /// Puts the model back under the Ufo's parent. Its height is 0 when animations are on; with
    /// animations off it is 0.2 with a jetpack and 0.4 without.
    /// </summary>
    public void ResetModel()
    {
        Model.transform.parent = Ufo.transform.parent;
       if(!WorldManager.Instance.DisableAnimations)
            Model.transform.localPosition = Vector3.zero;
       else if(PlayerMove.instance.isJetPack)
           Model.transform.localPosition = new Vector3(0f,0.2f,0);
       else
            Model.transform.localPosition = new Vector3(0f, 0.4f, 0);
        Model.transform.localRotation = Quaternion.identity;
        Ufo.SetActiveRecursively(false);
        
        Audio.Instance.UfoLandingSound.Stop();
    }
	
	public void HideTool()
	{
		if (chosenTool != null)
		{
			chosenTool.gameObject.SetActiveRecursively(false);
		}
	}

    /// <summary>
    /// Reactivates the tool and reruns SetTools to re-parent it, then restores the pose saved in
    /// Awake.
    /// </summary>
    public void ShowTool()
	{
		if(chosenTool != null)
		{
			chosenTool.gameObject.SetActiveRecursively(true);
			SetTools();
			chosenTool.localPosition = chosenToolPosition;
			chosenTool.localRotation = chosenToolRotation;
		} 
	}
	
	/// <summary>
	/// The jetpack takes priority over the motor; the motor is used only when animations are
	/// disabled. Otherwise both tools are hidden and chosenTool keeps its earlier value.
	/// </summary>
	private void SetTools()
	{
        if(CharacterMovment.isJetPack)
	        {
			JetPackTool.gameObject.SetActiveRecursively(true);
			MotorTool.gameObject.SetActiveRecursively(false);
			// The jetpack is attached to the first transform whose name ends in Spine2.
			JetPackTool.parent = chosenCharacter.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name.EndsWith("Spine2")).Select(j => j.transform).ToArray()[0];
			
			chosenTool = JetPackTool;
	        }
		else if(WorldManager.Instance.DisableAnimations)
		{
			JetPackTool.gameObject.SetActiveRecursively(false);
			MotorTool.gameObject.SetActiveRecursively(true);
			MotorTool.parent = chosenCharacter.transform;
			
			chosenTool = MotorTool;
		}
		else
		{
			JetPackTool.gameObject.SetActiveRecursively(false);
			MotorTool.gameObject.SetActiveRecursively(false);
		}
	}

    public void SetJetpackEffect(bool enable)
    {
       foreach (var jetPackPart in jetPackParticle){
       jetPackPart.gameObject.SetActiveRecursively(enable);
      }
       
    }

    public void OnDeath()
    {
        DieParticle.Play();
        // Only the first SkinnedMeshRenderer is hidden; the death particle plays in its place.
        chosenCharacter.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
    }
}

/// <summary>
/// GameManager.UpdateSpeed uses this as its speed-boost state and settings.
/// </summary>
[Serializable]
public class SpeedUp
{
    /// <summary>
    /// Seconds between boosts; _boostTimer counts down from it.
    /// </summary>
    public float BosstTime = 60;
    /// <summary>
    /// Length of each speed ramp in seconds; _speedUpTimer counts down from it.
    /// </summary>
    public float SpeedUpTime = 1;
    public float _boostTimer;
    public float _speedUpTimer;

    /// <summary>
    /// Player speed captured when a boost starts, used as the start of the ramp.
    /// </summary>
    public float CurrentSpeed;

	/// <summary>
	/// Indexed by UserData.difficultyLevel, so its length bounds the difficulty levels that can be
	/// used.
	/// </summary>
	public float[] BoostFactor = {0.1f,0.2f,0.5f};
}
