/*
 * Checks the game's rules end to end. Each test boots the game with Start, then drives it through
 * Core calls or scripted UI commands passed to Run, such as click, drag, type and wait. It then
 * asserts on game state and on label text, and ends with NoErrors. Engine.Reset between two Start
 * calls simulates a restart that reloads the save. The HTTP test uses TestServer, which answers
 * fixed payloads on loopback, and TestServer.Until, which pumps engine frames while the background
 * requests finish.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

// The rules the features rest on.
public class RuleTests : GameTest
{
    [Fact]
    public void Rule_CsvTablesLoadEveryColumn()
    {
        // Loaded on a device whose locale writes decimals with a comma.
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        // With the separators swapped, culture-dependent float parsing would read "1.5" as 15,
        // because the dot becomes a group separator. Values such as ProfitIncome 1.5 and
        // Probability 0.08 below would then come out wrong.
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        try
        {
            Start();
        }
        finally
        {
            // Restored in finally so that a throw inside Start cannot leave the comma culture in
            // place for later tests.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }
        var data = DataManager.Instance;
        Assert.Equal(14, data.ItemList.Count);
        var ice = data.GetItemData(1071);
        Assert.Equal(("草莓冰淇淋", ItemType.IceCreame, 1, 30, 18, 2000, 30, 2, "酸甜清凉的草莓冰淇淋"),
            (ice.ItemName, ice.Type, ice.HideItem, ice.ItemSellPrice, ice.ItemPrice, ice.UnlockPrice, ice.UnlockPopularity, ice.AddPopularity, ice.ItemDes));
        Assert.Equal(ItemType.Sausage, data.GetItemData(1088).Type);

        // Facility IDs must load as the consecutive run 2001 to 2012 in file order. That is why
        // FacilityList[7] below is facility 2008.
        Assert.Equal(Enumerable.Range(2001, 12), data.FacilityList.Select(f => f.FacilityID));
        var arcade = data.FacilityList[7];
        Assert.Equal(new[] { "街机", "双人街机", "街机厅" }, arcade.FacilityName);
        Assert.Equal(new[] { 2000, 5000, 12000 }, arcade.ProfitMax);
        Assert.Equal(new[] { 1f, 1.5f, 2f }, arcade.ProfitIncome);
        // Columns within one row have different lengths: four UnlockShelf values here against
        // three ProfitMax values above. Each list column must be read to its own length.
        Assert.Equal(new[] { 500, 800, 1200, 2000 }, data.GetFacilityData(2001).UnlockShelf);
        Assert.Equal(new[] { 5, 12 }, data.GetFacilityData(2006).AddPopularity);

        // There is one achievement per AchievementType, in enum order. Other tests rely on this
        // when they index AchievementSaveDatas by position.
        Assert.Equal(Enum.GetValues<AchievementType>(), data.Achievements.Select(a => a.Type));
        var money = data.Achievements[0];
        // A three-level achievement carries one name, one description and one reward per level.
        Assert.Equal((3, 3, 3), (money.Name.Count, money.DesList.Count, money.Rewards.Count));
        Assert.Equal(new[] { 10000, 100000, 1000000 }, money.Conditions);
        var publicity = data.Achievements[2];
        // A single-level achievement: each list holds exactly one entry.
        Assert.Equal(("宣传大使", 10, 800), (publicity.Name.Single(), publicity.Conditions.Single(), publicity.Rewards.Single()));

        Assert.Equal(7, data.DailyTaskDatas.Count);
        var task = data.GetTaskData(4004);
        Assert.Equal((RewardType.TmpBuff2, 0.25f, TaskType.ADPublicize, 1), (task.RewardType, task.RewardCount, task.Type, task.TaskCount));
        // The daily draw yields five distinct tasks out of the seven loaded.
        Assert.Equal(5, data.GetDailyTasks().Distinct().Count());
        var buff = data.GetBuffData(3004);
        Assert.Equal((60, 50, 0f, "人气+50 持续60秒"), (buff.Time, buff.Popularity, buff.Income, buff.Des));
        Assert.Equal(0.25f, data.GetBuffData(3002).Income);
        Assert.Equal(new[] { 0.5f, 0.08f, 0.05f }, data.LotteryList.Select(l => l.Probability));
        Assert.Equal(0.8f, data.GetNPCData(8003).BuyProbability);
        NoErrors();
    }

    [Fact]
    public void Rule_SaveAndLoadKeepEveryList()
    {
        Start();
        Core.AddMoney(777);
        Core.UnlockItem(DataManager.Instance.GetItemData(1071));
        Core.UpdateStockItem(new StockItemData { ItemID = 1053, Type = ItemType.Toy, Count = 9 });
        Core.UpdateStockItem(new StockItemData { ItemID = 1071, Type = ItemType.IceCreame, Count = 4 });
        Core.ChangeStockItem(1002, 6);
        Core.UnlockGrid(2005, 7);
        Core.UpdateGridData(2002, new ShelfGridData { GridIndex = 1, ItemID = 1052, ItemCount = 3 });
        Core.OnUpgradeFacility(new FacilityLevelInfo { ID = 2006, Level = 1 });
        Core.UpdateSkinData(new FacilitySkinData { ID = 2006, Index = 1 });
        Core.SausageStock.Count = 12;
        Core.SausageSaveData.Count = 3;
        // Sends AddIncome 2005 with 45 to the floating-object parent, which creates a floating
        // income object. That object must survive the reload, as checked below.
        Run("send Canvas/FloatObjectParent AddIncome 2005 45");
        Core.SaveGame();
        var before = Saved();

        // Reset and a second Start reload everything from the save written above.
        Engine.Reset();
        Start();
        // Popularity is saved as 10 and rebuilt: 10 + two shelves (5 + 5) + skin 1 of 2006 (12).
        Assert.Equal("32", Label("Canvas/PopularityLabel"));
        // The 777 added on top of the starting money shows in long form with one decimal: 5777
        // becomes 5.8K.
        Assert.Equal("5.8K", Label("Canvas/MoneyLabel"));
        Assert.True(Find("Canvas/FloatObjectParent/FloatObject(Clone)[5]").activeSelf);
        Run("click Canvas/SausageButton");
        Assert.Equal("当前数量:3 烤肠库存:12", Labels("Canvas/SausagePanel", "CountLabel", "StockLabel"));
        Core.SaveGame();
        var after = Saved();
        // LastGameTime is stamped on every save, so it is zeroed on both sides. Any other field
        // that failed to round-trip then makes the two JSON strings differ.
        Assert.NotEqual(0, after.LastGameTime);
        before.LastGameTime = after.LastGameTime = 0;
        Assert.Equal(JsonUtility.ToJson(before), JsonUtility.ToJson(after));
        NoErrors();
    }

    // Callers change the stored entry and pass it back in; the count must be set, not added.
    [Theory]
    [InlineData(ItemType.Snack, 1046)]
    [InlineData(ItemType.Toy, 1051)]
    [InlineData(ItemType.IceCreame, 1071)]
    public void Rule_UpdateStockItemSetsTheCount(ItemType type, int id)
    {
        Start();
        Core.UpdateStockItem(new StockItemData { ItemID = id, Type = type, Count = 10 });
        // The entry fetched here is changed and passed back. Setting gives 10 + 20 = 30, whereas
        // adding would give 40.
        var entry = Core.GetStockData(type, id);
        entry.Count += 20;
        Core.UpdateStockItem(entry);
        Assert.Equal(30, Core.GetStockData(type, id).Count);
        // A count of zero removes the entry, so the lookup then returns null.
        Core.UpdateStockItem(new StockItemData { ItemID = id, Type = type, Count = 0 });
        Assert.Null(Core.GetStockData(type, id));
        // Sausage stock is not kept in these lists, so the update leaves no entry.
        Core.UpdateStockItem(new StockItemData { ItemID = 1088, Type = ItemType.Sausage, Count = 5 });
        Assert.Null(Core.GetStockData(ItemType.Sausage, 1088));
        NoErrors();
    }

    [Theory]
    [InlineData(2001)]
    [InlineData(2002)]
    [InlineData(2003)]
    [InlineData(2004)]
    [InlineData(2005)]
    public void Rule_GridUpdatesReachOnlyTheirFacilitysList(int facility)
    {
        Start();
        var lists = new Dictionary<int, List<ShelfGridData>>
        {
            [2001] = Core.ToyGrids, [2002] = Core.ToyGrids2, [2003] = Core.SnackGrids, [2004] = Core.SnackGrids2, [2005] = Core.IcecreamGrids,
        };
        // Only UnlockGrid sets Status. UpdateGridData writes the item fields but keeps Status:
        // grid 6 stays 1 despite Status 0 being passed, and grid 9 stays 0 despite Status 1. The
        // other four lists must stay all zero at both indexes.
        Core.UnlockGrid(facility, 6);
        Core.UpdateGridData(facility, new ShelfGridData { GridIndex = 6, ItemID = 1001, ItemCount = 4, Status = 0 });
        Core.UpdateGridData(facility, new ShelfGridData { GridIndex = 9, ItemID = 1002, ItemCount = 2, Status = 1 });
        foreach (var (id, list) in lists)
        {
            bool mine = id == facility;
            Assert.Equal((mine ? 1 : 0, mine ? 4 : 0), (list[6].Status, list[6].ItemCount));
            Assert.Equal((0, mine ? 1002 : 0), (list[9].Status, list[9].ItemID));
        }
        NoErrors();
    }

    [Fact]
    public void Rule_TaskAndAchievementProgressCountOnlyTheirOwnType()
    {
        Start(1, 4005, 4006);
        // The nine publicize counts move neither task, while the two lottery counts move both, so
        // both read 2.
        Core.UpgradeTask(TaskType.PublicizeCount, 9);
        Core.UpgradeTask(TaskType.LotteryCount, 2);
        Assert.Equal(new[] { 2, 2 }, Core.TaskSaveDatas.Select(t => t.Progress));
        // Progress 2 of 3 puts the bar at 0.667, and the finish button stays disabled until 3 is
        // reached.
        Assert.Equal(2 / 3f, Get<ProgressBar>(Tasks + "/ProgressBar").value, 5);
        Assert.False(Get<EButton>(Tasks + "/FininshButton").interactable);
        Core.UpgradeTask(TaskType.LotteryCount, 2);
        Run("click Canvas/TaskButton", $"click {Tasks}/FininshButton");
        // After the claim, this +1 reaches only the unclaimed task: the claimed one stays at 4 and
        // the other reaches 5.
        Core.UpgradeTask(TaskType.LotteryCount, 1);
        Assert.Equal(new[] { 4, 5 }, Core.TaskSaveDatas.Select(t => t.Progress));
        Assert.Equal(5400, Core.Money);

        // The lottery achievement climbs its three levels of running totals one claim at a time,
        // then stops counting.
        const string row = "Canvas/TaskPanel/AchievementParent/AchievementItem(Clone)[4]";
        int total = 0;
        foreach (int need in new[] { 5, 20, 50 })
        {
            // Each pass sits one short of the next running total, then the +1 reaches it and the
            // level is claimed. Worked through: +4 gives 4 then 5; +14 gives 19 then 20; +29 gives
            // 49 then 50.
            Core.UpgradeAchievement(AchievementType.LotteryCount, need - 1 - total);
            total = need;
            Assert.False(Get<EButton>(row + "/FinishButton").interactable);
            Core.UpgradeAchievement(AchievementType.LotteryCount, 1);
            Run($"click {row}/FinishButton");
        }
        // The three lottery levels pay 300, 1000 and 3000 on top of the 5400 held after the task
        // claim.
        Assert.Equal(5400 + 300 + 1000 + 3000, Core.Money);
        Assert.Equal("抽奖狂人 已完成", Labels(row, "AchievementName", "FinishButton/Text"));
        // After the last level the achievement reports Level 4, and extra counts leave Progress at
        // 50.
        Core.UpgradeAchievement(AchievementType.LotteryCount, 50);
        Assert.Equal((4, 50), (Core.AchievementSaveDatas[3].Level, Core.AchievementSaveDatas[3].Progress));
        // A loss of 200 appears as progress 200 on the second achievement and leaves the third at
        // 0.
        Core.AddMoney(-200);
        Assert.Equal((200, 0), (Core.AchievementSaveDatas[1].Progress, Core.AchievementSaveDatas[2].Progress));
        NoErrors();
    }

    [Fact]
    public void Rule_LotteryTenthDrawGivesAnItemOthersMayConsole()
    {
        Start();
        Core.AddMoney(20000);
        // A fixed seed makes the sequence of draw outcomes the same on every run.
        UnityEngine.Random.InitState(1);
        Run("click Canvas/LotteryButton");
        int consolations = 0;
        for (int draw = 1; draw <= 10; draw++)
        {
            int money = Core.Money, gained = Gained();
            Run("click Canvas/LotteryPanel/LotteryButton", "wait 2.1");
            // REWARD_COUNT climbs 2 to 10 over the first nine draws and returns to 1 on the tenth.
            Assert.Equal(draw == 10 ? 1 : draw + 1, PlayerPrefs.GetInt("REWARD_COUNT"));
            // A net loss of 500 marks a consolation draw, which adds nothing to Gained. The tenth
            // draw must never be one, and every other draw costs 1000 and adds exactly one.
            if (Core.Money == money - 500)
            {
                Assert.NotEqual(10, draw);
                Assert.Equal(gained, Gained());
                consolations++;
            }
            else
            {
                Assert.Equal((money - 1000, gained + 1), (Core.Money, Gained()));
            }
        }
        // With seed 1, the nine free-chance draws must include at least one consolation.
        Assert.InRange(consolations, 1, 9);
        // Each of the ten draws counts toward the lottery achievement.
        Assert.Equal(10, Core.AchievementSaveDatas[3].Progress);
        NoErrors();
    }

    [Fact]
    public void Rule_RepeatIceCreamFromTheLotteryAddsTwenty()
    {
        Start();
        Core.UnlockItem(DataManager.Instance.GetItemData(1071));
        Core.UpdateStockItem(new StockItemData { ItemID = 1071, Type = ItemType.IceCreame, Count = 10 });
        Run("click Canvas/LotteryButton");
        // Ad draws repeat until ice cream 1071 comes up, capped at 200 tries so a missing outcome
        // cannot hang the test.
        for (int i = 0; i < 200 && Core.GetStockData(ItemType.IceCreame, 1071).Count == 10; i++)
        {
            Run("click Canvas/LotteryPanel/ADButton");
        }
        // A repeat of an already unlocked ice cream adds 20 stock (10 to 30) instead of unlocking
        // it again. Ad draws leave the 5000 money untouched.
        Assert.Equal(30, Core.GetStockData(ItemType.IceCreame, 1071).Count);
        Assert.Single(Core.UnlockIcecreamItems);
        Assert.Equal(5000, Core.Money);
        NoErrors();
    }

    [Fact]
    public void Rule_BuffsExpireApartAndGiveBackWhatTheyAdded()
    {
        Start();
        // 3002 carries a 0.25 income bonus and a 20-second timer, as the 00:19 check at the end
        // shows.
        UIManager.Instance.AddBuff(DataManager.Instance.GetBuffData(3002));
        Run("wait 10");
        UIManager.Instance.AddBuff(DataManager.Instance.GetBuffData(3001));
        UIManager.Instance.AddBuff(DataManager.Instance.GetBuffData(3003));
        // Two popularity buffs add 20 on top of the base 20, so the label reads 40.
        Assert.Equal((20, 0.25f, "40"), (Core.TmpPopularity, Core.TmpProfit, Label("Canvas/PopularityLabel")));
        Assert.Equal(2, Children("Canvas/BuffManager/ItemParent"));
        // 20.5 seconds after 3002 started, only that buff has ended. Its 0.25 income is taken
        // back, while the popularity from the later buffs stays.
        Run("wait 10.5");
        Assert.Equal((20, 0f, 1), (Core.TmpPopularity, Core.TmpProfit, Children("Canvas/BuffManager/ItemParent")));
        Run("wait 10");
        // The later buffs have now run out as well, and popularity returns to the base 20.
        Assert.Equal((0, "20", 0), (Core.TmpPopularity, Label("Canvas/PopularityLabel"), Children("Canvas/BuffManager/ItemParent")));
        UIManager.Instance.AddBuff(DataManager.Instance.GetBuffData(3002));
        Run("wait 0.5");
        // 19.5 seconds remaining is shown as 00:19, so the display drops the fraction.
        Assert.Equal("00:19", Label("Canvas/BuffManager/ItemParent/BuffItem(Clone)/TimeLabel"));
        NoErrors();
    }

    [Fact]
    public void Rule_PutGoodsCountStaysWithinStock()
    {
        const string dialog = Shelf + "/GoodsDialog";
        Start();
        Core.ChangeStockItem(1004, 15);
        Run("click Canvas/ShelfButton[3]", $"drag {Shelf}/StockParent/StockItem(Clone) {Shelf}/Grids/ShelfGrid/Icon");
        var input = Get<InputField>(dialog + "/CountInput");
        // Typed values are clamped to the range 0 to the 15 in stock. Non-numeric text becomes 0.
        foreach (var (typed, shown) in new[] { ("7", "7"), ("99", "15"), ("-3", "0"), ("abc", "0"), ("15", "15") })
        {
            Run($"type {dialog}/CountInput {typed}");
            Assert.Equal(shown, input.text);
        }
        // Adding at the stock limit keeps 15.
        Run($"click {dialog}/AddButton");
        Assert.Equal("15", input.text);
        // Minus never goes below 0.
        Run($"type {dialog}/CountInput 1", $"click {dialog}/MinusButton", $"click {dialog}/MinusButton");
        Assert.Equal("0", input.text);
        Run($"click {dialog}/AddButton", $"click {dialog}/AddButton");
        Assert.Equal("2", input.text);
        // Closing resets the count to 0 and hides the dialog.
        Run($"click {dialog}/CloseButton");
        Assert.Equal("0", input.text);
        Assert.False(Find(dialog).activeSelf);
        NoErrors();
    }

    // Both overloads: long (one decimal for K, no T) and BigInteger (two decimals, T).
    [Theory]
    [InlineData(-5, "-5", "-5")]
    [InlineData(1000, "1.0K", "1.00K")]
    [InlineData(1_000_000, "1.00M", "1.00M")]
    [InlineData(2_500_000_000, "2.50B", "2.50B")]
    [InlineData(3_000_000_000_000, "3000.00B", "3.00T")]
    public void Rule_NumberAbbreviation(long value, string shortForm, string bigForm)
    {
        // The long overload has no T step: 3e12 stays in B as 3000.00B.
        Assert.Equal(shortForm, Utils.NumberAbbreviation(value));
        Assert.Equal(bigForm, Utils.NumberAbbreviation(new BigInteger(value)));
        NoErrors();
    }

    [Theory]
    [InlineData(59, "00:59")]
    [InlineData(60, "01:00")]
    [InlineData(3725, "01:02:05")]
    [InlineData(90000, "1:01:00:00")]
    public void Rule_SecondsTimeToStandardStr(int seconds, string shown)
    {
        // Under an hour the format is MM:SS, with hours it is HH:MM:SS, and days add a leading
        // field. 90000 seconds is 1 day plus 3600 seconds, so it shows 1:01:00:00.
        Assert.Equal(shown, Utils.SecondsTimeToStandardStr(seconds));
        NoErrors();
    }

    [Fact]
    public void Rule_CoroutineAssistantKeyedRepeatsRunOncePerKeyUntilStopped()
    {
        var assistant = CoroutineAssistant.Instance;
        int a = 0, b = 0, counted = 0;
        // A second repeat under key 5 is ignored, so a only ever counts by one and never by 100.
        assistant.StartCoroutineRepeat(1f, () => a++, 5);
        assistant.StartCoroutineRepeat(1f, () => a += 100, 5);
        assistant.StartCoroutineRepeat(0.5f, () => b++, 6);
        // This overload fires at most three times: counted reaches 3 by 3.1 seconds and stays
        // there.
        assistant.StartCoroutineRepeat(1f, 3, () => counted++);
        Engine.Advance(0.9f);
        Assert.Equal((0, 1, 0), (a, b, counted));
        // At 3.1 seconds the 1-second repeats have fired 3 times and the half-second repeat 6
        // times.
        Engine.Advance(2.2f);
        Assert.Equal((3, 6, 3), (a, b, counted));
        assistant.StopRepeatCoroutine(5);
        // Stopping a key that was never started has no effect on the others.
        assistant.StopRepeatCoroutine(42);
        Engine.Advance(2);
        Assert.Equal((3, 10, 3), (a, b, counted));
        // Once stopped, a key can be started again.
        assistant.StartCoroutineRepeat(1f, () => a++, 5);
        Engine.Advance(1.05f);
        Assert.Equal(4, a);
        NoErrors();
    }

    [Fact]
    public void Rule_HttpDownloadShowsProgressAndDropsAnOverlappingOne()
    {
        using var server = new TestServer();
        var text = new GameObject("Percent").AddComponent<Text>();
        var bar = new GameObject("Bar").AddComponent<Slider>();
        byte[] slow = null, overlapping = null, after = null;
        string failed = null;
        var http = UnityHttpHelper.Instance;
        http.UnityHTTPDownload(server.Url + "slow", d => slow = d, text, bar);
        // Started while the slow download is still running, this request is dropped, and its
        // callback never fires.
        http.UnityHTTPDownload(server.Url + "bytes", d => overlapping = d);
        // /slow sends 500 of its 1000 bytes and then waits, so progress stops at exactly half.
        TestServer.Until(() => bar.value >= 0.5f);
        Assert.Equal((0.5f, "50.00 %"), (bar.value, text.text));
        server.Gate.Release();
        TestServer.Until(() => slow != null);
        Assert.Equal(1000, slow.Length);
        // After the first download finishes, a new one is accepted.
        http.UnityHTTPDownload(server.Url + "bytes", d => after = d);
        // ClosedUrl has no listener, so the failed GET hands the callback an empty string.
        http.UnityHTTPGet(server.ClosedUrl, (string s) => failed = s);
        TestServer.Until(() => after != null && failed != null);
        Assert.Equal(TestServer.Bytes, after);
        Assert.Equal("", failed);
        Assert.Null(overlapping);
        NoErrors();
    }
}

// An HTTP server on a free loopback port: /text, /bytes, /echo (method, type and body) and
// /slow (half of 1000 bytes, the rest once Gate is released).
sealed class TestServer : IDisposable
{
    public static readonly byte[] Bytes = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
    /// <summary>
    /// Two separately probed ports: Url is served, and ClosedUrl is left with nothing listening.
    /// </summary>
    public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";
    public readonly string ClosedUrl = "http://127.0.0.1:" + FreePort() + "/";
    /// <summary>
    /// Starts at zero so that /slow holds its second half until Release is called.
    /// </summary>
    public readonly SemaphoreSlim Gate = new SemaphoreSlim(0);
    readonly HttpListener listener = new HttpListener();

    public TestServer()
    {
        listener.Prefixes.Add(Url);
        listener.Start();
        // Accepts requests in the background and answers each on its own task, so a waiting /slow
        // cannot block the others.
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                _ = Task.Run(() => Answer(context));
            }
        });
    }

    static int FreePort()
    {
        // Port 0 makes the system pick a free port, which is read and then released for the caller
        // to use.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    async Task Answer(HttpListenerContext context)
    {
        var request = context.Request;
        var response = context.Response;
        byte[] body = request.Url.AbsolutePath switch
        {
            "/text" => Encoding.UTF8.GetBytes("你好, shop"),
            "/echo" => Encoding.UTF8.GetBytes(request.HttpMethod + " " + request.ContentType + " "
                + new System.IO.StreamReader(request.InputStream).ReadToEnd()),
            "/slow" => new byte[1000],
            _ => Bytes,
        };
        // The full length is declared before writing, so the client knows the total is 1000 and
        // can report 50% after 500 bytes.
        response.ContentLength64 = body.Length;
        if (request.Url.AbsolutePath == "/slow")
        {
            await response.OutputStream.WriteAsync(body, 0, 500);
            // Flushed so that the first half reaches the client before the handler waits on Gate.
            await response.OutputStream.FlushAsync();
            await Gate.WaitAsync();
            await response.OutputStream.WriteAsync(body, 500, 500);
        }
        else
        {
            await response.OutputStream.WriteAsync(body);
        }
        response.Close();
    }

    // Runs frames until done (the requests run in the background), for at most ten seconds.
    public static void Until(Func<bool> done)
    {
        var watch = Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < 10000)
        {
            // Each frame lets the game process finished requests and fire their callbacks.
            Engine.Frame();
            Thread.Sleep(5);
        }
        // Checked once more so that a timeout fails with a message.
        Assert.True(done(), "timed out");
    }

    public void Dispose()
    {
        // Releases any /slow handler still waiting, so its task ends before the listener closes.
        Gate.Release(10);
        listener.Stop();
        listener.Close();
    }
}
