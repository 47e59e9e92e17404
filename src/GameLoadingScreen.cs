/*
 * Shows a loading screen that persists across scene loads while the asset bundles for a chosen
 * game are cached, then switches to that game's scene. BeginLoadingGame records the scene to
 * return to and looks up the game's LevelDefinition. It then loads the game at once, starts
 * caching, or loads the scene name directly when no definition exists. Update polls the definition
 * each frame: it feeds download progress to the progress bar, restarts caching when a download
 * stops short, and loads the game once every bundle is cached. m_bGameLoadingComplete is shared by
 * these paths and makes OnLevelWasLoaded destroy the screen after the next scene load.
 */
using System;
using PRSVault.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using Object = System.Object;

public class GameLoadingScreen : MonoBehaviour {

    [UnityEngine.SerializeField] private GameObject CloseButton;

    public static readonly string SCENE_NAME = "GameLoadingScene";

    private LevelDefinition levelDef = null;
    private tk2dUIProgressBar progressBar = null;

    private GameDataObject Data = null;
    private string PriorSceneName;
    /// <summary>
    /// Set once the game scene has been requested or the player backs out; it stops Update from
    /// polling and lets OnLevelWasLoaded destroy this object.
    /// </summary>
    private bool m_bGameLoadingComplete = false;

    /// <summary>
    /// Polls each frame until the game's load has begun: shows progress while downloading, loads
    /// the game once every bundle is cached, otherwise restarts caching.
    /// </summary>
    void Update() {
        if (progressBar != null && !m_bGameLoadingComplete) {
            if (levelDef != null) {
                if (levelDef.downloading) {
                    progressBar.Value = levelDef.GetProgress();
                } else if (levelDef.AllBundlesCached) {
                    LoadGameLevel();
                } else {
                    levelDef.CacheSlot();
                }
            }
        }
    }

    public void BeginLoadingGame(GameDataObject data) {
        // Kept across scene loads because BeginLoadingGame may itself load the loading scene, and
        // the screen must survive that load to keep polling.
        DontDestroyOnLoad(gameObject);

        if (CloseButton != null) {
            CloseButton.SetActive(true);
        }
        
        // Captured before any load, so the close button can return to the scene the player came
        // from.
        PriorSceneName = SceneManager.GetActiveScene().name;

        Data = data;
        try {
            levelDef = BundleDefinitionManager.getSlotDefinition(Data.sceneName);
            PersistentObjects.Instance.SetCurrentVariant(Data.variant);

            GetProgressBar();

            if (levelDef != null) {
                if (levelDef.AllBundlesCached) {
                    LoadGameLevel();
                } else {
                    PersistentObjects.LoadLevel(GameLoadingScreen.SCENE_NAME, true);
                    levelDef.CacheSlot();
                }
            } else {
                m_bGameLoadingComplete = true;
                PersistentObjects.LoadLevel(Data.sceneName, true);
            }
        } catch (Exception) {
            // Data may be null here, so the logged name is guarded before the screen removes
            // itself.
            Debug.LogErrorFormat("GameLoadingScreen failed to load game:\nData: {0}\nName: {1}", Data, Data == null ? "NULL" : Data.sceneName);
            Destroy(this.gameObject);
        } 
    }

    public void OnCloseButtonClicked() {
        if (PriorSceneName != null) {
            PersistentObjects.LoadLevel(PriorSceneName, false);
        } else {
            PersistentObjects.LoadLevel(Lobby.SCENE_NAME, false);
        }
        m_bGameLoadingComplete = true;
    }

    private void GetProgressBar() {
        progressBar = gameObject.GetComponentInChildren<tk2dUIProgressBar>();
    }

    private void OnLevelWasLoaded() {
        if (m_bGameLoadingComplete || SceneManager.GetActiveScene().name == Lobby.SCENE_NAME) {
            Destroy(this.gameObject);
        }
    }

    private void LoadGameLevel() {
        m_bGameLoadingComplete = true;
        PersistentObjects.Instance.SetCurrentVariant(Data.variant);
        if (Data is TableGameDataObject && Data.sceneName == "BlackJack") {
            PersistentObjects.LoadLevel((Data as TableGameDataObject).sceneName, true);
        } else {
            levelDef.LoadScene();
        }
    }
}
