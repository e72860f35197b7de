using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays one-shot effects and looping background music from clips under Resources.
/// </summary>
public class AudioManager : SingletonMono<AudioManager>
{
    /// <summary>
    /// 音效列表
    /// </summary>
    private List<AudioClip> Sounds;
    /// <summary>
    /// BGM列表
    /// </summary>
    private List<AudioClip> BGMs;
    /// <summary>
    /// BGM播放器
    /// </summary>
    [SerializeField]
    private AudioSource mBGM;

    /// <summary>
    /// 音效播放器
    /// </summary>
    [SerializeField]
    private AudioSource mSound;
    

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        Sounds = new List<AudioClip>();
        BGMs = new List<AudioClip>();

        // Background music uses the AudioSource on the main camera, which must exist or the volume
        // line below throws.
        mBGM = Camera.main.GetComponent<AudioSource>();
        mSound = gameObject.AddComponent<AudioSource>();

        // MUSIC_ENABLE defaults to 1, so music is on at full volume until the preference is set to
        // something else.
        mBGM.volume = PlayerPrefs.GetInt("MUSIC_ENABLE", 1) == 1 ? 1 : 0;
        // Effects are addressed by their position in the LoadAll result, so adding or renaming
        // clips can shift which index plays which sound.
        AudioClip[] Aclip = Resources.LoadAll<AudioClip>("Sound/EffectSound");
        AudioClip[] BGclip = Resources.LoadAll<AudioClip>("Sound/BackgroundMusic");
        Sounds.AddRange(Aclip);
        BGMs.AddRange(BGclip);

        // Parented to the camera so the effect source stays with the listener.
        transform.parent = Camera.main.transform;
        mBGM.playOnAwake = false;
        mSound.playOnAwake = false;
    }

    /// <summary>
    /// 索引播放一次音效
    /// </summary>
    /// <param name="index">音效索引</param>
    /// <param name="point">音源位置</param>
    public void PlaySound(int index, Vector3 point)
    {
        // Indexes out of range are ignored silently, and no effect plays while sound is off.
        if (!SettingPanel.ENABLE_SOUND || index >= Sounds.Count || index < 0)
        {
            return;
        }
        // PlayClipAtPoint makes a temporary source, so these sounds can overlap each other.
        AudioSource.PlayClipAtPoint(Sounds[index], point);
    }

    /// <summary>
    /// 索引播放一次音效
    /// </summary>
    /// <param name="index"></param>
    public void PlaySound(int index)
    {
        if (!SettingPanel.ENABLE_SOUND || index >= Sounds.Count || index < 0)
        {
            return;
        }
        // Uses the single effect source, so a new sound cuts off the one still playing.
        mSound.clip = Sounds[index];
        mSound.Play();
        mSound.loop = false;
    }

    /// <summary>
    /// 循环播放音乐
    /// </summary>
    /// <param name="index">音效索引</param>
    public void PlayBGM(int index)
    {
        if (index >= BGMs.Count || index < 0)
        {
            return;
        }

        mBGM.clip = BGMs[index];
        mBGM.Play();
        mBGM.loop = true;
    }

    /// <summary>
    /// 设置BGM音量
    /// </summary>
    /// <param name="v"></param>
    public void SetBGMVolume(float v)
    {
        mBGM.volume = v;
    }
}
