/*
 * Exercises a level user state and a yes/no dialog by hand. Start fetches the state for "group1"
 * from the Sparrow instance, and Update does nothing until that succeeds. After that the arrow
 * keys drive it: Up records a random completion, Down logs the current figures, and Left and Right
 * step between levels. A click shows a yes/no dialog whose callbacks just write to the log.
 */
using System;
using UnityEngine;

public class UiTestDialog : MonoBehaviour
{
	/// <summary>
	/// Stays null when Start finds no Sparrow instance, which keeps Update from reaching the key
	/// handlers.
	/// </summary>
	private SfLibLevelUserState ls;

	private void OnClick()
	{
		// Confirm and Cancel are wrapped as DialogEvent callbacks, in the same order as the Yes
		// and No labels.
		SfStandardDialog.QuickShowDialogYesNo("test", "test message", "Yes", "No", new SfStandardDialog.DialogEvent(Confirm), new SfStandardDialog.DialogEvent(Cancel));
	}

	private void Update()
	{
		if (ls == null)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			AUp();
		}
		if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			ADown();
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			ALeft();
		}
		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			ARight();
		}
	}

	private void Start()
	{
		Sparrow instance = Sparrow.GetInstance();
		if (instance != null)
		{
			ls = instance.LvGetLevelUserState("group1");
			Debug.Log("FOUND LEVEL STATE!!");
		}
	}

	private void ADown()
	{
		// Builds one log line with group and level, stars, the level, group and overall low/high
		// scores, and then x if locked or v if not.
		string text = "G=" + ls.GetCurrentGroup() + " L=" + ls.GetCurrentLevel();
		text = text + " stars:" + ls.GetLevelStars();
		text = text + " low:" + ls.GetLowestLevelScore() + " high:" + ls.GetHighestLevelScore();
		text = text + " grp-low:" + ls.GetGroupAggregatedLowestScore() + " grp-high:" + ls.GetGroupAggregatedHighestScore();
		text = text + " all-low:" + ls.GetAggregatedLowestScore() + " all-high:" + ls.GetAggregatedHighestScore();
		text = text + " lock[" + (ls.IsLocked() ? "x]" : "v]");
		Debug.Log(text);
	}

	private void AUp()
	{
		// The int overload of Random.Range excludes its maximum, so the two values fall in 1 to 3
		// and 1 to 99999.
		ls.LevelComplete(UnityEngine.Random.Range(1, 4), UnityEngine.Random.Range(1, 100000));
		Debug.Log("Score: " + ls.GetLastLevelScore() + " stars: " + ls.GetLastLevelStars());
	}

	private void ALeft()
	{
		ls.PrevLevel(true);
	}

	private void ARight()
	{
		ls.NextLevel(true);
	}

	private void Confirm()
	{
		Debug.Log("CONFIRM!!!");
	}

	private void Cancel()
	{
		Debug.Log("CANCEL!!!");
	}
}
