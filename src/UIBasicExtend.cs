/*
 * Extension methods for uGUI Toggle, InputField, Image and Button that set event listeners, toggle
 * visibility, assign sprites and switch interactivity. A static per-button click-sound registry is
 * keyed by instance id. The Toggle and InputField setters first remove all listeners added in
 * script, so only the last handler set stays. Button.SetClickEvent clears only when asked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public static class UIBasicExtend
{
    /// <summary>
    /// RemoveAllListeners affects only listeners added in script; persistent listeners set in the
    /// Inspector still fire.
    /// </summary>
    public static void SetClickEvent(this Toggle toggle, UnityEngine.Events.UnityAction<bool> e)
    {
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener(e);
    }
    public static void SetEndEditEvent(this InputField inputfield, UnityEngine.Events.UnityAction<string> e)
    {
        inputfield.onEndEdit.RemoveAllListeners();
        inputfield.onEndEdit.AddListener(e);
    }
    public static void SetValueChangeEvent(this InputField input, UnityEngine.Events.UnityAction<string> e)
    {
        input.onValueChanged.RemoveAllListeners();
        input.onValueChanged.AddListener(e);
    }

    public static void Show(this Image img)
    {
        img.gameObject.SetActive(true);
    }

    public static void Hide(this Image img)
    {
        img.gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置sprite
    /// </summary>
    public static void SetSprite(this Image img,Sprite sprite)
    {
        img.sprite = sprite;
    }

    /// <summary>
    /// LoadImage resizes the texture to the encoded image's own size, so width and height only set
    /// the initial texture. The sprite spans the whole loaded texture with its pivot at the
    /// bottom-left corner.
    /// </summary>
    public static void SetSprite(this Image img, byte[] bytes, int width = 100, int height = 100)
    {
        Texture2D texture = new Texture2D(width, height);
        ImageConversion.LoadImage(texture, bytes);
        img.sprite = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),Vector2.zero);
    }

    public static void Show(this Button btn)
    {
        btn.gameObject.Show();
    }

    public static void Hide(this Button btn)
    {
        btn.gameObject.Hide();
    }

    public static void SetClickEvent(this Button button,UnityEngine.Events.UnityAction e, bool clearListeners = false)
    {
        if (clearListeners)
        {
            button.onClick.RemoveAllListeners();
        }

        button.onClick.AddListener(e);
    }

    /// <summary>
    /// Static, so entries persist across scenes for the life of the app; nothing here removes them.
    /// </summary>
    public static Dictionary<int, AudioSource> ButtonAudioClips = new Dictionary<int, AudioSource>();

    public static void SetClickSound(this Button button, AudioSource source)
    {
        // Dictionary.Add throws when the same button is registered twice.
        ButtonAudioClips.Add(button.GetInstanceID(), source);
    }

    public static void PlayButtonClickSound(this Button btn)
    {
        // The indexer throws for a button that was never registered. The null check only covers a
        // registered source that is null or destroyed.
        AudioSource source = ButtonAudioClips[btn.GetInstanceID()];
        if (source != null)
        {
            source.Play();
        }
    }

    public static void InteractiveOn(this Button btn)
    {
        btn.interactable = true;
    }

    public static void InteractiveOff(this Button btn)
    {
        btn.interactable = false;
    }

}
