/*
 * Holds the three bonus-game audio clips set in the inspector and exposes them through a static
 * Instance. The first component to run Awake becomes Instance, and any later one destroys itself
 * (the component only, not its GameObject).
 */
using UnityEngine;

public class BonusGameSounds : MonoBehaviour 
{
	[SerializeField] private AudioClip BonusStartSound;
	[SerializeField] private AudioClip BonusEndSound;
	[SerializeField] private AudioClip BonusPickSound;
	
    public AudioClip GetBonusStartSound()
    {
        return BonusStartSound;
    }

    public AudioClip GetBonusEndSound()
    {
        return BonusEndSound;
    }

	public AudioClip GetBonusPickSound()
	{
		return BonusPickSound;
	}

    public static BonusGameSounds Instance { get; private set; }

    void Awake() 
    {
        if (Instance == null) 
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }
    }
}
