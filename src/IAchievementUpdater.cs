/// <summary>
/// Receives achievement progress broadcast by GameCore.UpgradeAchievement.
/// </summary>
public interface IAchievementUpdater
{
    void UpdateData(AchievementType type, int count);
}
