/*
 * On each trigger contact this hands the bullet back to its TowerController to be hidden and
 * rearmed. If the contact is named Player, it also moves the explosion to the bullet's x and z and
 * plays it.
 */
using UnityEngine;

public class BulletController : MonoBehaviour {

    public TowerController parent;
    public ParticleSystem explosion;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("animation restart");
        parent.RestartAnimation();  
        
        if(other.name == "Player")
        {
            // The explosion keeps its own height; only x and z follow the bullet, and z is pushed
            // 0.2 further.
            explosion.transform.localPosition = new Vector3(transform.localPosition.x,explosion.transform.localPosition.y, transform.localPosition.z + 0.2f);
            explosion.Play();
        }
    }
}
