using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Button with a replaceable click handler, an optional click sound and a label setter.
/// </summary>
public class EButton : Button
{
    /// <summary>
    /// Replaces every click handler with e; with playSound a click also plays effect 0 while sound
    /// is enabled.
    /// </summary>
    public void SetClickEvent(UnityAction e, bool playSound = true)
    {
        onClick.RemoveAllListeners();
        onClick.AddListener(e);
        if (playSound)
        {
            onClick.AddListener(PlayClickSound);
        }
    }

    public void AddClickEvent(UnityAction e)
    {
        onClick.AddListener(e);
    }

    public void SetText(string s)
    {
        // Buttons are often set while hidden, so inactive labels count too.
        GetComponentInChildren<Text>(true).text = s;
    }

    private void PlayClickSound()
    {
        SingletonMono<AudioManager>.Instance.PlaySound(0);
    }
}
