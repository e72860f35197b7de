/*
 * Exercises the helpers at startup: a one-off log after 2.5 seconds, a counter repeated every
 * second under key 1, a double-click handler and a progress-bar completion log. On the tenth count
 * the repeat is stopped and the coroutine singleton is torn down.
 */
using UnityEngine;
using UnityEngine.UI;

public class Test : MonoBehaviour
{
    public EButton button;
    public ProgressBar progressBar;
    int Counter = 0;

    void Start()
    {
        SingletonMono<CoroutineAssistant>.Instance.StartCoroutineDelay(2.5f, () =>
        {
            Debug.Log("This is a test message from CoroutineAssistant");
        });

        // Key 1 is the same key that Count passes to StopRepeatCoroutine.
        SingletonMono<CoroutineAssistant>.Instance.StartCoroutineRepeat(1f, Count, 1);

        button.AddClickEvent(() =>
        {
            Debug.Log("Double Click");
        });

        progressBar.interactable = false;
        progressBar.onCompletedEvent += OnProgressCompleted;
    }

    void Count()
    {
        Counter++;
        Debug.Log(Counter);
        if (Counter == 10)
        {
            SingletonMono<CoroutineAssistant>.Instance.StopRepeatCoroutine(1);
            // This comes after the stop, so the next access to Instance would create a fresh
            // assistant.
            SingletonMono<CoroutineAssistant>.Instance.RemoveInstance();
        }
    }

    void OnProgressCompleted()
    {
        Debug.Log("100%");
    }


}
