using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One achievement row; registers itself with GameCore to receive progress updates. Progress is a
/// running total that each level compares with its condition; a level pays its reward when claimed.
/// </summary>
public class AchievementItem : MonoBehaviour, IAchievementUpdater
{
    [SerializeField]
    private Text AchievementName;
    [SerializeField]
    private Text Description;
    [SerializeField]
    private Text Reward;
    [SerializeField]
    private EButton FinishButton;
    [SerializeField]
    private ProgressBar ProgressBar;

    private TaskPanel mPanel;
    private AchievementSaveData saveData;

    public Achievement Data { get; private set; }

    public void SetData(Achievement data, TaskPanel panel)
    {
        Data = data;
        mPanel = panel;
        // Set here rather than in Awake, since the rows are built under a hidden panel.
        FinishButton.SetClickEvent(OnClickFinish);
        ShowLevel(1, 0);
        SingletonMono<GameCore>.Instance.AchievementUpdaters.Add(this);
    }

    /// <summary>
    /// Binds the saved record itself, so progress written here is what GameCore saves.
    /// </summary>
    public void SetSaveData(AchievementSaveData save)
    {
        saveData = save;
        ShowLevel(saveData.Level, saveData.Progress);
    }

    public void UpdateData(AchievementType type, int count)
    {
        // No save bound yet, another type, or every level already claimed.
        if (saveData == null || type != Data.Type || saveData.Level > Data.Level)
            return;
        saveData.Progress += count;
        ShowLevel(saveData.Level, saveData.Progress);
        SingletonMono<GameCore>.Instance.UpdateAchievement(saveData);
    }

    private void OnClickFinish()
    {
        SingletonMono<GameCore>.Instance.AddMoney(Data.Rewards[saveData.Level - 1]);
        mPanel.CreateMoney(FinishButton.transform.position);
        SingletonMono<AudioManager>.Instance.PlaySound(8, Camera.main.transform.position);
        saveData.Level++;
        SingletonMono<GameCore>.Instance.UpdateAchievement(saveData);
        ShowLevel(saveData.Level, saveData.Progress);
    }

    /// <summary>
    /// Shows a level (1-based) and its progress; past the last level the last one shows as done.
    /// </summary>
    private void ShowLevel(int level, int progress)
    {
        int i = Math.Min(level, Data.Level) - 1;
        AchievementName.text = Data.Name[i];
        Description.text = Data.DesList[i];
        Reward.text = "奖励金钱:" + Data.Rewards[i];
        if (level > Data.Level)
        {
            ProgressBar.value = 1;
            FinishButton.SetText("已完成");
            FinishButton.interactable = false;
            return;
        }
        ProgressBar.value = progress * 1.0f / Data.Conditions[i];
        bool done = progress >= Data.Conditions[i];
        FinishButton.SetText(done ? "完成" : "未完成");
        FinishButton.interactable = done;
    }
}
