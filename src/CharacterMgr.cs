/*
 * Keeps one of several character models visible. SetCharacter records the chosen index and toggles
 * each model's renderer, and Start applies the inspector value.
 */
using UnityEngine;

public class CharacterMgr : MonoBehaviour 
{
    public GameObject[] characters;
    public int activeCharacter;
    public CharacterAnimations Animations;

    void Awake ()
    {
        Animations = GetComponent<CharacterAnimations>();
    }

    void Start ()
    {
        SetCharacter(activeCharacter);
    }


    void Update ()
    {
    
    }

    //SET ACTIVE CURRENT CHARACTER AND HIDE OTHERS
    public void SetCharacter ( int id ) 
    {
        activeCharacter = id;
        // An id outside the array hides every model, since no index matches it.
        for ( int i = 0 ; i < characters.Length ; i++ ) 
        {
            if ( i != id ) 
            {
                HideCharacter (i) ;
            } 
            else 
            {
                ShowCharacter (i); 
            }
            
        }
    }

    //SHOW MODEL
    void ShowCharacter ( int id ) 
    {
        characters[id].renderer.enabled = true;
    }

    //HIDE MODEL
    void HideCharacter ( int id ) 
    {
        characters[id].renderer.enabled = false;
    }



}
