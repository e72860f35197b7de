/*
 * Extension methods on GameObject, MonoBehaviour, AudioClip and List<GameObject> that wrap common
 * transform, activation, component and destruction calls. Most simply forward to Transform or
 * GameObject. The scale, Euler-angle and rotation setters write local values, while SetPosition
 * writes world position unless isLocal is true.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BasicExtend
{
    public static bool ActiveState(this GameObject obj)
    {
        return obj.activeInHierarchy;
    }

    public static void SetPosition(this GameObject obj, Vector3 pos, bool isLocal = false)
    {
        if (isLocal)
        {
            obj.transform.localPosition = pos;
        }
        else
        {
            obj.transform.position = pos;
        }
    }

    public static void SetScale(this GameObject obj, Vector3 scale)
    {
        obj.transform.localScale = scale;
    }

    public static void SetEulerAngle(this GameObject obj, Vector3 angle)
    {
        obj.transform.localEulerAngles = angle;
    }

    /// <summary>
    /// Returns the existing component of type T, or adds one when none is present, so the caller
    /// gets a T on this object either way.
    /// </summary>
    public static T GetComponentSafe<T>(this GameObject obj) where T : MonoBehaviour
    {
        if (obj.GetComponent<T>() != null)
        {
            return obj.GetComponent<T>();
        }

        return obj.AddComponent<T>();
    }

    public static void SetParent(this GameObject obj, Transform parent)
    {
        // Assigning transform.parent keeps the object's world position, with local values
        // recomputed relative to the new parent.
        obj.transform.parent = parent;
    }

    public static void SetDontDestroyOnLoad(this GameObject obj)
    {
        UnityEngine.Object.DontDestroyOnLoad(obj);
    }

    public static void Show(this GameObject obj)
    {
        obj.SetActive(true);
    }

    public static void Hide(this GameObject obj)
    {
        obj.SetActive(false);
    }

    public static Vector3 GetPosition(this GameObject obj)
    {
        return obj.transform.position;
    }

    public static Vector3 GetLocalPosition(this GameObject obj)
    {
        return obj.transform.localPosition;
    }

    /// <summary>
    /// Falls back to Vector3.zero when the gameObject check fails, instead of reading the
    /// transform.
    /// </summary>
    public static Vector3 GetPosition(this MonoBehaviour mono)
    {
        if (mono.gameObject != null)
        {
            return mono.transform.position;
        }
        else
        {
            return Vector3.zero;
        }
    }

    public static void SetRotation(this GameObject obj, Quaternion rota)
    {
        obj.transform.localRotation = rota;
    }

    /// <summary>
    /// Play an AudioClip as a burst of sound at a selected position.
    /// </summary>
    public static void PlayAtPoint(this AudioClip source, Vector3 pos)
    {
        AudioSource.PlayClipAtPoint(source, pos);
    }


    /// <summary>
    /// Removes from the front before destroying each object, so the loop ends with the list empty.
    /// Unity's Destroy is deferred to the end of the frame, so the objects still exist until then.
    /// </summary>
    public static void DeleteAll(this List<GameObject> list)
    {
        while (list.Count>0)
        {
            GameObject obj = list[0];
            list.RemoveAt(0);
            GameObject.Destroy(obj);
        }
    }
}
