/*
 * Keeps the menu's global state in statics: the active element, the marked button and the sound
 * sources. Start gathers every MenuElement in the scene by name and shows either the root or a
 * named startElement. SwitchElement then plays a sound, locks input briefly, and hides the active
 * element before showing the next one. SetText and GetPointsObject spawn a copy of the DynamiTexts
 * template for short messages.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Menu/Manager & m m")]
public class MenuManager : SingletonBehaviour<MenuManager> {
	
	/// <summary>
	/// All elements of this manager.
	/// </summary>
	private Dictionary<string, MenuElement> allElements;
	
	/// <summary>
	/// Gets or sets the marked button.
	/// </summary>
	/// <value>
	/// The marked button.
	/// </value>
	public static MenuButton MarkedButton { get; set; }

	public static AudioSource Click = null;
	public static AudioSource Back;
	public static AudioSource Block;
	public static AudioSource BackGround;

	public MenuElement rootElement;
  
  	/// <summary>
  	/// Gets or sets the active element.
  	/// </summary>
  	/// <value>
  	/// The active element.
  	/// </value>
  	public static MenuElement ActiveElement { get; set; }

    public GameObject DynamiTexts;

    public AudioSource initClick;
    public AudioSource initBack;
    public AudioSource initBlock;
    public AudioSource initBackGround;

    public bool Debug_ResetPlayerData;

    /// <summary>
    /// Awake copies the inspector sources into the statics, so they are set before any Start or
    /// touch code plays a sound.
    /// </summary>
    void Awake()
    {
        Click = initClick;
        Back = initBack;
        BackGround = initBackGround;
        Block = initBlock;
    }

	// Use this for initialization
	void Start () {
		Util.CheckIfUniqueObject(typeof(MenuManager));
		FindAllElements();
		ShowStartElement();
		
		MarkedButton = null;
	}
	
	// Update is called once per frame
	void Update () {
	        
	}

	static GameObject points = null;

	public static void SetText(string text)
	{
		// Only one message stays on screen, because a new one destroys the previous object.
		if(points != null) Destroy(points);
		points = GetPointsObject(Instance.transform.position);
		points.renderer.enabled = true;
		points.GetComponent<Points>().OnStart(text, false);
	}

	public static string startElement = null;
		
	public static GameObject GetPointsObject(Vector3 position)
	{
		GameObject returnObj = Instantiate(Instance.DynamiTexts, position, Instance.DynamiTexts.transform.rotation) as GameObject;
		returnObj.transform.parent = Instance.DynamiTexts.transform.parent;
		Vector3 v3 = returnObj.transform.localPosition;
		// Keeps the template's local z whatever position was passed, so only x and y come from the
		// argument.
		v3.z = Instance.DynamiTexts.transform.localPosition.z;
		returnObj.transform.localPosition = v3;
		return returnObj;
	}
	
	/// <summary>
	/// Shows the start element.
	/// </summary>
	private void ShowStartElement() {
		if(startElement == null)
		{
			if(rootElement != null) {
				rootElement.menuShowHide.Show(); 
				ActiveElement = rootElement;
				// The root is its own previous, so going back from it returns to it.
				ActiveElement.previous = rootElement;
			}
		}
		else
		{
			allElements[startElement].menuShowHide.Show();
			ActiveElement = allElements[startElement];
			// startElement is used once and then cleared, so a later Start shows the root.
			startElement = null;
			ActiveElement.previous = rootElement;
		}
	}
	
	/// <summary>
	/// This method looking for all menu elements in scene and add all it to list.
	/// </summary>
	private void FindAllElements() {
		MenuElement[] elements = FindObjectsOfType(typeof(MenuElement)) as MenuElement[];
		allElements = new Dictionary<string, MenuElement>();
		foreach(MenuElement el in elements) {
			// Elements are keyed by GameObject name; with duplicate names the last one found wins.
			if(!allElements.ContainsKey(el.name)) {
				allElements.Add(el.name, el); 
			}
            else
            {
                allElements[el.name] = el;
            }
		}
	}
	
	/// <summary>
	/// Switchs the element.
	/// </summary>
	/// <param name='next'>
	/// Next menu element.
	/// </param>
	public static void SwitchElement(MenuElement next, ESoundType type = ESoundType.EST_NEXT) {

        if(type == ESoundType.EST_NEXT)
        {
            Click.Play();
            Back.Stop();
            Block.Stop();
        }
        else
        {
            Back.Play();
            Click.Stop();
            Block.Stop();
        }

		// Input stays locked for 0.75 seconds while the elements swap.
		TalvemexInputManager.LockAllItemForTime ( 0.75f );

        next.previous = ActiveElement;
		// ActiveElement changes only in the Show callback, so during the transition it still names
		// the old element.
		ActiveElement.menuShowHide.Hide(delegate() {    
			next.menuShowHide.Show(delegate() {
				ActiveElement = next;
			});
		});
	}
    public static void playSound(ESoundType type = ESoundType.EST_NEXT)
    {
        // Each case plays one source and stops the other two, so these sounds do not overlap.
        switch (type)
        {
            case ESoundType.EST_NEXT:
                Click.Play();
                Back.Stop();
                Block.Stop();
                break;
            case ESoundType.EST_BACK:
                Back.Play();
                Click.Stop();
                Block.Stop();
                break;
            case ESoundType.EST_BLOCK:
                Block.Play();
                Click.Stop();
                Back.Stop();
                break;
        }    
    }
    /// <summary>
    /// Sets one volume for all three effect sources; the background has its own setter.
    /// </summary>
    public static void setSFXVolume(float volume)
    {
        Click.volume = volume;
        Back.volume = volume;
        Block.volume = volume;
    }

    public static void setGBSVolume(float volume)
    {
        BackGround.volume = volume;
    }
}
