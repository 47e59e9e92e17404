/*
 * Gives each derived component type one shared instance that survives scene loads. Instance finds
 * an existing T in the scene or creates a hidden, persistent object carrying a new T. Awake
 * registers the first instance and destroys the game object of any later duplicate.
 */
using UnityEngine;

/// <summary>
/// Generic class encapsulating default Singleton logic
/// </summary>
public class GenericSingletonMonoBehaviour<T> : MonoBehaviour where T : Component {
    private static T _instance;

    protected static T Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<T>();
                if (_instance == null) {
                    var obj = new GameObject {hideFlags = HideFlags.HideAndDontSave};
                    _instance = obj.AddComponent<T>();
                    DontDestroyOnLoad(obj);
                }
            }
            return _instance;
        }
    }

    protected virtual void Awake() {
        DontDestroyOnLoad(gameObject);
        if (_instance == null) {
            _instance = this as T;
        } else if (_instance != this) {
            Destroy(this.gameObject);
        }
    }
}
