/// <summary>
/// Daily task reward: money, or the popularity (3001) or income (3002) buff.
/// </summary>
public enum RewardType
{
    Money,
    TmpBuff1,
    TmpBuff2
}
