/*
 * Shows one daily task row that receives progress events. A row is either created fresh through
 * SetTaskData or restored from a save through OnLoadTaskData. Both paths add it to
 * GameCore.TaskUpdaters, so UpdateData is called with progress events. Once progress reaches
 * TaskCount, the button is enabled and the panel tip is shown. Clicking claims the reward, marks
 * the record claimed, unregisters the row and slides it out. saveData is the same object held in
 * GameCore.TaskSaveDatas and is written back through UpdateTaskSave.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TaskItem : MonoBehaviour,ITaskUpdater
{
    [SerializeField]
    private Text TaskName;
    [SerializeField]
    private Text Description;
    [SerializeField]
    private Text Reward;
    [SerializeField]
    private EButton FininshButton;
    [SerializeField]
    private ProgressBar ProgressBar;
    [SerializeField]
    private RectTransform BlockRect;

    private TaskPanel mPanel;
    private TaskSaveData saveData;

    private int mCurrentProgress;
    public DailyTaskData Data { get; private set; }
    /// <summary>
    /// IsFinish ignores Status, so it stays true after the reward is claimed.
    /// </summary>
    public bool IsFinish { get { return saveData != null && saveData.Progress >= Data.TaskCount; } }
    private void Awake()
    {
        FininshButton.SetClickEvent(OnClickFinish);
    }
    public void SetTaskData(DailyTaskData data,TaskPanel panel,bool isSaveData = false)
    {
        Data = data;
        TaskName.text = data.TaskName;
        Description.text = Data.TaskDescription;
        Reward.text = GetRewardString();
        FininshButton.interactable = false;
        FininshButton.SetText("未完成");
        mPanel = panel;
        SingletonMono<GameCore>.Instance.TaskUpdaters.Add(this);
        // A new record with progress 0 and status 0 is created and added to GameCore's save list
        // only when isSaveData is true.
        if (isSaveData)
        {
            saveData = new TaskSaveData();
            saveData.ID = Data.TaskID;
            saveData.Progress = 0;
            saveData.Status = 0;
            SingletonMono<GameCore>.Instance.TaskSaveDatas.Add(saveData);
        }
    }

    public void UpdateData(TaskType type, int count)
    {
        if (type != Data.Type)
            return;
        // A claimed task (Status 1) takes no more progress.
        if(saveData.Status == 1)
            return;
        saveData.Progress += count;
        // The factor 1.0f forces float division, so 3 of 5 gives 0.6 instead of integer 0.
        // Progress is not capped, so 7 of 5 gives 1.4.
        ProgressBar.value = saveData.Progress*1.0f / Data.TaskCount;
        if(saveData.Progress >= Data.TaskCount)
        {
            FininshButton.SetText("完成");
            FininshButton.interactable = true;
            mPanel.ShowTaskTip();
        }
        SingletonMono<GameCore>.Instance.UpdateTaskSave(saveData);
    }

    public void OnLoadTaskData(TaskSaveData data,TaskPanel panel)
    {
        mPanel = panel;
        saveData = data;
        Data = SingletonMono<DataManager>.Instance.GetTaskData(saveData.ID);
        TaskName.text = Data.TaskName;
        Description.text = Data.TaskDescription;
        Reward.text = GetRewardString();
        ProgressBar.value = saveData.Progress * 1.0f / Data.TaskCount;
        if (saveData.Progress >= Data.TaskCount)
        {
            FininshButton.SetText("完成");
            FininshButton.interactable = true;
            mPanel.ShowTaskTip();
        }
        else
        {
            FininshButton.SetText("未完成");
            FininshButton.interactable = false;
        }
        SingletonMono<GameCore>.Instance.TaskUpdaters.Add(this);
    }
    private void OnClickFinish()
    {
        // The row is unregistered first so that no further progress reaches it.
        SingletonMono<GameCore>.Instance.TaskUpdaters.Remove(this);
        FininshButton.interactable = false;
        // The row leaves the panel's list before HideTaskTip runs. Otherwise its own finished
        // state would keep the tip visible.
        mPanel.RemoveTaskItem(this);

        BlockRect.DOAnchorPos(new Vector2(-700, 0), 0.5f).OnComplete(() => { Destroy(gameObject); }) ;
        mPanel.HideTaskTip();
        saveData.Status = 1;
        SingletonMono<AudioManager>.Instance.PlaySound(8, Camera.main.transform.position);
        switch (Data.RewardType)
        {
            case RewardType.Money:
                // Money rewards truncate RewardCount to an int. The buff rewards use fixed buff
                // IDs and ignore RewardCount.
                SingletonMono<GameCore>.Instance.AddMoney((int)Data.RewardCount);
                mPanel.CreateMoney(FininshButton.transform.position);
                break;
            case RewardType.TmpBuff1:
                UIManager.Instance.AddBuff(SingletonMono<DataManager>.Instance.GetBuffData(3001));
                break;
            case RewardType.TmpBuff2:
                UIManager.Instance.AddBuff(SingletonMono<DataManager>.Instance.GetBuffData(3002));
                break;
        }
        SingletonMono<GameCore>.Instance.UpdateTaskSave(saveData);
    }


    private string GetRewardString()
    {
       
        if(Data!=null)
        switch (Data.RewardType)
        {
            case RewardType.Money:
                return "奖励金钱:"+(int)Data.RewardCount;
            case RewardType.TmpBuff1:
                return "奖励人气Buff:" + (int)Data.RewardCount+"人气,持续20秒";
            case RewardType.TmpBuff2:
                // P1 formats a fraction as a percentage with one decimal, so 0.25 shows as 25.0
                // percent.
                return "奖励收益Buff:" + Data.RewardCount.ToString("P1") + "收益,持续20秒";

        }
        // Returned when Data is null or the reward type is not listed.
        return "NULL";
    }

    public void UpdateSellData(TaskType type, int targetId, int count)
    {

    }
}
