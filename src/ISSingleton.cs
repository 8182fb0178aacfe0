/*
 * Lazily resolves one instance of T per closed generic type. It reuses an existing T in the scene.
 * Otherwise it instantiates a Resources prefab named after T's full name, or, when there is none,
 * creates an empty GameObject with T added. A newly made object is renamed and kept across scene
 * loads.
 */
using UnityEngine;
 
public abstract class ISSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
 
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                // After the first lookup the scene is searched again. With duplicates it logs and
                // returns the first found, creating nothing.
                if ( FindObjectsOfType(typeof(T)).Length > 1 )
                {
                    Debug.LogError("[Singleton] Something went really wrong " +
                                   " - there should never be more than 1 singleton!" +
                                   " Reopening the scene might fix it.");
                    return _instance;
                }
                if ( _instance == null )
                {
                    GameObject singleton = null;
                    GameObject go = null;
                    
                    singleton = Resources.Load(typeof(T).ToString(), typeof(GameObject)) as GameObject;
                    if (singleton != null) {
                        go = Instantiate(singleton);
                        _instance = go.GetComponent<T>();
                    } else {
                        // Without a prefab, the new object carries only T with its default field
                        // values.
                        go = new GameObject();
                        _instance = go.AddComponent<T>();
                    }
    
                    go.name = "[IS: " + typeof(T) + "]";
                    
                    // An instance that was already in the scene is not marked here, so only
                    // objects created by this getter survive scene loads this way.
                    DontDestroyOnLoad(go);                   
                } else {
                    Debug.Log("[Singleton] Using instance already created: " +
                              _instance.gameObject.name );
                }
            }
 
            return _instance;
        }
    }
}
