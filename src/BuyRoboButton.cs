/*
 * Buys the currently shown character with coins when OnMouseUpO runs: it reads the price from
 * MenuCharacters for UserData.chosenCharacterIndex, refuses or redirects when the purchase cannot
 * go ahead, and otherwise charges, records ownership and saves.
 */
using UnityEngine;

public class BuyRoboButton : MenuButton {
	public MenuPrevNextElement _backButton;
    public MenuElement nextElement;

    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void OnTouch()
    {

    }

    void OnMouseUpO()
    {
        bool isOwned = UserData.IsCharacterOwned();
        int price = MenuCharacters.Instance.CharactersPrice[UserData.chosenCharacterIndex];
        Debug.Log("Can't buy:" + isOwned);
        // A negative price marks a character not sold for coins, and an owned character returns
        // with nothing shown.
        if (price > UserData.coins || price < 0 || isOwned)
        {
            if (price < 0)
            {
                MenuManager.SetText("Complete Achievements");
            }
            else if (price > UserData.coins && !isOwned)
            {
				if(nextElement == null)
				{
					Debug.Log("nextElement is null");
				}
				else
				{
					Debug.Log("nextElement is not null");
	                // With its nextElement cleared, the back button only goes back and no longer
	                // opens a second element after its delay.
	                _backButton.nextElement = null;
	                MenuManager.SwitchElement(nextElement, ESoundType.EST_NEXT);
				}
            }
            return;
        }

        UserData.coins -= price;
        ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.CharacterBuy, false);
        UserData.OwnCharacter();
        UserData.Save();
        MenuAchivments.Instance.setAchivments();
        MenuManager.playSound(ESoundType.EST_NEXT);
    }
}
