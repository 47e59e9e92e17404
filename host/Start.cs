using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The start path's scenes: preloading_scene, loading_scene, lobby_scene, FTUE_scene and
	/// GameLoadingScene.
	/// </summary>
	public static partial class Scenes
	{
		static void BuildPreloading()
		{
			GameObject screen = Child(null, "PreLobbyLoadingScreen");
			screen.AddComponent<TextMeshPro>().text = "Loading...";
			GameObject root = Child(null, "PreloadingScene");
			PreloadingScene scene = root.AddComponent<PreloadingScene>();
			Set(scene, "ProgressBar", Child<tk2dUIProgressBar>(root, "ProgressBar"));
			Set(scene, "persistentDataManagerPrefab", Prefabs.PersistentDataManager);
			Set(scene, "PreLobbyLoadingScreen", screen);
		}

		static void BuildLoading()
		{
			GameObject root = Child(null, "LoadingScene");
			LoadingScene scene = root.AddComponent<LoadingScene>();
			Set(scene, "ProgressBar", Child<tk2dUIProgressBar>(root, "ProgressBar"));
			Set(scene, "BigSpinPrefab", Prefabs.BigSpin);
			Set(scene, "persistentDataManagerPrefab", Prefabs.PersistentDataManager);
			Set(scene, "LobbyCameraPrefab", Prefabs.LobbyCamera);
			Set(scene, "FTUEIntroPrefab", Prefabs.FTUEIntro);
		}

		static void BuildLobby()
		{
			GameObject root = Child(null, "Lobby");
			Lobby lobby = root.AddComponent<Lobby>();
			Set(lobby, "slotButtonPrefab", Prefabs.SlotButton);
			Set(lobby, "specialButtonPrefab", Prefabs.SpecialButton);
			Set(lobby, "sceneButtonPrefab", Prefabs.SceneButton);
			Set(lobby, "blankButtonPrefab", Prefabs.BlankButton);
			Set(lobby, "awardButtonPrefab", Prefabs.AwardButton);
			Set(lobby, "persistentDataManagerPrefab", Prefabs.PersistentDataManager);
			Set(lobby, "persistentObjectPrefab", Prefabs.PersistentObjects);
			Set(lobby, "LobbyCameraPrefab", Prefabs.LobbyCamera);
			GameObject loading = Child(root, "LoadingScreen");
			Child<TextMeshPro>(loading, "Text").text = "Loading...";
			Set(lobby, "loadingScreen", loading.AddComponent<LoadingScreen>());
			Set(lobby, "progressBar", Child<tk2dUIProgressBar>(root, "ProgressBar"));
			Set(lobby, "Curtains", Child(root, "Curtains"));
			DragPage locked = Child<DragPage>(root, "LockedLobbyContainer");
			Set(locked, "m_pagePrefab", Prefabs.LobbyPage);
			Set(lobby, "LockedLobbyContainer", locked);
			DragPage open = Child<DragPage>(root, "LobbyContainer");
			Set(open, "m_pagePrefab", Prefabs.LobbyPage);
			Set(lobby, "LobbyContainer", open);
			// the backdrop, scaled to fill the lobby camera's view
			GameObject background = Child(root, "Background");
			background.AddComponent<tk2dSprite>().SetSprite("lobby_background");
			background.AddComponent<ScaleAnchor>();
			GameObject version = Child(root, "Version");
			version.AddComponent<TextMeshPro>();
			version.AddComponent<VersionTMP>();
		}

		static void BuildFTUE()
		{
			GameObject root = Child(null, "FTUE");
			InitPersistentObjects init = root.AddComponent<InitPersistentObjects>();
			Set(init, "persistentDataManagerPrefab", Prefabs.PersistentDataManager);
			Set(init, "persistentObjectsPrefab", Prefabs.PersistentObjects);
		}

		// The game's GameLoadingScreen comes along from the scene before (DontDestroyOnLoad);
		// this scene is only what stands behind it.
		static void BuildGameLoading()
		{
			GameObject root = Child(null, "GameLoadingScene");
			Child<TextMeshPro>(root, "Text").text = "Loading...";
			InitPersistentObjects init = root.AddComponent<InitPersistentObjects>();
			Set(init, "persistentDataManagerPrefab", Prefabs.PersistentDataManager);
			Set(init, "persistentObjectsPrefab", Prefabs.PersistentObjects);
		}
	}
}
