/*
 * Exercises the game end to end: a test starts it through GameTest's helpers, drives it with text
 * commands passed to Run (click, toggle, slide, drag, type, press, release, enter, send, wait),
 * then checks labels, Core state, the saved file and the captured Log. Engine.Reset followed by
 * Start relaunches against the same Dir, so the second run reads whatever the first wrote, whether
 * a save or PlayerPrefs. Tests that look for "[audio]" or "[gdt]" lines clear Log's builder first,
 * so earlier output cannot satisfy them. Run returns the results of its sends, one per line, and
 * every test ends with NoErrors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;

// One test a feature of the game, each through the host's scene and start.
public class FeatureTests : GameTest
{
    [Fact]
    public void NewGameIsSeededAndAutosaved()
    {
        Start(0.5f);
        // Money begins at 5000. The same one-decimal K format turns 6500 into 6.5K further down.
        Assert.Equal("5.0K", Label("Canvas/MoneyLabel"));
        Assert.Equal("20", Label("Canvas/PopularityLabel"));
        Assert.Equal(new[] { 1001, 1002, 1003, 1004, 1005, 1088 }, Core.UnlockSnackItems);
        Assert.Equal(5, Core.TaskSaveDatas.Count);
        Assert.Equal(5, Children("Canvas/TaskPanel/TaskParent"));
        // Nothing is on disk right after start. The file that Saved reads below only exists once
        // the two-second wait has passed.
        Assert.False(File.Exists(Path.Combine(Dir, "data.sav")));

        // 5000 + 1500 = 6500 is the amount the save must hold.
        Run("send GameCore AddMoney 1500", "wait 2");
        var save = Saved();
        Assert.Equal(6500, save.Money);
        // Twelve facilities, IDs 2001 to 2012, are saved in order. Of the first five, only the
        // first and third start at level 1.
        Assert.Equal(Enumerable.Range(2001, 12), save.FacilityLevelInfos.Select(f => f.ID));
        Assert.Equal(new[] { 1, 0, 1, 0, 0 }, save.FacilityLevelInfos.Take(5).Select(f => f.Level));
        Assert.Equal(4, save.SnacksShelfGrids.Count(g => g.Status == 1));
        Assert.Equal(5, save.AchievementSaveDatas.Count);
        Assert.Equal(6, save.ShelfMoneyList.Count);
        Assert.Equal("6.5K", Label("Canvas/MoneyLabel"));
        NoErrors();
    }

    [Fact]
    public void ContinueRestoresTheSaveAndPaysArcadeOfflineIncome()
    {
        Start();
        // Level 1 on 2008 starts the arcade's income. The grid, money and task changes must
        // outlive the relaunch, and the two-second wait lets them be saved.
        Core.OnUpgradeFacility(new FacilityLevelInfo { ID = 2008, Level = 1 });
        Core.AddMoney(1234);
        Core.SnackGrids[0].ItemID = 1002;
        Core.SnackGrids[0].ItemCount = 7;
        Core.TaskSaveDatas[0].Progress = 2;
        Run("wait 2");

        // Ten and a half minutes away at 50 a minute (two shelves and the arcade).
        Engine.Reset();
        // Moving LastGameTime back makes the next Start count the time away. The arcade's 500
        // matches ten whole minutes at 50, not 525. Money is not paid and stays at 5000 + 1234 =
        // 6234.
        var last = DateTime.Now.AddMinutes(-10.5);
        var save = Saved();
        save.LastGameTime = last.ToBinary();
        Save(save);
        Start();
        Assert.Equal(6234, Core.Money);
        Assert.Equal("6.2K", Label("Canvas/MoneyLabel"));
        Assert.Equal(500, Core.ArcadeSaveData.TotalIncome);
        Assert.Equal("500", Label("Canvas/ArcadePanel/MoneyLabel"));
        // Task progress is kept only when the last play fell on the same calendar day, so just
        // after midnight the expected value is 0.
        Assert.Equal(last.Date == DateTime.Now.Date ? 2 : 0, Core.TaskSaveDatas[0].Progress);
        // Opening the shelf shows the restored snack slot with its count of 7.
        Run("click Canvas/ShelfButton[3]");
        Assert.Equal("下架(7)", Label(Shelf + "/Grids/ShelfGrid/EventButton/Text"));

        // A day later: the day's tasks are new and the arcade is full.
        Engine.Reset();
        save = Saved();
        // A day away would come to 1440 × 50 = 72000, but the arcade stops at its cap of 2000. The
        // day change also replaces all five tasks with fresh ones at zero.
        save.LastGameTime = DateTime.Now.AddDays(-1).ToBinary();
        Save(save);
        Start();
        Assert.Equal(5, Core.TaskSaveDatas.Count);
        Assert.All(Core.TaskSaveDatas, t => Assert.Equal(0, t.Progress));
        Assert.Equal(5, Children("Canvas/TaskPanel/TaskParent"));
        Assert.Equal(2000, Core.ArcadeSaveData.TotalIncome);
        NoErrors();
    }

    [Fact]
    public void SettingsSwitchMusicSoundAndNotchAndPersist()
    {
        Start();
        // Turning music off sets the camera's music volume to 0. A notch of 40 lowers the top bar
        // by 40 units.
        Run("click Canvas/SettingButton", "toggle Canvas/SettingPanel/MusicSwitch",
            "toggle Canvas/SettingPanel/SoundSwitch", "slide Canvas/SettingPanel/NotchSlider 40");
        Assert.Equal(0, Get<AudioSource>("Main Camera").volume);
        Assert.Equal(-40, Get<RectTransform>("Canvas/TopBar").anchoredPosition.y);
        // Collecting a coin plays a sound when sound is on, so with the log just cleared any
        // "[audio]" line would have to come from this collection.
        Log.GetStringBuilder().Clear();
        Run("click Canvas/SettingPanel/CloseButton", "send Canvas/FloatObjectParent AddIncome 2004 700",
            "enter Canvas/FloatObjectParent/FloatObject(Clone)[4]");
        Assert.DoesNotContain("[audio]", Log.ToString());

        // After the relaunch, both switches, the static sound flag and the slider are read back
        // from the stored settings. Switching music on again restores volume 1.
        Engine.Reset();
        Start();
        Assert.False(Get<Switch>("Canvas/SettingPanel/MusicSwitch").isOn);
        Assert.False(Get<Switch>("Canvas/SettingPanel/SoundSwitch").isOn);
        Assert.False(SettingPanel.ENABLE_SOUND);
        Assert.Equal(0, Get<AudioSource>("Main Camera").volume);
        Assert.Equal(40, Get<Slider>("Canvas/SettingPanel/NotchSlider").value);
        Assert.Equal(-40, Get<RectTransform>("Canvas/TopBar").anchoredPosition.y);
        Run("click Canvas/SettingButton", "toggle Canvas/SettingPanel/MusicSwitch");
        Assert.Equal(1, Get<AudioSource>("Main Camera").volume);
        NoErrors();
    }

    [Fact]
    public void PublicityFreeBoostCoolsDownAdBoostStacksInterstitialShows()
    {
        Start();
        // Popularity starts at 20. The free boost adds 20, closes the panel and counts one
        // publicity for the achievement at index 2.
        Run("click Canvas/PublicityButton", "click Canvas/PublicityPanel/NormalButton");
        Assert.Equal("40", Label("Canvas/PopularityLabel"));
        Assert.False(Find("Canvas/PublicityPanel").activeSelf);
        Assert.Equal(1, Core.AchievementSaveDatas[2].Progress);
        // A second free boost straight away is refused, so TmpPopularity stays 20.
        Run("click Canvas/PublicityButton", "click Canvas/PublicityPanel/NormalButton");
        Assert.Equal(20, Core.TmpPopularity);
        // The ad boost stacks on top: 20 + 20 + 50 = 90.
        Run("click Canvas/PublicityPanel/ADButton");
        Assert.Equal("90", Label("Canvas/PopularityLabel"));
        // After 21 seconds the free boost is accepted again, as the achievement count of 2 shows.
        Run("wait 21", "click Canvas/PublicityButton", "click Canvas/PublicityPanel/NormalButton");
        Assert.Equal(70, Core.TmpPopularity);
        Assert.Equal(2, Core.AchievementSaveDatas[2].Progress);

        // An opening shows a loaded interstitial one time in twenty; closing it loads the next.
        Log.GetStringBuilder().Clear();
        // With one chance in twenty per opening, 400 openings that all miss have a probability of
        // 0.95^400, about 1.2e-9. The loop therefore ends by finding the line.
        for (int i = 0; i < 400 && !Log.ToString().Contains("Interstitial"); i++)
        {
            Run("click Canvas/PublicityButton", "click Canvas/PublicityPanel/CloseButton");
        }
        // Exactly one Show followed by one LoadAd: the ad was shown once and the next one loaded
        // on closing, which leaves InterstitialADLoaded true.
        Assert.Equal("[gdt] UnifiedInterstitialAd.Show\n[gdt] UnifiedInterstitialAd.LoadAd",
            string.Join("\n", Log.ToString().Split('\n').Where(l => l.StartsWith("[gdt]")).Select(l => l.Trim())));
        Assert.True(ADManager.InterstitialADLoaded);
        NoErrors();
    }

    [Fact]
    public void BuffTimerStacksAndShowsItsDescriptionWhilePressed()
    {
        const string item = "Canvas/BuffManager/ItemParent/BuffItem(Clone)";
        Start();
        var buff = DataManager.Instance.GetBuffData(3002);
        UIManager.Instance.AddBuff(buff);
        // The buff adds 0.25 profit for 20 s. After 5.5 s, 14.5 s remain, shown truncated as
        // 00:14.
        Run("wait 5.5");
        Assert.Equal(0.25f, Core.TmpProfit);
        Assert.Equal("00:14", Label(item + "/TimeLabel"));
        Assert.Equal(31.2f, Get<Image>(item + "/BuffIcon").rectTransform.sizeDelta.y, 3);
        // Adding the same buff again extends its time instead of adding a row or more profit. 14.5
        // + 20 = 34.5, and one second later 33.5 is shown as 00:33.
        UIManager.Instance.AddBuff(buff);
        Run("wait 1");
        Assert.Equal("00:33", Label(item + "/TimeLabel"));
        Assert.Equal(1, Children("Canvas/BuffManager/ItemParent"));
        Assert.Equal(0.25f, Core.TmpProfit);

        Run("press " + item);
        Assert.True(Find(item + "/DesLabel").activeSelf);
        Assert.Equal("收益+25% 持续20秒", Label(item + "/DesLabel"));
        Run("release " + item);
        Assert.False(Find(item + "/DesLabel").activeSelf);
        // 34 s is longer than the 33.5 left, so the row is gone and profit falls back to 0.
        Run("wait 34");
        Assert.Equal(0, Children("Canvas/BuffManager/ItemParent"));
        Assert.Equal(0, Core.TmpProfit);
        NoErrors();
    }

    [Fact]
    public void TipBarShowsQueuedMessagesInTurnThenHides()
    {
        Start();
        UIManager.Instance.AddTipMessage("甲");
        UIManager.Instance.AddTipMessage("乙");
        Run("wait 0.5");
        UIManager.Instance.AddTipMessage("丙");
        var shown = new List<string>();
        // The loop steps one frame at a time for at most 300 frames while the bar is up, recording
        // each new non-empty text once. The list thus gives the order of display, and the third
        // message, queued while the first was showing, still comes last.
        for (int i = 0; i < 300 && Find("Canvas/TipBar").activeSelf; i++)
        {
            Engine.Frame();
            string text = Label("Canvas/TipBar/MsgLabel");
            if (text != "" && (shown.Count == 0 || shown[^1] != text))
            {
                shown.Add(text);
            }
        }
        Assert.Equal(new[] { "甲", "乙", "丙" }, shown);
        Assert.False(Find("Canvas/TipBar").activeSelf);
        Assert.Equal(0, Find("Canvas/TipBar").transform.localScale.y);
        // Each message shown plays sound 1 once.
        Assert.Equal(3, Log.ToString().Split('\n').Count(l => l.Trim() == "[audio] 1"));
        NoErrors();
    }

    [Fact]
    public void MessageBoxRunsItsCallbackOrGivesMoney()
    {
        Start();
        // An ad message with no callback pays 100000 when AD is pressed: 5000 + 100000 = 105.0K,
        // and the box closes.
        Run("send Canvas/MessagePanel SetADMessage 支持一下", "click Canvas/MessagePanel/ADButton");
        Assert.Equal("105.0K", Label("Canvas/MoneyLabel"));
        Assert.False(Find("Canvas/MessagePanel").activeSelf);

        int calls = 0;
        UIManager.Instance.SetMessage("看广告?", () => calls++);
        Assert.Equal("看广告?", Label("Canvas/MessagePanel/ContentText"));
        // Confirm closes the box. Re-enabling it and pressing AD then neither runs the callback
        // nor pays, as calls and Money show.
        Run("click Canvas/MessagePanel/ConfirmButton", "send Canvas/MessagePanel Enable", "click Canvas/MessagePanel/ADButton");
        Assert.Equal(0, calls);
        UIManager.Instance.SetMessage("再看?", () => calls++);
        // With a callback set, AD runs the callback instead of paying, so Money stays 105000.
        Run("click Canvas/MessagePanel/ADButton");
        Assert.Equal(1, calls);
        Assert.Equal(105000, Core.Money);
        NoErrors();
    }

    [Fact]
    public void LotteryPaidTenthDrawThenFreeDrawsWhenShortOfMoney()
    {
        Start();
        // A draw made with REWARD_COUNT at 10 leaves it stored as 1 in PlayerPrefs.json.
        PlayerPrefs.SetInt("REWARD_COUNT", 10);
        Run("click Canvas/LotteryButton");
        Assert.Equal("价格:1000", Label("Canvas/LotteryPanel/PriceLabel"));
        // Two quick clicks cost only one price, 5000 − 1000 = 4000, because the second lands while
        // the first draw is running.
        Run("click Canvas/LotteryPanel/LotteryButton", "click Canvas/LotteryPanel/LotteryButton");
        Assert.Equal(4000, Core.Money);
        // Once the 2.1 s draw is over, the unlocked items go from six to seven and nothing more is
        // charged.
        Run("wait 2.1");
        Assert.Equal(4000, Core.Money);
        Assert.Equal(7, Gained());
        Assert.True(Find("Canvas/LotteryPanel/RewardDialog").activeSelf);
        // The new item is either a seventh snack or the first ice cream, and the dialog must
        // describe whichever it was.
        int id = Core.UnlockSnackItems.Count == 7 ? Core.UnlockSnackItems[6] : Core.UnlockIcecreamItems[0];
        Assert.Equal(DataManager.Instance.GetItemData(id).ItemDes, Label("Canvas/LotteryPanel/RewardDialog/ItemDes"));
        Assert.Contains("\"REWARD_COUNT\": 1", File.ReadAllText(Path.Combine(Dir, "PlayerPrefs.json")));
        Run("click Canvas/LotteryPanel/RewardDialog/DialogButton");
        Assert.False(Find("Canvas/LotteryPanel/RewardDialog").activeSelf);

        // The 500 left is below the 1000 price, so the draw button offers an ad instead.
        Core.AddMoney(-3500);
        Run("click Canvas/LotteryPanel/LotteryButton");
        Assert.Equal("金钱不足!\n是否观看广告免费抽奖?", Label("Canvas/MessagePanel/ContentText"));
        // The two ad presses bring two free draws: 9 items, Money still 500, and three draws in
        // all for the lottery achievement.
        Run("click Canvas/MessagePanel/ADButton", "click Canvas/LotteryPanel/ADButton");
        Assert.Equal(500, Core.Money);
        Assert.Equal(9, Gained());
        Assert.Equal(3, Core.AchievementSaveDatas[3].Progress);
        // Closing takes effect after a short delay, which the 0.6 s wait covers.
        Run("click Canvas/LotteryPanel/CloseButton", "wait 0.6");
        Assert.False(Find("Canvas/LotteryPanel").activeSelf);
        NoErrors();
    }

    [Fact]
    public void CollectionListsUnlockedItemsAndShowsDetail()
    {
        Start();
        Run("click Canvas/RecordButton");
        // At start, six snacks and three toys are unlocked and no ice cream.
        Assert.Equal(6, Children("Canvas/RecordPanel/SnackItemParent"));
        Assert.Equal(3, Children("Canvas/RecordPanel/ToyItemParent"));
        Assert.Equal(0, Children("Canvas/RecordPanel/IceCreamParent"));
        Run("click Canvas/RecordPanel/ToyItemParent/RecordItem(Clone)[3]/EventButton");
        Assert.Equal("毛绒熊 软萌可爱的毛绒小熊", Labels("Canvas/RecordPanel/DetailPanel", "NameLabel", "DesLabel"));
        Assert.Equal(new Vector2(135, 108), Get<Image>("Canvas/RecordPanel/DetailPanel/ItemImg").rectTransform.sizeDelta);
        Run("click Canvas/RecordPanel/DetailPanel/SelfButton");
        Assert.False(Find("Canvas/RecordPanel/DetailPanel").activeSelf);

        // Unlocking 1071 shows an ice cream row only once the panel is reopened. Its icon sprite
        // is named after the item ID.
        Core.UnlockItem(DataManager.Instance.GetItemData(1071));
        Run("click Canvas/RecordPanel/CloseButton", "click Canvas/RecordButton",
            "click Canvas/RecordPanel/IceCreamParent/RecordItem(Clone)/EventButton");
        Assert.Equal("草莓冰淇淋", Label("Canvas/RecordPanel/DetailPanel/NameLabel"));
        Assert.Equal("1071", Get<Image>("Canvas/RecordPanel/IceCreamParent/RecordItem(Clone)/ItemIcon").sprite.name);
        NoErrors();
    }

    [Fact]
    public void ShelfUnlockDragPutAndTakeOff()
    {
        const string grids = Shelf + "/Grids/ShelfGrid";
        Start();
        Core.ChangeStockItem(1001, 15);
        Run("click Canvas/ShelfButton[3]");
        Assert.Equal(1, Children(Shelf + "/StockParent"));
        // The fifth slot is locked and shows its unlock price of 500.
        Assert.Equal("500", Label(grids + "[5]/PriceLabel"));
        // Dropping stock on the locked slot opens nothing. Dropping it on the first slot opens the
        // goods dialog.
        Run($"drag {Shelf}/StockParent/StockItem(Clone) {grids}[5]/Icon");
        Assert.False(Find(Shelf + "/GoodsDialog").activeSelf);
        Run($"drag {Shelf}/StockParent/StockItem(Clone) {grids}/Icon");
        Assert.True(Find(Shelf + "/GoodsDialog").activeSelf);
        Assert.Equal("薯片 售价:15 库存:15", Labels(Shelf + "/GoodsDialog", "NameLabel", "PriceLabel", "StockLabel"));
        // Putting with no count typed puts nothing, and the dialog stays open.
        Run($"click {Shelf}/GoodsDialog/PutButton");
        Assert.Equal((0, true), (Core.SnackGrids[0].ItemID, Find(Shelf + "/GoodsDialog").activeSelf));
        // Typing 10 puts 10 of the 15 in stock, leaving 5 and still one stock row.
        Run($"type {Shelf}/GoodsDialog/CountInput 10", $"click {Shelf}/GoodsDialog/PutButton");
        Assert.Equal((1001, 10), (Core.SnackGrids[0].ItemID, Core.SnackGrids[0].ItemCount));
        Assert.Equal(5, Core.GetStockData(ItemType.Snack, 1001).Count);
        Assert.Equal(1, Children(Shelf + "/StockParent"));
        Assert.Equal("下架(10)", Label(grids + "/EventButton/Text"));
        Assert.Equal("1001", Get<Image>(grids + "/Icon").sprite.name);

        // Unlocking costs the shown 500: 5000 − 500 = 4500.
        Run($"click {grids}[5]/Lock/UnlockButton");
        Assert.Equal(4500, Core.Money);
        Assert.Equal(1, Core.SnackGrids[4].Status);
        Assert.False(Find(grids + "[5]/Lock").activeSelf);

        // Taken off, the slot's goods join the stock already there.
        Core.ChangeStockItem(1001, 5);
        // The 5 + 5 in stock plus the 10 taken off make 20. The slot goes back to empty, with its
        // icon sprite named 0000.
        Run($"click {grids}/EventButton");
        Assert.Equal(20, Core.GetStockData(ItemType.Snack, 1001).Count);
        Assert.Equal((0, 0), (Core.SnackGrids[0].ItemID, Core.SnackGrids[0].ItemCount));
        Assert.Equal(1, Children(Shelf + "/StockParent"));
        Assert.Equal("0000", Get<Image>(grids + "/Icon").sprite.name);
        NoErrors();
    }

    [Fact]
    public void SellingTakesFromTheSlotAndAddsShelfIncome()
    {
        Start();
        // The slot's contents are saved during the wait and reloaded by the relaunch.
        Core.SnackGrids[1].ItemID = 1003;
        Core.SnackGrids[1].ItemCount = 2;
        Run("wait 2");
        Engine.Reset();
        Start();
        // Two sales succeed. After that, both an empty slot and item 0 give False.
        Assert.Equal("True", Run($"send {Shelf} OnSell 1003"));
        Run("click Canvas/ShelfButton[3]");
        Assert.Equal("下架(1)", Label(Shelf + "/Grids/ShelfGrid[2]/EventButton/Text"));
        Assert.Equal("True", Run($"send {Shelf} OnSell 1003"));
        Assert.Equal("False\nFalse", Run($"send {Shelf} OnSell 1003", $"send {Shelf} OnSell 0"));
        Assert.Equal((0, 0), (Core.SnackGrids[1].ItemID, Core.SnackGrids[1].ItemCount));
        Run("wait 0.1");
        Assert.False(Find(Shelf + "/Grids/ShelfGrid[2]/EventButton").activeSelf);
        Assert.True(Find("Canvas/FloatObjectParent/FloatObject(Clone)[3]").activeSelf);
        // Sales go to the shelf's income, 50 for the two, and not to Money, which stays 5000. The
        // slot's button hides and its coin appears.
        Assert.Equal(50, UIManager.Instance.GetIncomeData().Single(m => m.ID == 2003).Money);
        Assert.Equal(5000, Core.Money);
        NoErrors();
    }

    [Fact]
    public void CollectingShelfIncomePaysAndCountsForTasks()
    {
        const string coin = "Canvas/FloatObjectParent/FloatObject(Clone)[4]";
        Start(1, 4001);
        // Two incomes for 2004 add up on one coin: 700 + 500 = 1200, shown as 1.2K.
        Run("send Canvas/FloatObjectParent AddIncome 2004 700", "send Canvas/FloatObjectParent AddIncome 2004 500");
        Assert.True(Find(coin).activeSelf);
        Assert.Equal("1.2K", Label(coin + "/MoneyLabel"));
        // Entering the coin pays it out (5000 + 1200 = 6.2K) and empties the fourth income entry.
        // The 1200 also counts toward the first task and the first achievement.
        Run("enter " + coin);
        Assert.Equal("6.2K", Label("Canvas/MoneyLabel"));
        Assert.False(Find(coin).activeSelf);
        Assert.Equal(0, UIManager.Instance.GetIncomeData()[3].Money);
        Assert.Equal("+1.2K", Label("Canvas/FloatObjectParent/FloatText(Clone)/Label"));
        Assert.Contains("[audio] 8", Log.ToString());
        Assert.Equal(1200, Core.TaskSaveDatas[0].Progress);
        Assert.Equal("完成", Label(Tasks + "/FininshButton/Text"));
        Assert.Equal(1200, Core.AchievementSaveDatas[0].Progress);
        // Both floating objects are removed within 2 s.
        Run("wait 2");
        Assert.Null(Commands.Find("Canvas/FloatObjectParent/FloatText(Clone)"));
        Assert.Null(Commands.Find("Canvas/FloatObjectParent/FloatMoney(Clone)"));
        NoErrors();
    }

    [Fact]
    public void SausageGrillRoastsSellsAndGrantsByAd()
    {
        const string grill = "Canvas/SausagePanel";
        Start();
        Core.SausageStock.Count = 8;
        // Roasting does not take stock at once: both roasts wait in line while stock stays at 8.
        Run("click Canvas/SausageButton", $"click {grill}/RoastButton", $"click {grill}/RoastButton");
        Assert.Equal("当前数量:0 烤肠库存:8 正在烤制:2", Labels(grill, "CountLabel", "StockLabel", "RoastLabel"));
        // Roasts finish one at a time, about every 5 s, each moving one sausage from stock to
        // ready.
        Run("wait 5.1");
        Assert.Equal("当前数量:1 烤肠库存:7 正在烤制:1", Labels(grill, "CountLabel", "StockLabel", "RoastLabel"));
        Run("wait 5");
        Assert.Equal("当前数量:2 烤肠库存:6 正在烤制:0", Labels(grill, "CountLabel", "StockLabel", "RoastLabel"));

        // Selling one leaves 1 ready and adds 20 to the sixth income entry.
        Assert.Equal("True", Run($"send {grill} OnSell"));
        Assert.Equal(1, Core.SausageSaveData.Count);
        Assert.Equal(20, UIManager.Instance.GetIncomeData()[5].Money);
        Assert.Equal(1, Core.AchievementSaveDatas[4].Progress);
        // After the ad, roasting uses up the remaining 6 in stock within 1.1 s: 1 + 6 = 7. That
        // count survives the relaunch.
        Run($"click {grill}/ADButton");
        Run($"click {grill}/RoastButton", "wait 1.1");
        Assert.Equal("当前数量:7 烤肠库存:0 正在烤制:0", Labels(grill, "CountLabel", "StockLabel", "RoastLabel"));
        Run("wait 2");
        Engine.Reset();
        Start();
        Run("click Canvas/SausageButton");
        Assert.Equal("当前数量:7", Label(grill + "/CountLabel"));
        NoErrors();
    }

    [Fact]
    public void DailyTasksProgressPayAndRenew()
    {
        Start(1, 4002, 4004, 4005);
        Assert.Equal("奖励金钱:300", Label(Tasks + "/Reward"));
        Assert.Equal("奖励收益Buff:25.0 %收益,持续20秒", Label(Tasks + "[2]/Reward"));
        // The ad boost completes the second task and lights the task panel's tip image.
        Run("click Canvas/TaskButton", "click Canvas/PublicityButton", "click Canvas/PublicityPanel/ADButton");
        Assert.Equal("完成", Label(Tasks + "[2]/FininshButton/Text"));
        Assert.True(Find("Canvas/TaskPanel/TipImg").activeSelf);
        // One free boost plus two sent counts gives 1 + 2 = 3, which fills the first task's
        // progress bar.
        Run("click Canvas/PublicityButton", "click Canvas/PublicityPanel/NormalButton", "send GameCore UpgradeTask PublicizeCount 2");
        Assert.Equal(3, Core.TaskSaveDatas[0].Progress);
        Assert.Equal(1, Get<ProgressBar>(Tasks + "/ProgressBar").value);

        // Finishing the first task twice pays its 300 only once: 5000 + 300 = 5300. The second
        // task's reward is the 0.25 profit buff.
        Run($"click {Tasks}/FininshButton", $"click {Tasks}/FininshButton", $"click {Tasks}[2]/FininshButton");
        Assert.Equal(5300, Core.Money);
        Assert.Equal(0.25f, Core.TmpProfit);
        Assert.Equal(new[] { 1, 1, 0 }, Core.TaskSaveDatas.Select(t => t.Status));
        Assert.False(Find("Canvas/TaskPanel/TipImg").activeSelf);
        // Finished rows leave after a short delay, so one row of three remains.
        Run("wait 0.6");
        Assert.Equal(1, Children("Canvas/TaskPanel/TaskParent"));
        Assert.Equal("未完成", Label(Tasks + "/FininshButton/Text"));

        // Refreshing replaces the tasks with five new ones. A lottery count of 3 then reaches only
        // the tasks of that type.
        Run("send Canvas/TaskPanel RefreshDailyTask");
        Assert.Equal(5, Core.TaskSaveDatas.Count);
        Assert.All(Core.TaskSaveDatas, t => Assert.Equal((0, 0), (t.Progress, t.Status)));
        Assert.Equal(5, Children("Canvas/TaskPanel/TaskParent"));
        Run("send GameCore UpgradeTask LotteryCount 3");
        Assert.All(Core.TaskSaveDatas, t => Assert.Equal(DataManager.Instance.GetTaskData(t.ID).Type == TaskType.LotteryCount ? 3 : 0, t.Progress));
        NoErrors();
    }

    [Fact]
    public void AchievementProgressClaimAndLastLevel()
    {
        const string row = "Canvas/TaskPanel/AchievementParent/AchievementItem(Clone)";
        Start();
        Run("click Canvas/TaskButton");
        Assert.Equal("小有积蓄 未完成", Labels(row, "AchievementName", "FinishButton/Text"));
        // 15000 meets the first level. Claiming pays 500 and counts that payment too, so progress
        // is 10000 + 500 = 10500 at level 2, whose reward is 2000.
        Run("send GameCore AddMoney 10000");
        Assert.Equal("完成", Label(row + "/FinishButton/Text"));
        Run($"click {row}/FinishButton");
        Assert.Equal(15500, Core.Money);
        Assert.Equal((2, 10500), (Core.AchievementSaveDatas[0].Level, Core.AchievementSaveDatas[0].Progress));
        Assert.Equal("腰缠万贯 奖励金钱:2000 未完成", Labels(row, "AchievementName", "Reward", "FinishButton/Text"));

        // Ten publicities claim the publicity achievement's last level for 800: 15500 + 800 =
        // 16300. The row then shows done and its button is disabled.
        Run("send GameCore UpgradeAchievement PublicityCount 10", $"click {row}[3]/FinishButton");
        Assert.Equal(16300, Core.Money);
        Assert.Equal("已完成", Label(row + "[3]/FinishButton/Text"));
        Assert.False(Get<EButton>(row + "[3]/FinishButton").interactable);
        // More publicities after that add nothing: progress stays 10, the level stays 2 and Money
        // stays 16300.
        Run("send GameCore UpgradeAchievement PublicityCount 10", $"click {row}[3]/FinishButton");
        Assert.Equal((2, 10), (Core.AchievementSaveDatas[2].Level, Core.AchievementSaveDatas[2].Progress));
        Assert.Equal(16300, Core.Money);

        // Each level compares the running total with its condition: 5, then 20 draws in all.
        Run("send GameCore UpgradeAchievement LotteryCount 5", $"click {row}[4]/FinishButton", "send GameCore UpgradeAchievement LotteryCount 15");
        Assert.Equal("抽奖达人 完成", Labels(row + "[4]", "AchievementName", "FinishButton/Text"));
        NoErrors();
    }

    [Fact]
    public void ArcadeEarnsEveryFiveSecondsUpToItsCapAndIsCollected()
    {
        Start();
        // Two shelves at 10 each plus the arcade's 30 make 50 a minute. A twelfth every 5 s is 50
        // / 12 = 4 after truncation, so 10 s gives 8.
        Run("send GameCore OnUpgradeFacility {\"ID\":2008,\"Level\":1}", "send GameCore CalculateMinutesIncome", "wait 10");
        Assert.Equal(8, Core.ArcadeSaveData.TotalIncome);
        Run("click Canvas/ArcadeButton");
        Assert.Equal("8", Label("Canvas/ArcadePanel/MoneyLabel"));
        // Collecting moves the 8 into Money, making 5008. A second collect finds 0 and pays
        // nothing.
        Run("click Canvas/ArcadePanel/CollectButton");
        Assert.Equal(5008, Core.Money);
        Assert.Equal("0", Label("Canvas/ArcadePanel/MoneyLabel"));
        Run("click Canvas/ArcadePanel/CollectButton");
        Assert.Equal(5008, Core.Money);

        // 1998 + 4 = 2002, which is held at the cap of 2000.
        Core.ArcadeSaveData.TotalIncome = 1998;
        Run("wait 5");
        Assert.Equal(2000, Core.ArcadeSaveData.TotalIncome);
        Assert.Equal("2.0K", Label("Canvas/ArcadePanel/MoneyLabel"));
        NoErrors();
    }

    [Fact]
    public void FacilityLevelsAndSkinsSetPopularityAndIncome()
    {
        Start();
        Assert.False(Core.IsUnlockFacility(2004));
        Run("send GameCore OnUpgradeFacility {\"ID\":2004,\"Level\":1}", "send GameCore OnUpgradeFacility {\"ID\":2009,\"Level\":2}",
            "send GameCore UpdateSkinData {\"ID\":2001,\"Index\":2}", "send GameCore CalculatePopularity");
        // 10 + toy shelf skin 2 (20) + two snack shelves (5 + 5) + grill level 2 (16)
        Assert.Equal(56, Core.Popularity);
        Assert.Equal("56", Label("Canvas/PopularityLabel"));
        Assert.True(Core.IsUnlockFacility(2004));

        // A minute: 40 + 10 + 10 + grill 40 + arcade 30 = 130, a twelfth every 5 s.
        Run("send GameCore OnUpgradeFacility {\"ID\":2008,\"Level\":1}", "send GameCore CalculateMinutesIncome", "wait 5");
        Assert.Equal(10, Core.ArcadeSaveData.TotalIncome);
        Assert.Equal(2, Saved().FacilitySkinDatas[0].Index);
        NoErrors();
    }

    [Fact]
    public void AudioPlaysMusicLoopedAndEffectsByIndex()
    {
        Start();
        var bgm = Get<AudioSource>("Main Camera");
        // Music clip 0 plays looped on the main camera.
        Assert.Equal(("0", true), (bgm.clip.name, bgm.loop));
        Log.GetStringBuilder().Clear();
        // Only 8 and 3 of these log a line. 9 and −1 play nothing, PlayBGM writes no "[audio]"
        // line, and opening the arcade gives the final 0.
        AudioManager.Instance.PlaySound(8, Vector3.zero);
        AudioManager.Instance.PlaySound(9, Vector3.zero);
        AudioManager.Instance.PlaySound(-1);
        AudioManager.Instance.PlaySound(3);
        AudioManager.Instance.PlayBGM(1);
        Run("click Canvas/ArcadeButton");
        Assert.Equal(new[] { "[audio] 8", "[audio] 3", "[audio] 0" }, Log.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("[audio]")));
        AudioManager.Instance.SetBGMVolume(0.5f);
        Assert.Equal(0.5f, bgm.volume);
        NoErrors();
    }

    [Fact]
    public void AdsRewardReloadBannerAndBannerExample()
    {
        const string added = "addAdView(com.unity3d.player.UnityPlayer.currentActivity, android.view.View)";
        Start();
        Assert.True(ADManager.RewardADLoaded);
        Run("click Canvas/PublicityButton");
        Log.GetStringBuilder().Clear();
        // The ad boost shows the reward video, which reloads at once, and popularity becomes 20 +
        // 50 = 70. The banner call then loads, shows and adds its view.
        Run("click Canvas/PublicityPanel/ADButton");
        ADManager.Instance.ShowBannerAD();
        Assert.Equal("70", Label("Canvas/PopularityLabel"));
        Assert.Equal(new[] { "[gdt] RewardVideoAd.ShowAD", "[gdt] RewardVideoAd.LoadAd", "[gdt] UnifiedBannerAd.LoadAndShowAd" },
            Log.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("[gdt]")));
        Assert.Contains(added, Log.ToString());
        NoErrors();

        // After a reset, the test scene's banner example is checked on its own: its loaded,
        // exposed and closed callbacks and its add and remove view calls.
        Engine.Reset();
        Scenes.BuildTest();
        Log.GetStringBuilder().Clear();
        Run("send Test/BannerExample LoadAndShowBanner", "send Test/BannerExample CloseBannerAdView");
        string log = Log.ToString();
        foreach (string line in new[] { "[toast] OnAdLoaded", "GDT_UNITY_LOG: OnAdExposured", "[toast] OnAdClosed", added, "removeAdView(com.unity3d.player.UnityPlayer.currentActivity, android.view.View)" })
        {
            Assert.Contains(line, log);
        }
        NoErrors();
    }

    [Fact]
    public void HttpHelperGetsTextAndBytesAndPostsForms()
    {
        using var server = new TestServer();
        string text = null, posted = null;
        byte[] bytes = null;
        UnityHttpHelper.Instance.UnityHTTPGet(server.Url + "text", (string s) => text = s);
        UnityHttpHelper.Instance.UnityHTTPGet(server.Url + "bytes", (byte[] b) => bytes = b);
        // The form body is URL-encoded, with non-ASCII text sent as percent-encoded UTF-8 bytes.
        // The echo returns the method, content type and body.
        UnityHttpHelper.Instance.UnityPost(server.Url + "echo", new Dictionary<string, string> { ["name"] = "薯片", ["count"] = "3" }, s => posted = s);
        TestServer.Until(() => text != null && bytes != null && posted != null);
        Assert.Equal("你好, shop", text);
        Assert.Equal(TestServer.Bytes, bytes);
        Assert.Equal("POST application/x-www-form-urlencoded name=%E8%96%AF%E7%89%87&count=3", posted);

        // Two downloads without progress overlap; each callback gets its own body.
        byte[] slow = null, quick = null;
        // Gate holds the slow response until it is released. The quick download finishing first
        // therefore shows that the two run at the same time.
        UnityHttpHelper.Instance.UnityHTTPDownload(server.Url + "slow", d => slow = d);
        UnityHttpHelper.Instance.UnityHTTPDownload(server.Url + "bytes", d => quick = d);
        TestServer.Until(() => quick != null);
        server.Gate.Release();
        TestServer.Until(() => slow != null);
        Assert.Equal(1000, slow.Length);
        Assert.Equal(TestServer.Bytes, quick);
        NoErrors();
    }

    [Fact]
    public void TestSceneCoroutinesButtonAndProgressBar()
    {
        Scenes.BuildTest();
        Engine.Frame();
        // The click, setting the progress bar to 1 and 2.6 s of waiting produce the double-click,
        // 100% and coroutine messages.
        Run("click Test/button", "send Test/progressBar set_value 1", "wait 2.6");
        Assert.Contains("Double Click", Log.ToString());
        Assert.Contains("100%", Log.ToString());
        Assert.Contains("This is a test message from CoroutineAssistant", Log.ToString());
        // After ten more seconds the counter has logged 10 but never 11, and the
        // CoroutineAssistant root is gone.
        Run("wait 10");
        var lines = Log.ToString().Split('\n').Select(l => l.Trim()).ToList();
        Assert.Contains("10", lines);
        Assert.DoesNotContain("11", lines);
        Assert.DoesNotContain(Engine.Roots, r => r.name == "CoroutineAssistant");
        NoErrors();
    }

    [Fact]
    public void UtilitiesSpawnPlaceSizeAndCompare()
    {
        var parent = new GameObject("Parent");
        var prefab = new GameObject("Icon");
        prefab.AddComponent<Image>();
        // The clone carries the (Clone) suffix, sits under the given parent and is placed at the
        // given position.
        var icon = Utils.CreateGameObject<Image>(prefab, parent.transform, new Vector3(10, 20, 0));
        Assert.Equal(("Icon(Clone)", "Parent"), (icon.name, icon.transform.parent.name));
        Assert.Equal(new Vector3(10, 20, 0), icon.gameObject.GetPosition());
        icon.SetSprite(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources/Images/Item/1001.png")));
        icon.SetNativeSize();
        // SetNativeSize takes the PNG's pixel size, 100 by 80.
        Assert.Equal(new Vector2(100, 80), icon.rectTransform.sizeDelta);

        var other = Utils.CreateGameObject<Image>(prefab, parent.transform, new Vector3(100, 20, 0));
        other.rectTransform.sizeDelta = new Vector2(100, 80);
        // Both rects are 100 wide, so a gap of 90 in x overlaps and a gap of 110 does not.
        Assert.True(icon.rectTransform.Overlaps(other.rectTransform));
        other.gameObject.SetPosition(new Vector3(120, 20, 0));
        Assert.False(icon.rectTransform.Overlaps(other.rectTransform));
        Assert.Same(icon, icon.gameObject.GetComponentSafe<Image>());

        int a = 0, b = 0;
        var button = prefab.AddComponent<Button>();
        // Without the flag, SetClickEvent adds to the existing listeners, so one Invoke counts a
        // twice. With true it clears them first, so the next Invoke counts only b.
        button.SetClickEvent(() => a++);
        button.SetClickEvent(() => a++);
        button.onClick.Invoke();
        button.SetClickEvent(() => b++, true);
        button.onClick.Invoke();
        Assert.Equal((2, 1), (a, b));

        var list = new List<GameObject> { icon.gameObject, other.gameObject };
        // DeleteAll empties the list at once, but the objects leave the parent only after the next
        // frame.
        list.DeleteAll();
        Assert.Empty(list);
        Engine.Frame();
        Assert.Equal(0, parent.transform.childCount);
        NoErrors();
    }

    [Fact]
    public void ScrollViewExMakesItsRowsAndCleansThem()
    {
        var view = new GameObject("List");
        view.SetActive(false);
        var rows = new GameObject("Rows");
        rows.transform.parent = view.transform;
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        var row = new GameObject("Row");
        row.transform.parent = holder.transform;
        // The private fields are set by reflection while the view is inactive, so activating it is
        // what builds the four rows.
        var scroll = view.AddComponent<ScrollViewEx>();
        foreach (var (name, value) in new (string, object)[] { ("ItemParent", rows.transform), ("ItemPrefab", row), ("ItemCount", 4) })
        {
            typeof(ScrollViewEx).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(scroll, value);
        }
        view.SetActive(true);
        Assert.Equal(4, rows.transform.childCount);
        Assert.Equal("Row(Clone)", rows.transform.GetChild(3).name);
        scroll.CleanItems();
        Engine.Frame();
        Assert.Equal(0, rows.transform.childCount);
        NoErrors();
    }

    [Fact]
    public void ProtocolPanelOpensFromItsButton()
    {
        Start();
        Assert.False(Find("Canvas/ProtocolPanel").activeSelf);
        Run("click Canvas/ProtocolButton");
        Assert.True(Find("Canvas/ProtocolPanel").activeSelf);
        // ShowProtocol 1 reopens the panel after it was disabled.
        Run("send Canvas/ProtocolPanel Disable", "send Canvas/ProtocolPanel ShowProtocol 1");
        Assert.True(Find("Canvas/ProtocolPanel").activeSelf);
        NoErrors();
    }
}
