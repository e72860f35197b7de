/*
 * Runs delayed callbacks and timed repeats on one persistent singleton object, so code that is not
 * itself a MonoBehaviour can schedule coroutines. Delays and counted repeats are fire-and-forget.
 * Endless repeats are stored under a caller-chosen integer key so that StopRepeatCoroutine can end
 * them later. RemoveInstance stops every keyed repeat, clears the singleton reference and destroys
 * the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CoroutineAssistant : SingletonMono<CoroutineAssistant>
{

    /// <summary>
    /// Holds only the endless repeats, keyed by caller index. It is created in Awake, which runs
    /// inside AddComponent when Instance builds the object, so it exists before any call made
    /// through Instance.
    /// </summary>
    Dictionary<int, Coroutine> CoroutineList;
    int CoroutineIndex;

    public override void Init()
    {
        base.Init();
    }

    /// <summary>
    /// 保险起见 额外使用携程的地方使用该函数 重置静态变量
    /// </summary>
    public override void RemoveInstance()
    {
        base.RemoveInstance();

        // Only keyed coroutines are stopped explicitly here. Destroying the GameObject ends any
        // delay or counted repeat still running on it.
        foreach (KeyValuePair<int, Coroutine> item in CoroutineList)
        {
            StopCoroutine(item.Value);
        }

        CoroutineList.Clear();
        Destroy(this.gameObject);
    }

    void Awake()
    {
        CoroutineList = new Dictionary<int, Coroutine>();
        Debug.Log(CoroutineList.Count);
    }

    public void StartCoroutineDelay(float delay, System.Action callback)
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

    public void StartCoroutineRepeat(float interval, int repeatCount, System.Action func)
    {
        StartCoroutine(_StartCoroutineRepeat(interval, repeatCount, func));
    }

    /// <summary>
    /// Waits before each call, so a count of 3 with an interval of 1 calls func at about 1, 2 and 3
    /// seconds. A count of zero or less ends without calling func.
    /// </summary>
    IEnumerator _StartCoroutineRepeat(float interval, int repeatCount, System.Action func)
    {
        while (repeatCount > 0)
        {
            yield return new WaitForSeconds(interval);
            func();
            repeatCount--;
        }
    }

    public void StartCoroutineRepeat(float interval, System.Action func, int index)
    {
        // A key already in use is ignored: the existing repeat keeps running and the new func is
        // never scheduled.
        if (CoroutineList.ContainsKey(index))
        {
            return;
        }

        CoroutineList.Add(index, StartCoroutine(_StartCoroutineRepeat(interval, func)));
    }

    public void StopRepeatCoroutine(int index)
    {
        // The entry is removed before stopping, so the same key can be reused right away. An
        // unknown key does nothing.
        if (CoroutineList.ContainsKey(index))
        {
            Coroutine current = CoroutineList[index];
            CoroutineList.Remove(index);
            StopCoroutine(current);
        }
    }

    IEnumerator _StartCoroutineRepeat(float interval, System.Action func)
    {
        while (true)
        {
            yield return new WaitForSeconds(interval);
            func();
        }
    }
}
