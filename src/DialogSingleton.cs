/*
 * Gives each dialog type one shared instance. The Instance getter reuses a T already in the scene,
 * or else instantiates the prefab found in Resources under Dialogs/ and named after T. Show
 * parents the dialog under the first Canvas found, activates it and scales it in. Hide scales it
 * out, then HideImmediately deactivates it, detaches it and keeps it across scene loads, so the
 * same object can be shown again. Subclasses may override Init, the animations, Show and Hide.
 */
using DG.Tweening;
using UnityEngine;
 
public class DialogSingleton <T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// These statics live in a generic class, so each closed type T gets its own lock, instance and
    /// quitting flag.
    /// </summary>
    private static object _lock = new object();
    private static T _instance;
    private static bool _applicationIsQuitting = false;
    /// <summary>
    /// Overshoot scale: showing grows to 1.1 and settles to 1, and hiding grows to 1.1 before
    /// shrinking to 0.
    /// </summary>
    const  float value = 1.1f;
    /// <summary>
    /// Total animation length in seconds, split 0.75 and 0.25, which gives 0.225 s plus 0.075 s.
    /// </summary>
    const float time = 0.3f;

    [SerializeField] private RectTransform dialog;
    
    public static T Instance
    {
        get
        {
            // OnApplicationQuit of this T's dialog sets the flag. From then on the getter never
            // searches or loads for this T again and returns the stored field as it is.
            if (_applicationIsQuitting) {
                Debug.LogWarning("[Singleton] Instance '" + typeof(T) +
                                 "' already destroyed on application quit." +
                                 " Won't create again - returning null.");
                return _instance;
            }
 
            lock(_lock)
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    // This searches the scene a second time. With duplicates it logs and returns
                    // the first one found, without loading a prefab.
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
                        GameObject dialog = null;
                        
                        // typeof(T) turns into its full type name, so a global-namespace type Foo
                        // loads Dialogs/Foo.
                        singleton = Resources.Load("Dialogs/"+typeof(T), typeof(GameObject)) as GameObject;
                        if (singleton != null) {
                            dialog = Instantiate(singleton);
                            _instance = dialog.GetComponent<T>();
                        } else {
                            Debug.LogError("Singleton prefab not found in resource folder!");
                            // Nothing is stored, so the next access tries the load again.
                            return null;
                        }
        
                        dialog.name = "[D: " + typeof(T) + "]";                   
                    } else {
                        Debug.Log("[Singleton] Using instance already created: " +
                                  _instance.gameObject.name );
                       
                    }
                }
                return _instance;
            }
        }
    }
    public virtual void Init(RectTransform dialog) {
        
    }
    
    public virtual void ShowAnimation(RectTransform dialog) {
        dialog.localScale = Vector3.zero;
        
        // SetUpdate(true) runs the sequence on unscaled time, so it still plays while
        // Time.timeScale is 0.
        DOTween.Sequence().Append(dialog.DOScale(new Vector3(value,value,value), time * 0.75f).SetEase(Ease.OutSine))
                          .Append(dialog.DOScale(Vector3.one, time / 4).SetEase(Ease.InSine)).SetUpdate(true);
    }

    public virtual void HideAnimation(RectTransform dialog) {
        // HideImmediately runs only after the shrink finishes, so the dialog stays active until
        // its scale reaches zero.
        DOTween.Sequence().Append(dialog.DOScale(new Vector3(value,value,value), time / 4).SetEase(Ease.OutSine))
                          .Append(dialog.DOScale(Vector3.zero, time * 0.75f).SetEase(Ease.InSine))
                          .AppendCallback(()=>HideImmediately()).SetUpdate(true);
    }

    public virtual void Show() {
        Init(this.dialog);
        
        var canvas = FindObjectOfType<Canvas>();
        
        // With no Canvas in the scene, canvas is null and this line throws. Passing false keeps
        // local position, rotation and scale instead of world values.
        gameObject.transform.SetParent(canvas.transform, false);                      
        gameObject.SetActive(true);
        
        ShowAnimation(this.dialog);
    }

    public virtual void Hide() {
        HideAnimation(this.dialog);
    }

    public virtual void HideImmediately() {
        gameObject.SetActive(false);
        transform.SetParent(null, false);
        // Unity applies DontDestroyOnLoad only to root objects, so the dialog must be detached
        // first. This keeps the hidden dialog alive for the next Show.
        DontDestroyOnLoad(gameObject);
    }
 
    public void OnApplicationQuit ()
    {
        _applicationIsQuitting = true;
    }
}
