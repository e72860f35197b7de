/*
 * Singleton holding the whole shop state: money, popularity, unlocked items, five shelf grid
 * lists, stock lists, facility levels and skins, tasks, achievements and arcade income. Init must
 * run first because it creates the empty collections. LoadGame then either restores them from a
 * JSON save in persistent data or seeds a new game. After that it recomputes per-minute income and
 * popularity, credits arcade income earned while away and starts a repeating CheckDailyTask call.
 * Once OnGameBeginning sets Gaming, Update adds arcade income every 5 seconds and saves every 2
 * seconds. Other components change the shared lists through the Update, Change and Unlock methods,
 * and SaveGame writes them back by reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameCore : SingletonMono<GameCore>
{
    /// <summary>
    /// LoadGame replaces this snapshot with the parsed file; SaveGame copies live state into it
    /// before writing.
    /// </summary>
    private SaveData GamingData;

    /// <summary>
    /// UnlockGrid and UpdateGridData pick a list by facility ID: 2001 ToyGrids, 2002 ToyGrids2,
    /// 2003 SnackGrids, 2004 SnackGrids2, 2005 IcecreamGrids.
    /// </summary>
    public List<ShelfGridData> SnackGrids;
    public List<ShelfGridData> SnackGrids2;
    public List<ShelfGridData> ToyGrids;
    public List<ShelfGridData> ToyGrids2;
    public List<ShelfGridData> IcecreamGrids;


    public List<StockItemData> SnacksStockItems;
    public List<StockItemData> ToysStockItems;
    public List<StockItemData> IceCreamStockItems;
    /// <summary>
    /// UpdateStockItem leaves Sausage entries alone, so this record changes only through direct
    /// access.
    /// </summary>
    public StockItemData SausageStock;
    


    public List<FacilitySkinData> FacilitySkinDatas;
    /// <summary>
    /// LoadGame, Update and CalculateMinutesIncome index this list by position alongside
    /// DataManager.FacilityList. The order must therefore stay 2001 upward, which puts 2008 at
    /// index 7.
    /// </summary>
    public List<FacilityLevelInfo> FacilityLevelInfos;
    public List<TaskSaveData> TaskSaveDatas;
    public List<ShelfMoney> ShelfMoneyList;
    public List<AchievementSaveData> AchievementSaveDatas;

    /// <summary>
    /// Other components register here; UpgradeTask and UpgradeAchievement pass each call to every
    /// entry.
    /// </summary>
    public List<ITaskUpdater> TaskUpdaters;
    public List<IAchievementUpdater> AchievementUpdaters;

    public SausageData SausageSaveData;
    public ArcadeData ArcadeSaveData;

    private List<TmpProfit> TmpProfits;
    private List<TmpPopularity> TmpPopularities;

    public bool Gaming { get; private set; }
    

    public int Money { get; private set; }
    public int Popularity { get; private set; }
    public int Days { get; private set; }


    public float AdditionalProfit { get; private set; }
    public float SnackProfit { get; private set; }
    public float RefrigerateProfit { get; private set; }
    public float ToyProfit { get; private set; }
    /// <summary>
    /// Running totals of temporary buff bonuses, changed by ChangeTmpProfit and ChangeTmpPopularity
    /// and kept apart from the base values.
    /// </summary>
    public float TmpProfit { get; private set; }
    public int TmpPopularity { get; private set; }

    public List<int> UnlockSnackItems { get; private set; }
    public List<int> UnlockToyItems { get; private set; }
    public List<int> UnlockIcecreamItems { get; private set; }

    private List<Transform> NPCPoints;

    /// <summary>
    /// Sum of facility AdditionalProfit values, rebuilt by CalculateMinutesIncome.
    /// </summary>
    private int MinuteIncome = 0;

    /// <summary>
    /// Time of the last save, restored only when a save file is read.
    /// </summary>
    private DateTime LastDateTime;
    private bool IsLoad;

    /// <summary>
    /// Countdowns in seconds that Update lowers by Time.deltaTime and resets to 2 and 5.
    /// </summary>
    private float SaveTimer = 2;
    private float ArcadeTimer = 5;

    /// <summary>
    /// Creates every collection empty so the new-game path and the mutators can append, and records
    /// the start time that CheckDailyTask compares against.
    /// </summary>
    public override void Init()
    {
        base.Init();
        GamingData = new SaveData();
        UnlockSnackItems = new List<int>();
        UnlockToyItems = new List<int>();
        UnlockIcecreamItems = new List<int>();
        SnackGrids = new List<ShelfGridData>();
        SnackGrids2 = new List<ShelfGridData>();
        ToyGrids = new List<ShelfGridData>();
        ToyGrids2 = new List<ShelfGridData>();
        IcecreamGrids = new List<ShelfGridData>();
        ToysStockItems = new List<StockItemData>();
        IceCreamStockItems = new List<StockItemData>();
        SnacksStockItems = new List<StockItemData>();
        SausageStock = new StockItemData();
        FacilityLevelInfos = new List<FacilityLevelInfo>();
        TaskSaveDatas = new List<TaskSaveData>();
        AchievementSaveDatas = new List<AchievementSaveData>();
        FacilitySkinDatas = new List<FacilitySkinData>();
        ShelfMoneyList = new List<ShelfMoney>();
        TmpProfits = new List<TmpProfit>();
        TmpPopularities = new List<TmpPopularity>();
        TaskUpdaters = new List<ITaskUpdater>();
        SausageSaveData = new SausageData();
        ArcadeSaveData = new ArcadeData();
        AchievementUpdaters = new List<IAchievementUpdater>();
        BeginGameTime = DateTime.Now;
    }

    public void LoadGame(){
        // The save lives at persistentDataPath/data.sav. When it exists, its lists replace the
        // ones created in Init outright.
        if (File.Exists(Application.persistentDataPath + ("/data.sav")))
        {
            StreamReader sr = new StreamReader(Application.persistentDataPath + "/data.sav");
            string data = sr.ReadToEnd();
            sr.Close();
            
            // After these assignments the live fields and GamingData point to the same list
            // objects, so changes made between saves are already in the snapshot.
            GamingData = JsonUtility.FromJson<SaveData>(data);
            Money = GamingData.Money;
            Popularity = GamingData.Popularity;

            UnlockSnackItems = GamingData.UnlockSnacks;
            UnlockToyItems = GamingData.UnlockToys;
            UnlockIcecreamItems = GamingData.UnlockIcecream;
            
            ToysStockItems = GamingData.StockToyItems;
            SnacksStockItems = GamingData.StockSnackItems;
            IceCreamStockItems = GamingData.StockIceCreamItems;
            
            SnackGrids = GamingData.SnacksShelfGrids;
            SnackGrids2 = GamingData.SnacksShelfGrids2;
            ToyGrids = GamingData.ToyShelfGrids;
            ToyGrids2 = GamingData.ToyShelfGrids2;
            IcecreamGrids = GamingData.IcecreamShelfGrids;

            FacilitySkinDatas = GamingData.FacilitySkinDatas;

            TaskSaveDatas = GamingData.TaskSaveDatas;
            AchievementSaveDatas = GamingData.AchievementSaveDatas;

            ShelfMoneyList = GamingData.ShelfMoneyList;

            FacilityLevelInfos = GamingData.FacilityLevelInfos;

            SausageSaveData = GamingData.SasuageSaveData;
            ArcadeSaveData = GamingData.ArcadeSaveData;
            SausageStock = GamingData.SausageStockData;

            // LastGameTime is the long produced by DateTime.ToBinary in SaveGame.
            LastDateTime = DateTime.FromBinary(GamingData.LastGameTime);

            IsLoad = true;
        }
        else
        {
            // New game: 5000 money and base popularity 10, then twelve facilities, 2001 to 2012,
            // of which only 2001 and 2003 start at level 1.
            Money = 5000;
            Popularity = 10;
            OnUnlockFacility(new FacilityLevelInfo { ID = 2001, Level = 1 });
            OnUnlockFacility(new FacilityLevelInfo { ID = 2002, Level = 0 });
            OnUnlockFacility(new FacilityLevelInfo { ID = 2003, Level = 1});
            OnUnlockFacility(new FacilityLevelInfo { ID = 2004, Level = 0});
            OnUnlockFacility(new FacilityLevelInfo { ID = 2005, Level = 0 });
            OnUnlockFacility(new FacilityLevelInfo { ID = 2006, Level = 0 });
            OnUnlockFacility(new FacilityLevelInfo { ID = 2007, Level = 0});
            OnUnlockFacility(new FacilityLevelInfo { ID = 2008, Level = 0 });
            OnUnlockFacility(new FacilityLevelInfo { ID = 2009, Level = 0 });
            OnUnlockFacility(new FacilityLevelInfo { ID = 2010, Level = 0 });
            OnUnlockFacility(new FacilityLevelInfo { ID = 2011, Level = 0 });
            OnUnlockFacility(new FacilityLevelInfo { ID = 2012, Level = 0 });

            

            // Skin records exist for 2001 to 2007 only, and CalculateMinutesIncome reads them by
            // positions 0 to 6.
            FacilitySkinDatas.Add(new FacilitySkinData { ID = 2001, Index = 0 });
            FacilitySkinDatas.Add(new FacilitySkinData { ID = 2002, Index = 0 });
            FacilitySkinDatas.Add(new FacilitySkinData { ID = 2003, Index = 0 });
            FacilitySkinDatas.Add(new FacilitySkinData { ID = 2004, Index = 0 });
            FacilitySkinDatas.Add(new FacilitySkinData { ID = 2005, Index = 0 });
            FacilitySkinDatas.Add(new FacilitySkinData { ID = 2006, Index = 0 });
            FacilitySkinDatas.Add(new FacilitySkinData { ID = 2007, Index = 0 });

            UnlockSnackItems.AddRange(new []{1001, 1002, 1003, 1004, 1005, 1088});
            UnlockToyItems.AddRange(new []{1051, 1052, 1053});

            // Each shelf list gets twelve grids, indexes 0 to 11. The first four start with Status
            // 1, the value UnlockGrid sets, and the other eight start at 0.
            for (int i = 0; i < 12; i++)
            {
                ShelfGridData snackGrid = new ShelfGridData();
                snackGrid.ItemCount = 0;
                snackGrid.Status = i < 4 ? 1 : 0;
                snackGrid.ItemID = 0;
                snackGrid.GridIndex = i;
                SnackGrids.Add(snackGrid);

                ShelfGridData toyGrid = new ShelfGridData();
                toyGrid.ItemCount = 0;
                toyGrid.Status = i < 4 ? 1 : 0;
                toyGrid.ItemID = 0;
                toyGrid.GridIndex = i;
                ToyGrids.Add(toyGrid);

                ShelfGridData icecreamGrid = new ShelfGridData();
                icecreamGrid.ItemCount = 0;
                icecreamGrid.Status = i < 4 ? 1 : 0;
                icecreamGrid.ItemID = 0;
                icecreamGrid.GridIndex = i;
                IcecreamGrids.Add(icecreamGrid);

                ShelfGridData snackGrid2 = new ShelfGridData();
                snackGrid2.ItemCount = 0;
                snackGrid2.Status = i < 4 ? 1 : 0;
                snackGrid2.ItemID = 0;
                snackGrid2.GridIndex = i;
                SnackGrids2.Add(snackGrid2);

                ShelfGridData toyGrid2 = new ShelfGridData();
                toyGrid2.ItemCount = 0;
                toyGrid2.Status = i < 4 ? 1 : 0;
                toyGrid2.ItemID = 0;
                toyGrid2.GridIndex = i;
                ToyGrids2.Add(toyGrid2);
            }

            // One record per achievement definition, starting at level 1 with no progress.
            foreach (Achievement achie in DataManager.Instance.Achievements)
            {
                AchievementSaveData data = new AchievementSaveData();
                data.ID = achie.ID;
                data.Level = 1;
                data.Progress = 0;
                AchievementSaveDatas.Add(data);
            }
        }
        // Runs on both paths. It refreshes the UI and recomputes income and popularity from the
        // loaded or seeded facilities, then schedules UIManager.LoadUIData through
        // StartCoroutineDelay with 0.3.
        UIManager.Instance.RefreshMoney();
        UIManager.Instance.RefreshPopularity();

        CalculateMinutesIncome();
        CalculatePopularity();
        StartCoroutineDelay(0.3f, UIManager.Instance.LoadUIData);

        if (IsLoad){
            Debug.Log(DateTime.Now.Day - LastDateTime.Day);
            // Comparing the Date parts clears daily task saves once the calendar day has changed,
            // even if fewer than 24 hours have passed.
            if (DateTime.Now.Date > LastDateTime.Date){
                TaskSaveDatas.Clear();
            }
        }

        // Offline arcade income is whole minutes since the last save times MinuteIncome, added to
        // the stored total and capped at ProfitMax. For example, 150 seconds away at 120 per
        // minute gives (int)2.5 = 2 minutes, which adds 240.
        if (FacilityLevelInfos[7].Level > 0){
            Debug.Log(LastDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            TimeSpan span = DateTime.Now - LastDateTime;
            Debug.Log(span.TotalSeconds);
            int income = (int)(span.TotalSeconds / 60) * MinuteIncome;
            ArcadeSaveData.TotalIncome += income;
            Debug.Log(income + "," + ArcadeSaveData.TotalIncome);
            ArcadeSaveData.TotalIncome = ArcadeSaveData.TotalIncome > DataManager.Instance.FacilityList[7].ProfitMax[FacilityLevelInfos[7].Level - 1] ? DataManager.Instance.FacilityList[7].ProfitMax[FacilityLevelInfos[7].Level - 1] : ArcadeSaveData.TotalIncome;
            mArcadePanel?.SetMoneyLabel(ArcadeSaveData.TotalIncome);
        }

        CoroutineAssistant.Instance.StartCoroutineRepeat(1f, CheckDailyTask, 99);
    }

    /// <summary>
    /// Copies the live references into GamingData, stamps the current time and overwrites data.sav
    /// with the JSON text.
    /// </summary>
    public void SaveGame(){
        GamingData.Money = Money;
        GamingData.Popularity = 10;
        GamingData.UnlockSnacks = UnlockSnackItems;
        GamingData.UnlockToys = UnlockToyItems;
        GamingData.UnlockIcecream = UnlockIcecreamItems;
        GamingData.SnacksShelfGrids = SnackGrids;
        GamingData.SnacksShelfGrids2 = SnackGrids2;
        GamingData.ToyShelfGrids = ToyGrids;
        GamingData.ToyShelfGrids2 = ToyGrids2;
        GamingData.IcecreamShelfGrids = IcecreamGrids;
        GamingData.StockToyItems = ToysStockItems;
        GamingData.StockSnackItems = SnacksStockItems;
        GamingData.StockIceCreamItems = IceCreamStockItems;
        GamingData.FacilitySkinDatas = FacilitySkinDatas;
        GamingData.TaskSaveDatas = TaskSaveDatas;
        GamingData.FacilityLevelInfos = FacilityLevelInfos;
        GamingData.AchievementSaveDatas = AchievementSaveDatas;
        GamingData.SasuageSaveData = SausageSaveData;
        GamingData.ArcadeSaveData = ArcadeSaveData;
        GamingData.SausageStockData = SausageStock;
        // Shelf money comes from UIManager.GetIncomeData, not from the ShelfMoneyList field.
        GamingData.ShelfMoneyList = UIManager.Instance.GetIncomeData();
        GamingData.LastGameTime = DateTime.Now.ToBinary();
        StreamWriter sw = new StreamWriter(Application.persistentDataPath + "/data.sav");
        sw.Write(JsonUtility.ToJson(GamingData));
        sw.Close();
    }

    /// <summary>
    /// May stay null; the null-conditional calls skip the label update when no panel has been set.
    /// </summary>
    ArcadePanel mArcadePanel;
    public void SetArcadePanel(ArcadePanel panel)
    {
        mArcadePanel = panel;
    }

    /// <summary>
    /// CheckDailyTask calls this panel without a null check, so one must be set before a date
    /// change is detected.
    /// </summary>
    TaskPanel mTaskPanel;
    public void SetTaskPanel(TaskPanel panel){
        mTaskPanel = panel;
    }

    public void OnGameBeginning(){
        Gaming = true;
    }

    /// <summary>
    /// Money is not bounded. Positive amounts count toward TotalIncome, and negative ones count
    /// toward TotalCost as their absolute value. Zero only refreshes the UI.
    /// </summary>
    public void AddMoney(int count)
    {
        Money += count;
        UIManager.Instance.RefreshMoney();
        if (count > 0)
        {
            UpgradeAchievement(AchievementType.TotalIncome, count);
        }
        else if (count < 0)
        {
            UpgradeAchievement(AchievementType.TotalCost, Math.Abs(count));
        }
    }

    /// <summary>
    /// Passes type and count to each registered ITaskUpdater in list order.
    /// </summary>
    public void UpgradeTask(TaskType type, int count)
    {
        foreach (ITaskUpdater updater  in TaskUpdaters)
        {
            updater.UpdateData(type, count);
        }
    }

    public void UpgradeAchievement(AchievementType type, int count)
    {
        foreach (IAchievementUpdater up in AchievementUpdaters)
        {
            up.UpdateData(type, count);
        }
    }

    /// <summary>
    /// Rebuilds popularity from base 10, leaving TmpPopularity separate. Skinned facilities above
    /// level 0 add AddPopularity at their skin index, and 2008 to 2012 add it at level - 1. For
    /// example, 2001 at skin 0 with AddPopularity[0]=5, plus 2008 at level 2 with
    /// AddPopularity[1]=3, gives 18. Every ID involved needs a level entry, because the lookup
    /// result is used directly.
    /// </summary>
    public void CalculatePopularity(){
        Popularity = 10;
        foreach (FacilitySkinData skin in FacilitySkinDatas){
            if (GetFacilityLevelInfo(skin.ID).Level > 0){
                FacilityData data = DataManager.Instance.GetFacilityData(skin.ID);
                Popularity += data.AddPopularity[skin.Index];
            }
        }

        for (int i = 2008; i <= 2012; i++){
            FacilityLevelInfo info = GetFacilityLevelInfo(i);
            if (info.Level > 0)
            {
                FacilityData data = DataManager.Instance.GetFacilityData(info.ID);
                Popularity += data.AddPopularity[info.Level - 1];
            }
        }
        UIManager.Instance.RefreshPopularity();
    }

    /// <summary>
    /// Appends without checking for duplicates; types other than snack, toy and ice cream are
    /// ignored.
    /// </summary>
    public void UnlockItem(ItemData data){
        switch (data.Type)
        {
            case ItemType.Snack:
            UnlockSnackItems.Add(data.ItemID);
            break;
            case ItemType.Toy:
            UnlockToyItems.Add(data.ItemID);
            break;
            case ItemType.IceCreame:
            UnlockIcecreamItems.Add(data.ItemID);
            break;
        }
    }

    /// <summary>
    /// Sets Status 1 on the first grid with that index in the list mapped to facilityId. Other
    /// facility IDs and unknown indexes change nothing.
    /// </summary>
    public void UnlockGrid(int facilityId, int gridIndex){
        switch (facilityId){
            case 2001:
            foreach (ShelfGridData data in ToyGrids)
            {
                if (data.GridIndex == gridIndex)
                {
                    data.Status = 1;
                    break;
                }
            }
            break;
            case 2002:
            foreach (ShelfGridData data in ToyGrids2)
            {
                if (data.GridIndex == gridIndex)
                {
                    data.Status = 1;
                    break;
                }
            }
            break;
            case 2003:
            foreach (ShelfGridData data in SnackGrids)
            {
                if (data.GridIndex == gridIndex)
                {
                    data.Status = 1;
                    break;
                }
            }
            break;
            case 2004:
            foreach (ShelfGridData data in SnackGrids2)
            {
                if (data.GridIndex == gridIndex)
                {
                    data.Status = 1;
                    break;
                }
            }
            break;
            case 2005:
            foreach (ShelfGridData data in IcecreamGrids)
            {
                if (data.GridIndex == gridIndex)
                {
                    data.Status = 1;
                    break;
                }
            }
            break;
        }
    }

    /// <summary>
    /// Copies only ItemID and ItemCount onto the first grid whose index matches; the stored Status
    /// is left as is.
    /// </summary>
    public void UpdateGridData(int facilityId, ShelfGridData data){
        switch (facilityId)
        {
            case 2001:
                foreach (ShelfGridData data1 in ToyGrids){
                    if (data1.GridIndex == data.GridIndex){
                        data1.ItemID = data.ItemID;
                        data1.ItemCount = data.ItemCount;
                        break;
                    }
                }
                break;
            case 2002:
                foreach (ShelfGridData data1 in ToyGrids2)
                {
                    if (data1.GridIndex == data.GridIndex)
                    {
                        data1.ItemID = data.ItemID;
                        data1.ItemCount = data.ItemCount;
                        break;
                    }
                }
                break;
            case 2003:
                foreach (ShelfGridData data1 in SnackGrids)
                {
                    if (data1.GridIndex == data.GridIndex)
                    {
                        data1.ItemID = data.ItemID;
                        data1.ItemCount = data.ItemCount;
                        break;
                    }
                }
                break;
            case 2004:
                foreach (ShelfGridData data1 in SnackGrids2)
                {
                    if (data1.GridIndex == data.GridIndex)
                    {
                        data1.ItemID = data.ItemID;
                        data1.ItemCount = data.ItemCount;
                        break;
                    }
                }
                break;
            case 2005:
                foreach (ShelfGridData data1 in IcecreamGrids)
                {
                    if (data1.GridIndex == data.GridIndex)
                    {
                        data1.ItemID = data.ItemID;
                        data1.ItemCount = data.ItemCount;
                        break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// An existing entry's count is set to the passed count, for snacks, toys and ice cream alike.
    /// A count at or below zero removes the entry. An unknown item is appended as the passed object
    /// itself, and Sausage does nothing.
    /// </summary>
    public void UpdateStockItem(StockItemData data){
        switch (data.Type){
            case ItemType.Snack:
            for (int i = 0; i < SnacksStockItems.Count; i++){
                if (SnacksStockItems[i].ItemID == data.ItemID){
                    SnacksStockItems[i].Count = data.Count;
                    Debug.Log(SnacksStockItems[i].Count);
                    if (SnacksStockItems[i].Count <= 0){
                        SnacksStockItems.RemoveAt(i);
                    }
                    // Returning right after the first match means RemoveAt inside the loop never
                    // shifts an element that still needs checking.
                    return;
                }
            }
            // A new entry is appended even when its Count is zero or below; only existing matches
            // are removed.
            SnacksStockItems.Add(data);
            break;
            case ItemType.Toy:
            for (int i = 0; i < ToysStockItems.Count; i++){
                if (ToysStockItems[i].ItemID == data.ItemID){
                    ToysStockItems[i].Count = data.Count;
                    if (ToysStockItems[i].Count <= 0){
                        ToysStockItems.RemoveAt(i);
                    }
                    return;
                }
            }
            ToysStockItems.Add(data);
            break;
            case ItemType.IceCreame:
            for (int i = 0; i < IceCreamStockItems.Count; i++){
                if (IceCreamStockItems[i].ItemID == data.ItemID){
                    IceCreamStockItems[i].Count = data.Count;
                    if (IceCreamStockItems[i].Count <= 0)
                    {
                        IceCreamStockItems.RemoveAt(i);
                    }
                    return;
                }
            }
            IceCreamStockItems.Add(data);
            break;
            case ItemType.Sausage:
            
            break;
        }
    }

    /// <summary>
    /// Skips only when IsUnlockFacility finds the ID at a level above zero. In a new game every ID
    /// is new, so all twelve are appended in order.
    /// </summary>
    public void OnUnlockFacility(FacilityLevelInfo info){
        if (IsUnlockFacility(info.ID)) return;
        FacilityLevelInfos.Add(info);
    }

    /// <summary>
    /// Updates every entry with the ID, not just the first; unknown IDs are ignored. UpdateSkinData
    /// below works the same way.
    /// </summary>
    public void UpdateAchievement(AchievementSaveData saveData){
        foreach (AchievementSaveData data in AchievementSaveDatas){
            if (data.ID == saveData.ID){
                data.Level = saveData.Level;
                data.Progress = saveData.Progress;
            }
        }
    }

    public void UpdateSkinData(FacilitySkinData data){
        foreach (FacilitySkinData skinData in FacilitySkinDatas){
            if (skinData.ID == data.ID){
                skinData.Index = data.Index;
            }
        }
    }

    /// <summary>
    /// Returns the stored object, so callers can change it in place; returns null when the ID is
    /// absent.
    /// </summary>
    public FacilitySkinData GetSkinData(int id){
        foreach (FacilitySkinData data in FacilitySkinDatas)
        {
            if (data.ID == id){
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// Replaces the whole entry at the matching position. A task that is not already listed is not
    /// added.
    /// </summary>
    public void UpdateTaskSave(TaskSaveData data){
        for (int i = 0; i < TaskSaveDatas.Count; i++){
            if (TaskSaveDatas[i].ID == data.ID){
                TaskSaveDatas[i] = data;
                break;
            }
        }
    }

    /// <summary>
    /// Only a level above 0 counts; a listed level-0 facility or a missing ID gives false.
    /// </summary>
    public bool IsUnlockFacility(int id){
        foreach (FacilityLevelInfo info in FacilityLevelInfos){
            if (info.ID == id){
                return info.Level > 0;
            }
        }
        return false;
    }

    public void CalculateProfit(){
    }

    /// <summary>
    /// The first seven facilities earn by skin index and the rest by level - 1. The three lists are
    /// matched by position, so they must share order. For example, 2001 at skin 0 with
    /// AdditionalProfit[0]=20, plus 2008 at level 1 with AdditionalProfit[0]=60, gives 80.
    /// </summary>
    public void CalculateMinutesIncome(){
        MinuteIncome = 0;
        for (int i = 0; i < 7; i++){
            if (FacilityLevelInfos[i].Level > 0){
                MinuteIncome += DataManager.Instance.FacilityList[i].AdditionalProfit[FacilitySkinDatas[i].Index];
            }
        }

        for (int i = 7; i < DataManager.Instance.FacilityList.Count; i++){
            if (FacilityLevelInfos[i].Level > 0){
                MinuteIncome += DataManager.Instance.FacilityList[i].AdditionalProfit[FacilityLevelInfos[i].Level - 1];
            }
        }
    }

    /// <summary>
    /// Returns the stored object, or null for an unknown ID.
    /// </summary>
    public FacilityLevelInfo GetFacilityLevelInfo(int id){
        foreach (FacilityLevelInfo info in FacilityLevelInfos){
            if (info.ID == id)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// Changes only Level on the first match; an ID not yet listed is not added.
    /// </summary>
    public void OnUpgradeFacility(FacilityLevelInfo info){
        foreach (FacilityLevelInfo item in FacilityLevelInfos){
            if (item.ID == info.ID)
            {
                item.Level = info.Level;
                break;
            }
        }
    }

    /// <summary>
    /// Adds a signed change to a snack entry only and removes the entry at zero or below. With no
    /// entry, only a positive count creates one. For example, 3 for an absent ID adds Count 3, and
    /// a later -3 removes it.
    /// </summary>
    public void ChangeStockItem(int id, int count){
        for (int i = 0; i < SnacksStockItems.Count; i++){
            if (SnacksStockItems[i].ItemID == id){
                SnacksStockItems[i].Count += count;
                if (SnacksStockItems[i].Count <= 0){
                    SnacksStockItems.RemoveAt(i);
                }
                return;
            }
        }
        if (count > 0){
            StockItemData data = new StockItemData();
            data.ItemID = id;
            data.Count = count;
            SnacksStockItems.Add(data);
        }
    }

    /// <summary>
    /// Returns the live entry or null; Sausage and other types always give null.
    /// </summary>
    public StockItemData GetStockData(ItemType type, int id){
        switch (type){
            case ItemType.Snack:
            foreach (StockItemData data in SnacksStockItems){
                if (data.ItemID == id){
                    return data;
                }
            }
            return null;
            case ItemType.Toy:
            foreach (StockItemData data in ToysStockItems)
            {
                if (data.ItemID == id)
                {
                    return data;
                }
            }
            return null;
            case ItemType.IceCreame:
            foreach (StockItemData data in IceCreamStockItems)
            {
                if (data.ItemID == id)
                {
                    return data;
                }
            }
            return null;
            default:
            return null;
        }
    }

    /// <summary>
    /// Unlike ChangeTmpPopularity, this does not refresh the UI.
    /// </summary>
    public void ChangeTmpProfit(float v){
        TmpProfit += v;
    }

    public void ChangeTmpPopularity(int t){
        TmpPopularity += t;
        UIManager.Instance.RefreshPopularity();
    }

    public void RemoveTmpProfit(TmpProfit t){
        if (TmpProfits.Count > 0){
            // Walking backwards keeps the remaining indexes valid after RemoveAt. Entries whose
            // Time is at or below zero are dropped and their Value is subtracted from TmpProfit.
            for (int i = TmpProfits.Count - 1; i >= 0; i--){
                if (TmpProfits[i].Time <= 0){
                    TmpProfit -= TmpProfits[i].Value;
                    TmpProfits.RemoveAt(i);
                }
            }
        }
    }

    private void Update()
    {
        // Nothing ticks until OnGameBeginning sets Gaming.
        if (Gaming){
            ArcadeTimer -= Time.deltaTime;
            if (ArcadeTimer <= 0){
                ArcadeTimer = 5;
                if (FacilityLevelInfos[7].Level > 0){
                    // Integer division by 12 gives a 5-second share, so 125 per minute adds 10
                    // each tick and drops the remainder of 5. The result is then clamped to
                    // ProfitMax[level - 1].
                    ArcadeSaveData.TotalIncome += MinuteIncome / 12;
                    if (ArcadeSaveData.TotalIncome >= DataManager.Instance.FacilityList[7].ProfitMax[FacilityLevelInfos[7].Level - 1])
                    {
                        ArcadeSaveData.TotalIncome = DataManager.Instance.FacilityList[7].ProfitMax[FacilityLevelInfos[7].Level - 1];
                    }
                    mArcadePanel?.SetMoneyLabel(ArcadeSaveData.TotalIncome);
                }
            }
            SaveTimer -= Time.deltaTime;
            if (SaveTimer <= 0)
            {
                // Resetting to 2 instead of adding drops any overshoot, so saves come at least 2
                // seconds apart.
                SaveTimer = 2;
                SaveGame();
            }
        }
    }

    /// <summary>
    /// Set in Init and on each day change; it is compared by date only.
    /// </summary>
    DateTime BeginGameTime;
    private void CheckDailyTask(){
        // A new calendar day refreshes the daily task panel once and moves the marker to now, so
        // later checks that day do nothing.
        if (DateTime.Now.Date > BeginGameTime.Date){
            BeginGameTime = DateTime.Now;
            mTaskPanel.RefreshDailyTask();
        }
    }
}
