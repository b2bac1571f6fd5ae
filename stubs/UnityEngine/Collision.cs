// Stand-in for the Unity engine: Collision, what OnCollisionEnter gets (the stand-in sends none).
namespace UnityEngine
{
    public class Collision
    {
        public ContactPoint[] contacts = new ContactPoint[0];
        public Collider collider;

        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
