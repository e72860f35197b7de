/*
 * Lists daily tasks and achievements. Init builds one AchievementItem per achievement in
 * DataManager's order, registers the panel with GameCore through SetTaskPanel, and hides the
 * panel. LoadData then binds saved achievement data and either creates fresh daily tasks or
 * restores the unclaimed ones. The tip image signals that some task can be claimed. TaskItems
 * tracks the live rows; a TaskItem removes itself through RemoveTaskItem when claimed.
 * RefreshDailyTask replaces all task rows and save records with a new set.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TaskPanel : MonoEnhanced
{
    [SerializeField]
    private FloatObjectParent FloatParent;
    [SerializeField]
    private Image TipImg;
    [SerializeField]
    private EButton CloseButton;
    [SerializeField]
    private EButton SelfButton;
    [SerializeField]
    private Transform TaskParent;
    [SerializeField]
    private Transform AchievementParent;
    [SerializeField]
    private GameObject TaskItemPrefab;
    [SerializeField]
    private GameObject AchievenmentPrefab;

    private List<TaskItem> TaskItems;
    private List<AchievementItem> AchievementItems;

    private Vector2 EndPos = Vector2.zero;
    [SerializeField]
    private RectTransform AnimRect;
    public override void Init()
    {
        base.Init();
        
        SelfButton.SetClickEvent(OnClickClose);
        CloseButton.SetClickEvent(Disable);
        TaskItems = new List<TaskItem>();
        AchievementItems = new List<AchievementItem>();
        // The hidden offset is half the screen height plus half the panel height, the same rule
        // SettingPanel uses.
        EndPos.y = Screen.height / 2f + AnimRect.sizeDelta.y / 2f;
        AnimRect.anchoredPosition = EndPos;
        if (AchievementItems!=null)
        {
            if (AchievementItems.Count == SingletonMono<DataManager>.Instance.Achievements.Count)
                return;
            else
            {
                foreach(Achievement achievement in SingletonMono<DataManager>.Instance.Achievements)
                {
                    AchievementItem item = Utils.CreateGameObject<AchievementItem>(AchievenmentPrefab, AchievementParent, Vector3.zero);
                    AchievementItems.Add(item);
                    item.SetData(achievement, this);
                }
            }
        }

        SingletonMono<GameCore>.Instance.SetTaskPanel(this);
        Disable();
    }

    public void LoadData()
    {
        // Achievement rows and GameCore.AchievementSaveDatas are paired by index. The save list
        // must follow the same order and be at least as long.
        for (int i = 0; i < AchievementItems.Count; ++i)
        {
            AchievementItems[i].SetSaveData(SingletonMono<GameCore>.Instance.AchievementSaveDatas[i]);
        }
        // With no task saves, new rows are created together with new save records.
        if (SingletonMono<GameCore>.Instance.TaskSaveDatas ==null || SingletonMono<GameCore>.Instance.TaskSaveDatas.Count == 0)
        {
            DailyTaskData[] tasks = SingletonMono<DataManager>.Instance.GetDailyTasks();
            for (int i = 0; i < tasks.Length; ++i)
            {
                TaskItem item = Utils.CreateGameObject<TaskItem>(TaskItemPrefab, TaskParent,Vector3.zero);
                item.SetTaskData(tasks[i], this, true);
                TaskItems.Add(item);
            }
        }
        else
        {
            for (int i = 0; i < SingletonMono<GameCore>.Instance.TaskSaveDatas.Count; ++i)
            {
                // Only unclaimed records (Status 0) get a row. Claimed ones stay in the save list
                // without one.
                if (SingletonMono<GameCore>.Instance.TaskSaveDatas[i].Status == 0)
                {
                    TaskItem item = Utils.CreateGameObject<TaskItem>(TaskItemPrefab, TaskParent, Vector3.zero);
                    item.OnLoadTaskData(SingletonMono<GameCore>.Instance.TaskSaveDatas[i], this);
                    TaskItems.Add(item);
                }
            }
        }

    }
    private void OnEnable()
    {
        AnimRect.DOAnchorPos(Vector2.zero, 0.5f);
    }
    private void OnClickClose()
    {
        AnimRect.DOAnchorPos(EndPos, 0.5f).OnComplete(Disable);
    }

    public void ShowTaskTip()
    {
        TipImg.Show();
    }
    public void HideTaskTip()
    {
        // The tip hides only when no remaining row is finished. With two finished tasks, claiming
        // one leaves the tip shown.
        foreach(TaskItem item in TaskItems)
        {
            if (item.IsFinish)
                return;
        }
        TipImg.Hide();
    }

    public void CreateMoney(Vector2 pos)
    {
        FloatParent.CreateFloatMoney(pos, transform);
    }

    public void RemoveTaskItem(TaskItem item)
    {
        TaskItems.Remove(item);
    }

    public void RefreshDailyTask()
    {
        // The save list is cleared first, so the SetTaskData calls below refill it with new
        // records only.
        SingletonMono<GameCore>.Instance.TaskSaveDatas.Clear();
        while(TaskItems.Count>0)
        {
            // Each row is unregistered before it is destroyed, so progress events never reach a
            // destroyed row.
            SingletonMono<GameCore>.Instance.TaskUpdaters.Remove(TaskItems[0]);
            GameObject obj = TaskItems[0].gameObject;
            TaskItems.RemoveAt(0);
            Destroy(obj);
        }
        // The row list is empty at this point, so this call always hides the tip.
        HideTaskTip();
        DailyTaskData[] tasks = SingletonMono<DataManager>.Instance.GetDailyTasks();
        for (int i = 0; i < tasks.Length; ++i)
        {
            TaskItem item = Utils.CreateGameObject<TaskItem>(TaskItemPrefab, TaskParent, Vector3.zero);
            item.SetTaskData(tasks[i], this, true);
            TaskItems.Add(item);
        }
    }
}
