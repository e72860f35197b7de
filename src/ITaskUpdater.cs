/// <summary>
/// Receives task progress broadcast by GameCore.UpgradeTask.
/// </summary>
public interface ITaskUpdater
{
    void UpdateData(TaskType type, int count);
    void UpdateSellData(TaskType type, int targetId, int count);
}
