/*
 * Runs GET, download and form POST requests as coroutines on a persistent singleton and passes the
 * response text or bytes to a callback once each request finishes. The download path can also
 * mirror progress into a Text and a Slider. UnityHTTPDownload stores them, the coroutine raises
 * updateDownloadProgress when both are set, LateUpdate copies downloadRequest's progress each
 * frame, and completion clears all three.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using UnityEngine.UI;


public class UnityHttpHelper : SingletonMono<UnityHttpHelper>
{

    private UnityWebRequest downloadRequest;
    private bool updateDownloadProgress;
    private Text mProgressText;
    private Slider mProgressSlider;

    public void UnityHTTPGet(string url, System.Action<string> callback)
    {
        StartCoroutine(_UnityHTTPGet(url, callback));
    }

    IEnumerator _UnityHTTPGet(string url, System.Action<string> callback)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        // The callback fires whenever the request has finished, whatever its result code, with
        // whatever body was received.
        if (request.isDone && callback != null)
        {
            callback(request.downloadHandler.text);
        }
    }

    public void UnityHTTPGet(string url, System.Action<byte[]> callback)
    {
        StartCoroutine(_UnityHTTPGet(url, callback));
    }

    IEnumerator _UnityHTTPGet(string url, System.Action<byte[]> callback)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        if (request.isDone && callback != null)
        {
            callback(request.downloadHandler.data);
        }
    }

    public void UnityHTTPDownload(string url, System.Action<byte[]> callback, Text showText = null, Slider progressSlider = null)
    {
        // While a tracked download is running, this returns at once: nothing is started and this
        // call's callback is never invoked.
        if (updateDownloadProgress)
        {
            return;
        }

        // UI references are replaced only when non-null, so a missing argument leaves any
        // previously stored one in place.
        if (showText != null)
        {
            mProgressText = showText;
        }

        if (progressSlider != null)
        {
            mProgressSlider = progressSlider;
        }

        StartCoroutine(_UnityHTTPDownload(url, callback));
    }

    IEnumerator _UnityHTTPDownload(string url, System.Action<byte[]> callback)
    {
        // Progress is tracked only when both a text and a slider are set; otherwise downloads may
        // overlap, and downloadRequest holds the latest one.
        if (mProgressSlider != null && mProgressText != null)
        {
            updateDownloadProgress = true;
        }

        UnityWebRequest request = downloadRequest = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        if (request.isDone && callback != null)
        {
            callback(request.downloadHandler.data);
        }

        // Every download, tracked or not, resets these on completion, which also ends progress
        // display for any other download still running.
        updateDownloadProgress = false;
        mProgressSlider = null;
        mProgressText = null;

    }

    public void UnityPost(string url, Dictionary<string, string> datas, System.Action<string> callback)
    {
        StartCoroutine(_UnityPost(url, datas, callback));
    }

    IEnumerator _UnityPost(string url, Dictionary<string, string> datas, System.Action<string> callback)
    {
        // The dictionary is sent as a URL-encoded form body.
        UnityWebRequest request = UnityWebRequest.Post(url, datas);
        yield return request.SendWebRequest();
        if (request.isDone && callback != null)
        {
            callback(request.downloadHandler.text);
        }
    }

    void LateUpdate()
    {
        if (updateDownloadProgress)
        {
            if (mProgressText != null)
            {
                // Progress runs from 0 to 1; the P format shows it as a percentage, e.g. 0.5 gives
                // "50.00 %" under the invariant culture.
                mProgressText.text = downloadRequest.downloadProgress.ToString("P");
            }

            if (mProgressSlider != null)
            {
                mProgressSlider.value = downloadRequest.downloadProgress;
            }
        }
    }
}
