/*
 * Static helpers for display formatting and object setup. They abbreviate large counts with K, M,
 * B or T suffixes, format a second count as a clock string, instantiate prefabs at a position with
 * an optional parent and component lookup, and test whether two RectTransforms overlap in world
 * space.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Utils
{
    /// <summary>
    /// 缩写数字结果  1k 12.2M 3.2B
    /// </summary>
    public static string NumberAbbreviation(long num)
    {
        // Any value below 1000, including every negative, is printed in full.
        if (num < 1000)
        {
            return num.ToString();
        }

        if (num > 0 && num < 1_000_000)
        {
            // Thousands keep one decimal, e.g. 12345 gives 12.345, shown as "12.3K". Rounding can
            // reach 1000, so 999999 gives "1000.0K".
            return (((float)num) / 1000).ToString("f1") + "K";
        }

        if ((num >= 1_000_000 && num < 1_000_000_000))
        {
            // Two decimals here, e.g. 12200000 gives "12.20M".
            return (((float)num) / 1_000_000).ToString("f2") + "M";
        }

        if (num >= 1_000_000_000)
        {
            // There is no T tier in this overload, so 5000000000000 gives "5000.00B".
            return (((float)num) / 1_000_000_000).ToString("f2") + "B";
        }

        return num.ToString();
    }

    /// <summary>
    /// 缩写数字结果  1k 12.2M 3.2B
    /// </summary>
    public static string NumberAbbreviation(System.Numerics.BigInteger num)
    {
        if (num < 1000)
        {
            return num.ToString();
        }

        if (num >= 1000 && num < 1_000_000)
        {
            // Unlike the long overload, thousands keep two decimals, e.g. 1500 gives "1.50K".
            return (((float)num) / 1000).ToString("f2") + "K";
        }

        if ((num >= 1_000_000 && num < 1_000_000_000))
        {
            return (((float)num) / 1_000_000).ToString("f2") + "M";
        }

        if ((num >= 1_000_000_000 && num < 1_000_000_000_000))
        {
            return (((float)num) / 1_000_000_000).ToString("f2") + "B";
        }

        if (num >= 1_000_000_000_000)
        {
            // Every value of a trillion or more stays in T, e.g. 2000000000000000 gives
            // "2000.00T".
            return (((float)num) / 1_000_000_000_000).ToString("f2") + "T";
        }

        return num.ToString();
    }

    /// <summary>
    /// 标准计时器格式 单位/秒
    /// 01:20/小于60秒          02:03/分钟级          02:02:00/小时级
    /// </summary>
    private static System.Text.StringBuilder sb = new System.Text.StringBuilder();
    /// <summary>
    /// Uses the shared static builder, cleared at the start of each call.
    /// </summary>
    public static string SecondsTimeToStandardStr(int t)
    {
        sb.Clear();

        // Any value below 60, negatives included, takes this branch, e.g. 5 gives "00:05".
        if (t < 60)
        {
            sb.Append("00:");
            sb.Append(t.ToString("00"));

            return sb.ToString();
        }
        else if (t >= 60 && t < 3600)
        {
            // For example, 125 gives minute 2 and second 5, shown as "02:05".
            int minute = t / 60;
            int second = t % 60;

            sb.Append(minute.ToString("00"));
            sb.Append(":");
            sb.Append(second.ToString("00"));

            return sb.ToString();
        }
        else if (t >= 3600)
        {
            // For example, 3725 gives 62 minutes, so hour 1, minute 2 and second 5, shown as
            // "01:02:05".
            int minute = t / 60;

            int hour = minute / 60;
            minute = minute - hour * 60;

            int second = t % 60;

            // The day count is prefixed and hours are reduced by whole days, e.g. 90000 seconds
            // gives "1:01:00:00".
            int day = (hour > 23) ? hour / 24 : 0;
            hour -= day * 24;

            if (day > 0)
            {
                sb.Append(day);
                sb.Append(":");
            }

            sb.AppendFormat("{0:00}", hour);
            sb.Append(":");
            sb.AppendFormat("{0:00}", minute);
            sb.Append(":");
            sb.AppendFormat("{0:00}", second);

            return sb.ToString();
        }
        else
        {
            return t.ToString();
        }
    }

    public static GameObject CreateGameObject(GameObject prefab, Vector3 pos)
    {
        GameObject ob = GameObject.Instantiate(prefab);
        // SetPosition is called without isLocal, so pos is a world position even when a parent is
        // given.
        ob.SetPosition(pos);
        return ob;
    }

    public static T CreateGameObject<T>(GameObject prefab, Vector3 pos) where T : MonoBehaviour
    {
        GameObject ob = GameObject.Instantiate(prefab);
        ob.SetPosition(pos);
        // GetComponent returns null when the prefab has no T on its root.
        return ob.GetComponent<T>();
    }

    public static GameObject CreateGameObject(GameObject prefab, Transform parent, Vector3 pos)
    {
        GameObject ob = GameObject.Instantiate(prefab, parent);
        ob.SetPosition(pos);
        return ob;
    }

    public static T CreateGameObject<T>(GameObject prefab, Transform parent, Vector3 pos) where T : MonoBehaviour
    {
        GameObject ob = GameObject.Instantiate(prefab, parent);
        ob.SetPosition(pos);
        return ob.GetComponent<T>();
    }

    public static T CreateGameObject<T>(GameObject prefab, Transform parent) where T : MonoBehaviour
    {
        return GameObject.Instantiate(prefab, parent).GetComponent<T>();
    }

    public static bool Overlaps(this RectTransform rect1, RectTransform rect2)
    {
        return (rect1.WorldRect()).Overlaps(rect2.WorldRect());
    }

    /// <summary>
    /// With allowInverse, Rect.Overlaps normalizes rects with negative width or height, as a
    /// negative lossyScale produces, before testing.
    /// </summary>
    public static bool Overlaps(this RectTransform rect1, RectTransform rect2, bool allowInverse)
    {
        return (rect1.WorldRect()).Overlaps(rect2.WorldRect(), allowInverse);
    }

    /// <summary>
    /// Builds an axis-aligned world rect from sizeDelta times lossyScale, offset by the pivot;
    /// rotation is ignored. For example, position (100,50), sizeDelta (40,20), scale 1 and pivot
    /// (0.5,0.5) give x 80, y 40, width 40 and height 20. sizeDelta equals the real size only when
    /// the anchors coincide.
    /// </summary>
    static Rect WorldRect(this RectTransform rectTransform)
    {
        Vector2 sizeDelta = rectTransform.sizeDelta;
        float rectTransformWidth = sizeDelta.x * rectTransform.lossyScale.x;
        float rectTransformHeight = sizeDelta.y * rectTransform.lossyScale.y;
        Vector3 position = rectTransform.position;
        return new Rect(position.x - rectTransformWidth * rectTransform.pivot.x, position.y - rectTransformHeight * rectTransform.pivot.y, rectTransformWidth, rectTransformHeight);
    }

}
