/// <summary>
/// What a daily task counts.
/// </summary>
public enum TaskType
{
    SellAmount,
    PublicizeCount,
    ADPublicize,
    LotteryCount
}
