using UnityEngine;

/// <summary>
/// One row of facility upgrade values; the shown loaders never fill this type, and
/// GetFacilityUpgradeData returns the first row whose FacilityID matches, whatever its Level.
/// </summary>
public class FacilityUpgradeInfo
{
    public int FacilityID;  // 升级的设施ID

    public int Level;       // 等级

    public int Price;       // 升级花费

    public int RequirePopularity;   // 需求人气

    public int Profit;      // 升级加成

    public float SellProfit; // 每秒收入

    public int MaxProfit;   // 最大容量
}
