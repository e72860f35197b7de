/*
 * Loads the game's static tables from comma-separated text assets under Resources/Datas once,
 * during Init, into public lists, and serves lookups and a random daily-task draw from them. Each
 * loader splits its file into lines on '\n' and each line on ',', then parses columns by fixed
 * position into a new record. Every line is parsed as data, so the files need no header row and no
 * blank trailing line. Multi-level columns pack one value per level, separated by '|'.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class DataManager : SingletonMono<DataManager>
{
    /// <summary>
    /// The setters are private, so only the loaders fill these lists; other code can still modify
    /// the returned lists in place.
    /// </summary>
    public List<ItemData> ItemList { get; private set; }
    public List<LotteryData> LotteryList { get; private set; }
    public List<FacilityData> FacilityList { get; private set; }
   
    public List<FacilityUpgradeInfo> FacilityUpgradeInfos { get; private set; }
    public List<NPCData> NPCDatas { get; private set; }

    public List<DailyTaskData> DailyTaskDatas { get; private set; }
    public List<Achievement> Achievements { get; private set; }

    public List<BuffData> BuffDatas { get; private set; }
    
    public override void Init()
    {
        base.Init();
        ItemList = new List<ItemData>();
        LotteryList = new List<LotteryData>();
        FacilityList = new List<FacilityData>();
        FacilityUpgradeInfos = new List<FacilityUpgradeInfo>();
        NPCDatas = new List<NPCData>();
        DailyTaskDatas = new List<DailyTaskData>();
        Achievements = new List<Achievement>();
        BuffDatas = new List<BuffData>();

        // Any missing asset or malformed row makes its loader throw, which stops Init before the
        // remaining tables load.
        LoadItemData();
        LoadLotteryInfo();
        LoadNPCData();
        LoadFacilityData();
        LoadAchievementData();
        LoadTaskData();
        LoadBuffData();

        // Releases assets no longer referenced, including the text assets just parsed.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// This and the other getters scan their list in order and return the first record whose ID
    /// matches, or null when none does.
    /// </summary>
    public ItemData GetItemData(int id)
    {
        foreach (ItemData data in ItemList)
        {
            if (data.ItemID == id)
                return data;
        }
        return null;
    }

    public FacilityData GetFacilityData(int id)
    {
        foreach (FacilityData data in FacilityList)
        {
            if (data.FacilityID == id)
                return data;
        }
        return null;
    }

    public FacilityUpgradeInfo GetFacilityUpgradeData(int id)
    {
        foreach (FacilityUpgradeInfo data in FacilityUpgradeInfos)
        {
            if (data.FacilityID == id)
                return data;
        }
        return null;
    }

    private void LoadItemData()
    {
        TextAsset csv = Resources.Load<TextAsset>("Datas/Items");
        // A file ending in a newline yields an empty last entry whose int.Parse throws
        // FormatException. With CRLF line endings the last column keeps a trailing '\r'. That is
        // harmless for numbers but stays in text such as ItemDes.
        string[] text = csv.text.Split('\n');
        foreach (string data in text)
        {
            // Text columns cannot contain commas, because that would shift every later column.
            string[] lineDatas = data.Split(',');

            ItemData itemData = new ItemData();
            itemData.ItemID = int.Parse(lineDatas[0]);
            itemData.ItemName = lineDatas[1];
            // The int is narrowed to short before the enum cast; any value outside the short range
            // wraps.
            itemData.Type = (ItemType)(short)int.Parse(lineDatas[2]);
            itemData.HideItem = int.Parse(lineDatas[3]);
            itemData.ItemSellPrice = int.Parse(lineDatas[4]);
            itemData.ItemPrice = int.Parse(lineDatas[5]);
            itemData.UnlockPrice = int.Parse(lineDatas[6]);
            itemData.UnlockPopularity = int.Parse(lineDatas[7]);
            itemData.AddPopularity = int.Parse(lineDatas[8]);
            itemData.ItemDes = lineDatas[9];
            ItemList.Add(itemData);
        }
    }

    private void LoadLotteryInfo()
    {
        TextAsset csv = Resources.Load<TextAsset>("Datas/Lottery");
        string[] text = csv.text.Split('\n');

        foreach (string data in text)
        {
            string[] lineDatas = data.Split(',');
            LotteryData lotteryData = new LotteryData();

            lotteryData.ID = int.Parse(lineDatas[0]);
            lotteryData.Name = lineDatas[1];
            // InvariantCulture makes "0.25" parse as 0.25 even on devices whose locale uses a
            // decimal comma.
            lotteryData.Probability = float.Parse(lineDatas[2], CultureInfo.InvariantCulture);

            LotteryList.Add(lotteryData);
        }
    }

    private void LoadNPCData()
    {
        TextAsset csv = Resources.Load<TextAsset>("Datas/NPC");
        string[] text = csv.text.Split('\n');

        foreach (string data in text)
        {
            string[] lineDatas = data.Split(',');
            NPCData npcData = new NPCData();

            npcData.NPCID = int.Parse(lineDatas[0]);
            npcData.NPCName = lineDatas[1];
            npcData.Probability = float.Parse(lineDatas[2], CultureInfo.InvariantCulture);
            npcData.BuyProbability = float.Parse(lineDatas[3], CultureInfo.InvariantCulture);

            NPCDatas.Add(npcData);
        }
    }

    private void LoadFacilityData()
    {
        TextAsset csv = Resources.Load<TextAsset>("Datas/Facility");
        string[] text = csv.text.Split('\n');
        foreach (string data in text)
        {
            string[] lineDatas = data.Split(',');
            FacilityData facilityData = new FacilityData();
            facilityData.FacilityID = int.Parse(lineDatas[0]);
            // Column 1 stays a plain int rather than an enum.
            facilityData.Type = int.Parse(lineDatas[1]);

            // Facility columns hold one value per level separated by '|', for example
            // "100|300|900" gives three unlock prices; all columns should have the same number of
            // levels.
            // FacilityName and the other lists must be created by FacilityData's constructor,
            // since they are added to here.
            facilityData.FacilityName.AddRange(lineDatas[2].Split('|'));

            string[] unlockPrices = lineDatas[3].Split('|');
            for(int i = 0;i<unlockPrices.Length;i++)
            {
                facilityData.UnlockPrice.Add(int.Parse(unlockPrices[i]));
            }
            string[] addPopularities = lineDatas[4].Split('|');
            for (int i = 0; i < addPopularities.Length; i++)
            {
                facilityData.AddPopularity.Add(int.Parse(addPopularities[i]));
            }
            string[] popularityRequires = lineDatas[5].Split('|');
            for (int i = 0; i < popularityRequires.Length; i++)
            {
                facilityData.PopularityRequires.Add(int.Parse(popularityRequires[i]));
            }
            string[] additionalProfits = lineDatas[6].Split('|');
            for (int i = 0; i < additionalProfits.Length; i++)
            {
                facilityData.AdditionalProfit.Add(int.Parse(additionalProfits[i]));
            }
            string[] profitIncomes = lineDatas[7].Split('|');
            for (int i = 0; i < profitIncomes.Length; i++)
            {
                // ProfitIncome is the only per-level list parsed as float, again with the
                // invariant culture.
                facilityData.ProfitIncome.Add(float.Parse(profitIncomes[i], CultureInfo.InvariantCulture));
            }
            string[] profitMaxes = lineDatas[8].Split('|');
            for (int i = 0; i < profitMaxes.Length; i++)
            {
                facilityData.ProfitMax.Add(int.Parse(profitMaxes[i]));
            }
            string[] unlockShelves = lineDatas[9].Split('|');
            for (int i = 0; i < unlockShelves.Length; i++)
            {
                facilityData.UnlockShelf.Add(int.Parse(unlockShelves[i]));
            }

            // Descriptions therefore cannot contain '|' or ','.
            facilityData.Description.AddRange(lineDatas[10].Split('|'));

            FacilityList.Add(facilityData);
        }
    }

    private void LoadTaskData()
    {
        TextAsset csv = Resources.Load<TextAsset>("Datas/TaskData");
        string[] text = csv.text.Split('\n');

        foreach (string data in text)
        {
            string[] lineDatas = data.Split(',');
            DailyTaskData taskData = new DailyTaskData();
            taskData.TaskID = int.Parse(lineDatas[0]);
            taskData.TaskName = lineDatas[1];
            taskData.TaskDescription = lineDatas[2];
            taskData.RewardType = (RewardType)int.Parse(lineDatas[3]);
            taskData.RewardCount = float.Parse(lineDatas[4], CultureInfo.InvariantCulture);
            taskData.Type = (TaskType)int.Parse(lineDatas[5]);
            taskData.SpecificID = int.Parse(lineDatas[6]);
            taskData.TaskCount = int.Parse(lineDatas[7]);

            DailyTaskDatas.Add(taskData);
        }
    }

    /// <summary>
    /// When Level is above 1, columns 2, 4, 5 and 6 hold one '|'-separated value per level;
    /// otherwise each is kept as a single value. For example, Level 3 with conditions "10|50|100"
    /// gives Conditions [10, 50, 100]. A Level of 1 with "10|50" throws in int.Parse.
    /// </summary>
    private void LoadAchievementData()
    {
        TextAsset csv = Resources.Load<TextAsset>("Datas/AchievementData");

        string[] text = csv.text.Split('\n');
        foreach (string data in text)
        {
            // Name, Conditions, Rewards and DesList are appended to here, so Achievement must
            // create them itself.
            Achievement achievement = new Achievement();
            string[] lineData = data.Split(',');

            achievement.ID = int.Parse(lineData[0]);
            achievement.Level = int.Parse(lineData[1]);
            if(achievement.Level>1)
            {
                achievement.Name.AddRange(lineData[2].Split('|'));
            }
            else
                achievement.Name.Add(lineData[2]);

            // The enum cast does not check that the value is defined in AchievementType.
            achievement.Type = (AchievementType)int.Parse(lineData[3]);

            if (achievement.Level > 1)
            {
                string[] strs = lineData[4].Split('|');
                for (int i = 0; i < strs.Length; i++)
                {
                    achievement.Conditions.Add(int.Parse(strs[i]));
                }
            }
            else achievement.Conditions.Add(int.Parse(lineData[4]));

            if (achievement.Level > 1)
            {
                string[] strs = lineData[5].Split('|');
                for (int i=0;i<strs.Length;i++)
                {
                    achievement.Rewards.Add(int.Parse(strs[i]));
                }
            }
            else achievement.Rewards.Add(int.Parse(lineData[5]));

            if (achievement.Level > 1)
            {
                achievement.DesList.AddRange(lineData[6].Split('|'));
            }
            else achievement.DesList.Add(lineData[6]);

            Achievements.Add(achievement);
        }
    }

    /// <summary>
    /// Public, and it appends rather than replaces: a second call adds a second copy of every row.
    /// GetBuffData still returns the first copy.
    /// </summary>
    public void LoadBuffData()
    {
        TextAsset csv = Resources.Load<TextAsset>("Datas/Buff");
        string[] text = csv.text.Split('\n');
        foreach (string data in text)
        {
            string[] lineDatas = data.Split(',');

            BuffData buffData = new BuffData();
            buffData.ID = int.Parse(lineDatas[0]);
            buffData.Name = lineDatas[1];
            buffData.Time = int.Parse(lineDatas[2]);
            buffData.Popularity = int.Parse(lineDatas[3]);
            buffData.Income = float.Parse(lineDatas[4], CultureInfo.InvariantCulture);
            buffData.Des = lineDatas[5];
            BuffDatas.Add(buffData);
        }
    }

    /// <summary>
    /// Draws five distinct tasks by sampling a copy without replacement, leaving DailyTaskDatas
    /// untouched. With 8 tasks, the first index comes from 0..7, the next from 0..6, and so on.
    /// With fewer than five tasks, the draw reaches an empty list and list[0] throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public DailyTaskData[] GetDailyTasks()
    {
        List<DailyTaskData> list = new List<DailyTaskData>();
        list.AddRange(DailyTaskDatas);
        DailyTaskData[] temp = new DailyTaskData[5];
        for(int i= 0;i<5;i++)
        {
            // UnityEngine.Random.Range with int arguments excludes the maximum, so the index is
            // always valid for a non-empty list.
            int index = Random.Range(0, list.Count);
            temp[i] = list[index];
            list.RemoveAt(index);
        }
        return temp;
    }

    public DailyTaskData GetTaskData(int id)
    {
        foreach(DailyTaskData data in DailyTaskDatas)
        {
            if (data.TaskID == id)
                return data;
        }
        return null;
    }

    public BuffData GetBuffData(int id)
    {
        foreach (BuffData data in BuffDatas)
        {
            if (data.ID == id)
                return data;
        }
        return null;
    }

    public NPCData GetNPCData(int id)
    {
        foreach (NPCData data in NPCDatas)
        {
            if (data.NPCID == id)
                return data;
        }
        return null;
    }
}
