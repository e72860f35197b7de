/*
 * Binds a settings panel's controls to values stored in PlayerPrefs. Init loads the notch slider
 * and the music and sound switches, wires handlers that write each change back, parks the panel at
 * its hidden offset, and then disables it. Enabling slides the panel to the centre, and the
 * background button slides it back out before disabling it. ENABLE_SOUND is a static flag that
 * other code can read without going to PlayerPrefs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class SettingPanel : MonoEnhanced
{
    [SerializeField]
    private Switch MusicSwitch;
    [SerializeField]
    private Switch SoundSwitch;
    [SerializeField]
    private EButton CloseButton;
    [SerializeField]
    private EButton SelfButton;
    [SerializeField]
    private Slider NotchSlider;
    [SerializeField]
    private Slider VolumeSlider;
    
    private Image bg;
    [SerializeField]
    private RectTransform AnimRect;
    private Vector2 EndPos = Vector2.zero;

    public static bool ENABLE_SOUND { get; private set; } = true;

    public override void Init()
    {
        base.Init();
        NotchSlider.value = PlayerPrefs.GetFloat("NOTCH_VALUE",0f);
        NotchSlider.onValueChanged.AddListener(OnNotchChange);
        ENABLE_SOUND = PlayerPrefs.GetInt("SOUND_ENABLE", 1) == 1;
        MusicSwitch.isOn = PlayerPrefs.GetInt("MUSIC_ENABLE", 1) == 1;
        SoundSwitch.isOn = ENABLE_SOUND;
        MusicSwitch.SetClickEvent(OnSwitchMusic);
        SoundSwitch.SetClickEvent(OnSwitchSound);
        SelfButton.SetClickEvent(OnClickClose);
        CloseButton.SetClickEvent(Disable);
        // The hidden offset is half the screen height plus half the panel height. For example, a
        // 1920-pixel screen and an 800-pixel panel give y = 960 + 400 = 1360.
        EndPos.y = Screen.height / 2f + AnimRect.sizeDelta.y / 2f;
        AnimRect.anchoredPosition = EndPos;
        // Because the position is set before disabling, the first OnEnable tweens from EndPos to
        // zero.
        Disable();
    }
    private void OnEnable()
    {
        AnimRect.DOAnchorPos(Vector2.zero, 0.5f);
    }
    private void OnClickClose()
    {
        AnimRect.DOAnchorPos(EndPos, 0.5f).OnComplete(Disable);
    }
    private void OnSwitchMusic(bool value)
    {
        PlayerPrefs.SetInt("MUSIC_ENABLE", value?1:0);
        // The stored int is read back, so the BGM volume passed is exactly 1 or 0.
        SingletonMono<AudioManager>.Instance.SetBGMVolume(PlayerPrefs.GetInt("MUSIC_ENABLE", 1));
    }
    private void OnSwitchSound(bool value)
    {
        // The static flag is updated as well as the saved value, so readers see the change at
        // once.
        ENABLE_SOUND = value;
        PlayerPrefs.SetInt("SOUND_ENABLE", value ? 1 : 0);
    }
    private void OnNotchChange(float v)
    {
        PlayerPrefs.SetFloat("NOTCH_VALUE", v);
        UIManager.Instance.NotchFix();
    }

}
