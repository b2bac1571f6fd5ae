/*
 * Runs the character picker. It spawns one instance of the prefab at characterIndex under
 * CharacterParent, plays its idle clip with random jumps, and lets Next and Previous replace it,
 * wrapping around. Each choice writes the index to UserData and the static chosenPrefab, lights
 * the matching dot, and sends owned state and price to InfoBoard. It listens to
 * UserData.OnDataChange until destroyed.
 */
using UnityEngine;


public class MenuCharacters : SingletonBehaviour<MenuCharacters>
{
	public string[] CharacterNames = 
	{
		"Robo Pop",
		"Girl Robo",
		"Fatty Robo",
		"Military Robo",
		"Ninja Robo",
		"Football Robo"
	};
	
	public GameObject[] Characters;
	public int[] CharactersPrice;

    public TextMesh RoboNameText;

    public GameObject jetPack;
    public GameObject motor;
	
	public int characterIndex;
	public float characterSize = 1;
	public static GameObject chosenPrefab;
	public MeshRenderer[] Dots;
	
	public Transform CharacterParent;
	public ParticleSystem PuffEffect;
	public GameObject chosenCharater;

	private int boostCounter;
	
	public string idleAnimationName = "run";
	public float animationSpeed = 1.5f;
	
	string currentAnimation = string.Empty;
	
	void Start () 
	{
		characterIndex = UserData.chosenCharacterIndex;
        ChooseCharacter();
        UserData.OnDataChange += InfoChanged;
		InfoChanged();
		currentAnimation = idleAnimationName;
		// JumpAnimation reschedules itself, so this one call keeps the random jumps going.
		Invoke("JumpAnimation", 1f);
	}
	
	void Update () 
	{
		// Returns to the idle clip once a jump or salto is 90% through.
		if(chosenCharater.animation["jump"].normalizedTime > 0.9f || chosenCharater.animation["salto"].normalizedTime > 0.9f) 
			chosenCharater.animation.CrossFade(idleAnimationName);
			
		float currentTimeOffset = 0;
		
		if(currentTimeOffset > 1) currentTimeOffset = 1;
		
		Vector3 position = chosenCharater.transform.parent.localPosition;
        // With currentTimeOffset at 0, the sine term is 0 and y is always 1.08.
        position.y = 1.08f + 2.0f * Mathf.Sin(currentTimeOffset * Mathf.PI);
		chosenCharater.transform.parent.localPosition = position;
	}
	
	void JumpAnimation () 
	{
		// Next delay in seconds, from 0 up to just under 6.
		float rand = (float)WorldManager.Random.NextDouble() * 6.0f;
	
		// Only starts a jump while idle runs and boost does not, choosing jump or salto at even
		// odds.
		if(chosenCharater.animation.IsPlaying(idleAnimationName) && !chosenCharater.animation.IsPlaying("boost")) 
		{
			if(WorldManager.Random.NextDouble() < 0.5)
			{
				currentAnimation = "jump";
				chosenCharater.animation.CrossFade ("jump");
			}
			else
			{
				currentAnimation = "salto";
				chosenCharater.animation.CrossFade ("salto");
			}			
		}
		Invoke ("JumpAnimation", rand);
	}
	
	public void Next ()
	{
		// The old instance is destroyed before ChooseCharacter spawns the new one, so one
		// character is shown at a time.
		Destroy (chosenCharater);
		// Wraps around: with six prefabs, Next from index 5 gives 0 and Previous from 0 gives 5.
		characterIndex = characterIndex < Characters.Length - 1 ? characterIndex + 1 : 0;
		ChooseCharacter ();
	}
	
	public void Previous ()
	{
		Destroy (chosenCharater);
		characterIndex = characterIndex > 0 ? characterIndex - 1 : Characters.Length - 1;
		ChooseCharacter ();
	}
	
	public void ChooseCharacter ()
	{
        PuffEffect.Play();
		chosenPrefab = Characters [characterIndex];
		
		chosenCharater = Instantiate (Characters [characterIndex]) as GameObject;
		chosenCharater.transform.parent = CharacterParent;
		chosenCharater.transform.localPosition = Vector3.zero;
		chosenCharater.transform.localRotation = Quaternion.identity;
		
		chosenCharater.animation.Stop ();
		chosenCharater.transform.localScale = new Vector3(characterSize, characterSize, characterSize);
		chosenCharater.animation.Play (idleAnimationName);
		chosenCharater.animation [idleAnimationName].normalizedSpeed = animationSpeed;
		
		UserData.chosenCharacterIndex = characterIndex;
        RoboNameText.text = CharacterNames[characterIndex];
		
		for (var i = 0; i < Dots.Length; i++) 
			if(i == characterIndex)
				Dots[i].enabled = true;
			else
				Dots[i].enabled = false;

        InfoBoard.Instance.SetRobotInfo(UserData.IsCharacterOwned(), CharactersPrice[characterIndex], false);
    }

    void OnDestroy()
    {
        // Unsubscribes so UserData does not call back into a destroyed picker.
        UserData.OnDataChange -= InfoChanged;
    }

    public void InfoChanged()
    {
        // A reset wipes the stored choice; the shown character stays the chosen one.
        UserData.chosenCharacterIndex = characterIndex;
        InfoBoard.Instance.SetRobotInfo(UserData.IsCharacterOwned(), CharactersPrice[characterIndex], false);
    }
}
