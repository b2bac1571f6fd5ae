using System;
using UnityEngine;

/// <summary>
/// On the Player: plays the chosen character's clips, named after AnimationType in lower case
/// ("run", "left", "jump", "frontcollision"...). When a clip that does not loop has stopped, its
/// onEnd is called and the character goes back to its running clip.
/// </summary>
public class CharacterAnimations : MonoBehaviour
{
    public Animation Animations;
    public bool ChangeEnabled = true;
    /// <summary>
    /// On a rail: jumps keep the rail clip.
    /// </summary>
    public bool IsAlternateSurface;

    private string current;
    private bool currentLoop;
    private Action onEnd;

    void Start()
    {
        Animation found = FindAnimation();
        if (found != null)
        {
            Animations = found;
        }
    }

    void Update()
    {
        if (current != null && (Animations == null || !Animations.IsPlaying(current)))
        {
            bool loop = currentLoop;
            Action end = onEnd;
            current = null;
            onEnd = null;
            if (end != null)
            {
                end();
            }
            if (current == null && !loop)
            {
                Play(IsAlternateSurface ? AnimationType.RailRide : GameManager.IsBonusLevel ? AnimationType.Fly : AnimationType.Run, false);
            }
        }
    }

    /// <summary>
    /// loop: the clip stays on when it ends instead of going back to the running clip. A clip
    /// replaced before its end still calls its onEnd (a roll ends when another move starts).
    /// </summary>
    public void Play(AnimationType type, bool loop, Action onEnd = null, int layer = 0)
    {
        if (!ChangeEnabled || (IsAlternateSurface && (type == AnimationType.Jump || type == AnimationType.Salto)))
        {
            return;
        }
        if (Animations == null)
        {
            Animations = FindAnimation();
        }
        Action previous = this.onEnd;
        string name = Name(type);
        if (Animations != null && Animations[name] != null)
        {
            current = name;
            currentLoop = loop;
            this.onEnd = onEnd;
            Animations.Play(name);
        }
        else
        {
            current = null;
            this.onEnd = null;
            previous += onEnd;
        }
        if (previous != null)
        {
            previous();
        }
    }

    public bool IsPlaying(AnimationType type)
    {
        return Animations != null && Animations.IsPlaying(Name(type));
    }

    private Animation FindAnimation()
    {
        if (CharacterManager.Instance == null || CharacterManager.Instance.chosenCharacter == null)
        {
            return null;
        }
        return CharacterManager.Instance.chosenCharacter.GetComponentInChildren<Animation>();
    }

    private static string Name(AnimationType type)
    {
        return type.ToString().ToLower();
    }
}
