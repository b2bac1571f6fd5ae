/*
 * Loops the tower's "Take 001" animation and rearms its bullet between loops. Update stops the
 * clip once its time passes length × animationLength or the player is dead, then replays it while
 * the player lives. RestartAnimation, called by the bullet on contact, hides the bullet and flags
 * it to be shown again at the next replay.
 */
using UnityEngine;

public class TowerController : MonoBehaviour {

    public GameObject bullet;
    public float shootSpeed = 1;
    public float animationLength = 1;

    private Animation animation;

    private bool restart = false;

    void Awake()
    {
        animation = GetComponent<Animation>();
        animation["Take 001"].speed = shootSpeed;
    }
	// Use this for initialization
	void Start () {

        

	}
	
	// Update is called once per frame
	void Update () {
        // Example: an animationLength of 0.5 cuts each loop at half the clip.
        if (animation["Take 001"].time > animation["Take 001"].length * animationLength || PlayerMove.Instance.IsDead)
        {
            animation.Stop();
        }
        if (!animation.isPlaying && !PlayerMove.Instance.IsDead)
        {
            if(restart)
            {
                bullet.collider.enabled = true;
                bullet.renderer.enabled = true;
                restart = false;
            } 
            animation.Play();
        }
	}

    public void RestartAnimation()
    {
        bullet.collider.enabled = false;
        bullet.renderer.enabled = false;
        restart = true;
    }
}
