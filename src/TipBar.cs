/*
 * Shows queued messages one at a time in a bar that grows from zero height, holds each message for
 * one second, then shrinks. AddMessage queues text and starts the cycle only when none is running.
 * Tween completions chain OnUpAnimEnd, OnNextMsg and OnDownAnimEnd. OnDownAnimEnd regrows the bar
 * while messages remain and otherwise hides it. Init must run first, since it creates the queue
 * and caches the RectTransform.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipBar : MonoEnhanced
{
    [SerializeField]
    private Text MsgLabel;
    

    private RectTransform mRect;
    private Queue<string> MsgQueue;
    private bool IsShowing;
    /// <summary>
    /// A y scale of 0 collapses the bar vertically while keeping its width.
    /// </summary>
    private Vector3 DefaultSize = new Vector3(1, 0, 1);

    public override void Init()
    {
        base.Init();
        MsgQueue = new Queue<string>();
        mRect = GetComponent<RectTransform>();
        mRect.localScale = DefaultSize;
        Disable();
    }


    public void AddMessage(string msg)
    {
        Enable();
        MsgQueue.Enqueue(msg);

        if (!IsShowing)
        {
            MsgLabel.text = "";
            mRect.DOScale(Vector3.one, 0.35f).OnComplete(OnUpAnimEnd);
            // While IsShowing is true, new messages are only queued; the running cycle picks them
            // up in OnDownAnimEnd.
            IsShowing = true;
        }
    }

    void OnUpAnimEnd()
    {
        MsgLabel.text = MsgQueue.Dequeue();
        StartCoroutineDelay(1f, OnNextMsg);
        // Plays sound index 1 through the audio manager singleton each time a message appears.
        SingletonMono<AudioManager>.Instance.PlaySound(1);
    }

    void OnNextMsg()
    {
        mRect.DOScale(DefaultSize, 0.35f).OnComplete(OnDownAnimEnd);
    }

    void OnDownAnimEnd()
    {
        MsgLabel.text = "";
        if (MsgQueue.Count > 0)
        {
            mRect.DOScale(Vector3.one, 0.35f).OnComplete(OnUpAnimEnd);
        }
        else
        {
            IsShowing = false;
            Disable();
        }
    }
}
