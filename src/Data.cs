/*
 * Plain data records for items, lottery entries, facilities, NPCs, daily tasks and achievements.
 * FacilityData and Achievement hold parallel lists that their constructors create empty, so
 * loaders can append to them without null checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemData
{
    public int ItemID;
    public string ItemName;
    public ItemType Type;
    public int HideItem;
    public string ItemDes;
    public int ItemSellPrice;
    public int ItemPrice;
    public int UnlockPrice;
    public int UnlockPopularity;
    public int AddPopularity;
}

public class LotteryData{
    public int ID;
    public string Name;
    public float Probability;
}

public class FacilityData{
    public int FacilityID;
    public int Type;
    public List<string> FacilityName;
    public List<int> UnlockPrice;
    /// <summary>
    /// GameCore adds AddPopularity[skin index] for facilities that have a skin record and
    /// AddPopularity[level - 1] for facilities 2008 to 2012.
    /// </summary>
    public List<int> AddPopularity;
    public List<int> PopularityRequires;
    /// <summary>
    /// Summed into GameCore's per-minute income: the first seven facilities are indexed by skin
    /// index and the rest by level - 1.
    /// </summary>
    public List<int> AdditionalProfit;
    public List<float> ProfitIncome;
    /// <summary>
    /// GameCore caps stored arcade income at ProfitMax[level - 1] of the facility at list position
    /// 7, so level 1 reads entry 0.
    /// </summary>
    public List<int> ProfitMax;
    public List<int> UnlockShelf;
    public List<string> Description;

    public FacilityData(){
        FacilityName = new List<string>();
        UnlockPrice = new List<int>();
        AddPopularity = new List<int>();
        PopularityRequires = new List<int>();
        AdditionalProfit = new List<int>();
        ProfitIncome = new List<float>();
        UnlockShelf = new List<int>();
        ProfitMax = new List<int>();
        Description = new List<string>();
    }
}

public class NPCData
{
    public int NPCID;
    public string NPCName;
    public float Probability;
    public float BuyProbability;
}

public class DailyTaskData{
    public int TaskID;
    public string TaskName;
    public TaskType Type;
    public RewardType RewardType;
    public float RewardCount;
    public int SpecificID;
    public int TaskCount;
    public string TaskDescription;
}

public class Achievement{
    public int ID;
    public int Level;

    public List<string> Name;
    public List<string> DesList;
    public List<int> Rewards;
    public List<int> Conditions;
    public AchievementType Type;

    public Achievement(){
        Name = new List<string>();
        DesList = new List<string>();
        Rewards = new List<int>();
        Conditions = new List<int>();
    }
}
