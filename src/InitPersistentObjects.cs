/*
 * Creates the persistent data manager and the persistent objects from prefabs on Awake, each only
 * when no instance exists yet.
 */
using UnityEngine;

public class InitPersistentObjects : MonoBehaviour {

    [SerializeField] private GameObject persistentDataManagerPrefab;
    [SerializeField] private GameObject persistentObjectsPrefab;

	void Awake () {
        if (PersistentDataManager.Instance == null && this.persistentDataManagerPrefab != null) {
            Instantiate(this.persistentDataManagerPrefab);
        }
        if (FindObjectOfType<PersistentObjects>() == null) {
            Instantiate(this.persistentObjectsPrefab);
        }
    }
}
