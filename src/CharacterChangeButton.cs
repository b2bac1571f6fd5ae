/*
 * Steps the MenuCharacters on the parent object to the next or previous character on touch,
 * lighting Glow and keeping the button marked for defaultUnclickTime seconds.
 */
using UnityEngine;

public class CharacterChangeButton : MenuButton {
    public float defaultUnclickTime = 1.0f;

	MenuCharacters characters;
	
	public ScrollAnimTarget animDataHolder;
	public Animation target;
	public string[] animNames;
	public ChangeDirection type;
	
	public bool requiredIncrement = false;
	private float timeToUnclick;
	
	public GameObject Glow;

	
	void Awake()
	{
		characters = transform.parent.GetComponent <MenuCharacters>();
        Glow.active = false;
	}

    public void updateClick()
    {
		if(timeToUnclick == 0)
		{
			return;
		}
		timeToUnclick -= Time.deltaTime;
		// The timer counts down each frame; 0 means idle, so after expiry it is pinned back to 0
		// and updateClick returns early from then on.
		if(timeToUnclick < 0) 
		{
			Glow.active = false;
			timeToUnclick = 0;
			Unmark();
		}
	}

	public void Update () 
	{
		updateClick();
    }
	
	public override void OnTouch()
	{
		timeToUnclick = defaultUnclickTime;
		Mark();
		Glow.active = true;
		if(type == ChangeDirection.EAT_FORWARD)
		{
			characters.Next();
		}
		else
		{
			characters.Previous();
		}
		
	}
	
}
