using UnityEngine;

/*
	Handles persistentcy of the Lobby Camera,
	opening and closing curtains,
	moving the camera to slots levels,
	and/or moving teh camerato different lobby levels
*/

public class LobbyCameraManager : MonoBehaviour {
	
	//Singleton-like Logic
	static LobbyCameraManager _instance = null;
	public static LobbyCameraManager Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		//if another one exists, immediately self destruct
		if(_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}

		//set our instance to the first created
		_instance = this;

		//Dont Destroy on Load
		DontDestroyOnLoad(this);
	}

	//Start Things in the Lobby in motion
	void OnLevelWasLoaded(int level)
	{
		// Leaving for any scene other than the lobby removes the camera immediately, so
		// Instance returns to null and Lobby.Awake makes a new camera on return.
		if(Application.loadedLevelName != "lobby_scene")
		{
			DestroyImmediate(gameObject);
			return;
		}
	}

	void Start () {
	
	}

	// Called every frame
	void Update () {
	
	}
}
