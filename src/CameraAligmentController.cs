/*
 * After all updates each frame, places this object at the main camera plus Offset in camera axes
 * and faces it the camera's way.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraAligmentController : MonoBehaviour
{
    public Vector3 Offset = Vector3.zero;

    void Start()
    {
    }
	
	void LateUpdate ()
	{
		transform.position = Camera.main.transform.position;
        transform.position += Camera.main.transform.localToWorldMatrix.MultiplyVector(Offset); 
	    transform.LookAt(transform.position + Camera.main.transform.forward,Camera.main.transform.up);
	}
}
