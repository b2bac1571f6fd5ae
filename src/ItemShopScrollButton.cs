/*
 * Steps a shared animation sequence forward or back on touch. ScrollAnimTarget holds the name of
 * the current clip. Forward plays that clip and advances the name on the next Update, while
 * backward plays the previous clip reversed and moves the name at once.
 */
using UnityEngine;

public class ItemShopScrollButton : MenuButton {
    public float defaultUnclickTime = 1.0f;

	public ScrollAnimTarget animDataHolder;
	public Animation target;
	public string[] animNames;
	public EAnimsType type;
	
	public bool requiredIncrement = false;
	private float timeToUnclick;
	
	public void updateClick()
	{
		if(timeToUnclick == 0)
		{
			return;
		}
		timeToUnclick -= Time.deltaTime;
		if(timeToUnclick < 0) 
		{
			timeToUnclick = 0;
			Unmark();
		}
	}
	
	
	private void updateAnim()
	{
		if(!requiredIncrement)
		{
			return;
		}
		
		// Stops one short of the end so animNames[i+1] stays in range.
		for(int i=0;i<animNames.Length-1;i++)
		{
			Debug.Log("anime " + animNames[i] + " and " + animDataHolder.currentAnimationName);
			if(animNames[i].Equals(animDataHolder.currentAnimationName))
			{
				animDataHolder.currentAnimationName = animNames[i+1];
				break;
			}
		}
		requiredIncrement = false;
	}
	
	public void Update () 
	{
		updateClick();
		updateAnim();
    }
	
	public override void OnTouch()
	{
		timeToUnclick = defaultUnclickTime;
		Mark();
		
		for(int i=0;i<animNames.Length;i++)
		{
			if(animNames[i].Equals(animDataHolder.currentAnimationName))
			{
				if(type == EAnimsType.EAT_FORWARD)
				{
					if(i == animNames.Length-1)
					{
						MenuManager.playSound (ESoundType.EST_BLOCK);
						break;
					}
					
					// Forward plays the current clip from its start at normal speed; at the last
					// name only the block sound plays.
					target[animNames[i]].normalizedSpeed = 1;
					target[animNames[i]].normalizedTime = 0;
					target.Play(animNames[i]);
					requiredIncrement = true;
					MenuManager.playSound (ESoundType.EST_NEXT);
				}
				else
				{
					if(i == 0)
					{
						MenuManager.playSound (ESoundType.EST_BLOCK);
						break;
					}
					
					// Backward plays the previous clip from its end at speed -1.
					target[animNames[i - 1]].normalizedSpeed = -1;
					target[animNames[i - 1]].normalizedTime = 1;
					target.Play(animNames[i - 1]);
					animDataHolder.currentAnimationName = animNames[i - 1];
					
					MenuManager.playSound (ESoundType.EST_BACK);
				}
				break;
			}
		}
	}
	
}
