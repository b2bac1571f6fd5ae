/*
 * Central sound player. Gameplay code reaches it through Instance and calls the Play methods. A
 * call to a sound that is already playing restarts it instead of layering a second copy. PlayCoin
 * also raises the coin pitch during rapid pickups.
 */
using UnityEngine;

public class Audio : MonoBehaviour
{
    //+players sounds
    public AudioSource UfoLandingSound;
    public AudioSource CoinSound;
    public AudioSource PowerUpSound;
    public AudioSource AHitSound;
    public AudioSource BHitSound;
    public AudioSource DoubleTap;
    public AudioSource ExplosionSound;
    public AudioSource JumpSound;

    float maxVolume = 1.0f;

    static Audio _instance;
    /// <summary>
    /// Each read looks up the scene object named Audio and its component again, so the property
    /// depends on that object existing under that exact name.
    /// </summary>
    public static Audio Instance
    {
        get
        {
            _instance = GameObject.Find("Audio").GetComponent<Audio>();

            return _instance;
        }
    }

    /// <summary>
    /// Time of the previous coin pickup. Start seeds it with the level-load time, while PlayCoin
    /// compares against Time.time and stores it.
    /// </summary>
    public float lastTimePickUp;
    public float pitch;
    void Start()
    {
        lastTimePickUp = Time.timeSinceLevelLoad;

        CoinSound.volume = 1.0f;
    }

    void Update()
    {
        
    }

    public void PlayCoin()
    {
        CoinSound.Play ();

        // Pickups less than 0.15 s apart raise the pitch step by 0.1 up to 1, so a fast coin run
        // climbs from 0.7 to 2.7; a slower pickup resets the step to 0 and the pitch to 0.7.
        if (Time.time - lastTimePickUp < 0.15f) 
        {						
            pitch = Mathf.Clamp01(pitch + 0.1f);	
            CoinSound.pitch = 0.7f + pitch * 2;
        } 
        else 
        {
            pitch = 0;
            CoinSound.pitch = 0.7f;
        }

        lastTimePickUp = Time.time;
    }

    public void PlayPowerUp()
    {
        if ( ! PowerUpSound.isPlaying ) 
        {
            PowerUpSound.Play();    
        } 
        else 
        {
            PowerUpSound.Stop();
            PowerUpSound.Play();
        }
        
    }

    public void PlayExplosion()
    {
        if ( ! ExplosionSound.isPlaying ) 
        {
            ExplosionSound.Play();    
        } 
        else 
        {
            ExplosionSound.Stop();
            ExplosionSound.Play();
        }
    }

    /// <summary>
    /// The pitch argument stays on the source, so a later call without it sets the jump sound back
    /// to 1.
    /// </summary>
    public void PlayJump(float pitch = 1.0f)
    {
        JumpSound.pitch = pitch;

        if ( ! JumpSound.isPlaying ) 
        {
            JumpSound.Play();    
        } 
        else 
        {
            JumpSound.Stop();
            JumpSound.Play();
        }
    }
    //-players sounds
}
