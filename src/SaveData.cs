/*
 * Serializable records for the save file, plus plain runtime records. SaveData gathers money,
 * popularity, unlocks, shelf and stock contents, task, achievement and facility progress,
 * per-shelf income and the last play time. ShelfMoney is shared with the income badges, whose live
 * totals fill ShelfMoneyList. BuffData is filled from the buff table by DataManager and is not
 * marked Serializable.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

//商店数据
[Serializable]
public class ShelfGridData
{
    public int Status;
    public int GridIndex;
    public int ItemID;
    public int ItemCount;
}

[Serializable]
public class FacilityLevelInfo
{
    public int ID;      // 设施ID

    public int Level;   // 等级
}

[Serializable]
public class StockItemData
{
    public int ItemID;

    public ItemType Type;

    public int Count;
}

[Serializable]
public class FacilitySkinData
{
    public int ID;      // 设施的ID

    public int Index;   // 皮肤下标
}

[Serializable]
public class TaskSaveData
{
    public int ID;
    public int Progress;
    public int Status;
}

[Serializable]
public class AchievementSaveData
{
    public int ID;

    public int Level;

    public int Progress;
}

/// <summary>
/// The same instances are held by FloatObject.Data, which keeps Money equal to the badge's
/// uncollected total.
/// </summary>
[Serializable]
public class ShelfMoney
{
    public int ID;

    public int Money;
}

/*
 * buff数据类
 */
public class BuffData
{
    public int ID;
    public string Name;
    public int Time;
    public int Popularity;
    public float Income;
    public string Des;
}

public class TmpProfit
{
    public float Time;

    public float Value;
}

public class TmpPopularity
{
    public float Time;

    public int Value;
}

[Serializable]

public class SausageData
{
    public int Count;
}

[Serializable]
public class ArcadeData
{
    public int TotalIncome;     // 总收益
}

/*
 * 保存数据类
 */
[Serializable]
public class SaveData
{
    public int Money;       //金钱

    public int Popularity;  //人气

    public List<int> UnlockSnacks;     //解锁的零食商品

    public List<int> UnlockToys;       //解锁的玩具商品

    public List<int> UnlockIcecream;   //解锁的冰淇淋商品

    public List<ShelfGridData> SnacksShelfGrids; // 右边的零食架

    public List<ShelfGridData> SnacksShelfGrids2; // 左边的零食架
    public List<ShelfGridData> ToyShelfGrids;    // 右边的玩具架

    public List<ShelfGridData> ToyShelfGrids2;    // 左边的玩具架

    public List<ShelfGridData> IcecreamShelfGrids;  // 冰淇淋机

    public List<StockItemData> StockSnackItems; //仓库的零食

    public List<StockItemData> StockToyItems; //仓库的玩具

    public List<StockItemData> StockIceCreamItems; // 仓库的冰淇淋

    public List<TaskSaveData> TaskSaveDatas; // 任务的保存数据

    public List<AchievementSaveData> AchievementSaveDatas; // 成就列表

    public List<FacilityLevelInfo> FacilityLevelInfos; // 设施等级信息

    public List<FacilitySkinData> FacilitySkinDatas; // 设施皮肤详细

    /// <summary>
    /// One entry per income badge, with IDs 2001–2005 and 2009, in the form
    /// FloatObjectParent.GetIncomeData returns.
    /// </summary>
    public List<ShelfMoney> ShelfMoneyList; // 楼层收入列表

    /// <summary>
    /// Null on a new SaveData until something assigns it.
    /// </summary>
    public StockItemData SausageStockData; // 香肠加工厂物品数据

    public SausageData SasuageSaveData; // 香肠数据

    public ArcadeData ArcadeSaveData; // 街机数据

    public long LastGameTime; //上次游戏时间
    public SaveData()
    {
        UnlockSnacks = new List<int>();

        UnlockToys = new List<int>();

        UnlockIcecream = new List<int>();

        SnacksShelfGrids = new List<ShelfGridData>();

        SnacksShelfGrids2 = new List<ShelfGridData>();

        ToyShelfGrids = new List<ShelfGridData>();

        ToyShelfGrids2 = new List<ShelfGridData>();

        IcecreamShelfGrids = new List<ShelfGridData>();

        StockSnackItems = new List<StockItemData>();

        StockToyItems = new List<StockItemData>();

        StockIceCreamItems = new List<StockItemData>();

        TaskSaveDatas = new List<TaskSaveData>();

        AchievementSaveDatas = new List<AchievementSaveData>();

        FacilityLevelInfos = new List<FacilityLevelInfo>();

        FacilitySkinDatas = new List<FacilitySkinData>();

        ShelfMoneyList = new List<ShelfMoney>();
    }
}
