/*
 * Base MonoBehaviour that adds an overridable Init hook, delayed-callback helpers and shortcuts to
 * show, hide or destroy its own GameObject. Each StartCoroutineDelay overload starts a coroutine
 * on this component. The coroutine waits the given seconds of scaled time, then invokes the
 * callback with the argument captured at call time, skipping the call when the callback is null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonoEnhanced : MonoBehaviour
{
    /// <summary>
    /// Unity does not call this; subclasses override it and callers invoke it explicitly.
    /// </summary>
    public virtual void Init()
    {
        
    }

   /// <summary>
   /// Because these coroutines run on this component, deactivating or destroying its GameObject
   /// before the delay ends stops them, and the callback never fires.
   /// </summary>
   protected void StartCoroutineDelay(float delay, System.Action callback)
    {
        StartCoroutine(_StartCoroutineDelay(delay, callback));
    }

    IEnumerator _StartCoroutineDelay(float delay, System.Action callback)
    {
        yield return new WaitForSeconds(delay);

        if (callback != null)
        {
            callback();
        }
    }

    protected void StartCoroutineDelay(float delay, int arg0, System.Action<int> callback)
    {
        StartCoroutine(_StartCoroutineDelay(delay, arg0, callback));
    }

    IEnumerator _StartCoroutineDelay(float delay, int arg0, System.Action<int> callback)
    {
        yield return new WaitForSeconds(delay);

        if (callback != null)
        {
            callback(arg0);
        }
    }

    protected void StartCoroutineDelay(float delay, string arg0, System.Action<string> callback)
    {
        StartCoroutine(_StartCoroutineDelay(delay, arg0, callback));
    }

    IEnumerator _StartCoroutineDelay(float delay, string arg0, System.Action<string> callback)
    {
        yield return new WaitForSeconds(delay);

        if (callback != null)
        {
            callback(arg0);
        }
    }

    protected void StartCoroutineDelay(float delay, GameObject arg0, System.Action<GameObject> callback)
    {
        StartCoroutine(_StartCoroutineDelay(delay, arg0, callback));
    }

    IEnumerator _StartCoroutineDelay(float delay, GameObject arg0, System.Action<GameObject> callback)
    {
        yield return new WaitForSeconds(delay);

        if (callback != null)
        {
            callback(arg0);
        }
    }

    /// <summary>
    /// Goes through the GameObject Show and Hide extensions, which call SetActive on the whole
    /// object.
    /// </summary>
    public void Enable()
    {
        if (gameObject != null)
        {
            gameObject.Show();
        }
    }

    public void Disable()
    {
        if (gameObject != null)
        {
            gameObject.Hide();
        }
    }

    /// <summary>
    /// Destroys the entire GameObject, not just this component.
    /// </summary>
    protected void DestroySelf()
    {
        GameObject.Destroy(this.gameObject);
    }

}
