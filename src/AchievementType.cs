/// <summary>
/// What an achievement counts.
/// </summary>
public enum AchievementType
{
    TotalIncome,
    TotalCost,
    PublicityCount,
    LotteryCount,
    SellSausag
}
