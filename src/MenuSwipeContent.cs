/*
 * Scrolls SwipeTransform along local z by dragging, keeps it within minOffset..maxOffset, and
 * moves BarTransform as a matching scroll bar. A drag feeds the finger's y movement into the z
 * target each frame. On release, DampMovment keeps applying the last movement with a shrinking
 * speed, and moveToPosition glides to a given offset.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class MenuSwipeContent : Touchable
{
	public Transform SwipeTransform;
	public float offset;
    public Transform BarTransform;

    public float barMaxOffset;
    public float barMinOffset;

    public float maxOffset = 2f;
    public float minOffset = -2f;
    public float speed = 10f;

    public Vector3 prevPosition = Vector3.zero;
    public Vector3 deltaPosition = Vector3.zero;
    public Vector3 goalPosition = Vector3.zero;
    public float dampingForce = 1;

	private bool isHold = false;
	private bool movmentStart = false;
	private float slowSpeed;

	void Start () {

    }
	
	void Update () {
		if (!isHold && movmentStart){
			slowSpeed = speed;
		}
		// isHold is cleared each frame, so OnHold must set it again on every frame of a drag.
		isHold = false;
    }

    public override void OnTouch()
    {
    }

    public override void OnTouchEnd(Vector3 position) {
		slowSpeed = speed;
		StopCoroutine("DampMovment");
		StartCoroutine("DampMovment");
        movmentStart = false;
    }

    public override void OnTouch(Vector3 position) {
		prevPosition = position;
		isHold = true;
        movmentStart = true;
		slowSpeed = 0;
        // A new touch cancels a running glide so it does not fight the finger.
        StopCoroutine("AnimatetoPosition");
    }

    public override void OnHold(Vector3 position) {
        if (movmentStart)
        {
            base.OnHold(position);
            deltaPosition = (position - prevPosition);
            PositionOnFinger(speed);
            prevPosition = position;
            isHold = true;
        }
    }

    IEnumerator DampMovment() {
		while (slowSpeed > 0) {
            PositionOnFinger(slowSpeed);
			// The multiplier decays toward 0 each frame by dampingForce times the frame time.
			slowSpeed = Mathf.Lerp(slowSpeed, 0, dampingForce * Time.deltaTime);
			yield return 0;
		}
	}

    void PositionOnFinger(float multiplier) {
        UpdatePosition(SwipeTransform.localPosition.z + deltaPosition.y, multiplier);
    }

    void PositionOnGoal(float z, float speed) {
        UpdatePosition(z, speed);
    }

    public void UpdatePosition(float targetZ, float multiplier)
    {
        Vector3 newPos = SwipeTransform.localPosition;
        // Eases a share of the way per frame: with z 0, target 1, multiplier 10 and a 0.02 s
        // frame, z moves to 0.2 before clamping.
        newPos.z = Mathf.Lerp(SwipeTransform.localPosition.z, targetZ,
                multiplier * Time.deltaTime);
        newPos.z = Mathf.Clamp(newPos.z, minOffset, maxOffset);

        SwipeTransform.localPosition = newPos;

        SetBarPosition(newPos.z);

    }

    void SetPosition(float targetZ)
    {
        Vector3 newPos = SwipeTransform.localPosition;

        targetZ = Mathf.Clamp(targetZ, minOffset, maxOffset);

        newPos.z = targetZ;

        SwipeTransform.localPosition = newPos;

        SetBarPosition(newPos.z);

    }

    void SetBarPosition(float targetZ)
    {
        // The share of the range above minOffset: with -2..2 a z of 2 gives 1 and a z of -2 gives 0.
        float procent = (targetZ - minOffset) / (maxOffset - minOffset);
        Vector3 newBarPos = BarTransform.localPosition;
        // The bar runs the other way: procent 1 puts it at barMinOffset and procent 0 at
        // barMaxOffset.
        newBarPos.z = barMinOffset + (barMaxOffset - barMinOffset)* (1 - procent);
        BarTransform.localPosition = newBarPos;
    }


    public void moveToPosition(float z)
    {
        StopCoroutine("AnimatetoPosition");
        // The argument is negated, so moveToPosition(1) heads for z -1.
        StartCoroutine("AnimatetoPosition", -z);
    }

    IEnumerator AnimatetoPosition(float z)
    {
        z = Mathf.Clamp(z, minOffset, maxOffset);

        // Eases at multiplier 3 until within 0.01, then SetPosition snaps exactly onto the target.
        while (Mathf.Abs(SwipeTransform.localPosition.z - z) > 0.01f)
        {
            UpdatePosition(z, 3.0f);
            yield return 0;

        }
        SetPosition(z);
    }
 
}
