/*
 * Exposes the most recently awakened instance statically, and shows or hides its game object to
 * play or stop the jackpot.
 */
using UnityEngine;

public class Jackpot : MonoBehaviour {
    static Jackpot instance;

    public static Jackpot Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    public void PlayJackpot() 
    {
        GameObject obj = transform.gameObject;
        obj.SetActive(true);
    }

    public void StopJackpot() 
    {
        GameObject obj = transform.gameObject;
        obj.SetActive(false);
    }
}
