/*
 * Canvas script that starts the game. In Start it initializes the singleton managers, then every
 * panel, then wires each top-bar and shelf button to open its panel. It then applies the notch
 * offset and loads the game. Other code reaches it through Instance for tips, buffs, messages and
 * the money and popularity labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's canvas: starts the managers and panels, then loads the game. It holds scene
/// references, so it is a plain instance set in Awake rather than a SingletonMono.
/// </summary>
public class UIManager : MonoEnhanced
{
    /// <summary>
    /// Set in Awake, so it is null for anything that runs before this object wakes.
    /// </summary>
    public static UIManager Instance;

    [SerializeField] private Text MoneyLabel;
    [SerializeField] private Text PopularityLabel;
    [SerializeField] private RectTransform TopBar;

    [SerializeField] private TipBar TipBar;
    [SerializeField] private MessagePanel MessagePanel;
    [SerializeField] private SettingPanel SettingPanel;
    [SerializeField] private PublicityPanel PublicityPanel;
    [SerializeField] private LotteryPanel LotteryPanel;
    [SerializeField] private RecordPanel RecordPanel;
    [SerializeField] private TaskPanel TaskPanel;
    [SerializeField] private SausagePanel SausagePanel;
    [SerializeField] private ArcadePanel ArcadePanel;
    [SerializeField] private ProtocolPanel ProtocolPanel;
    [SerializeField] private List<ShelfPanel> ShelfPanels;
    [SerializeField] private BuffManager BuffManager;
    [SerializeField] private FloatObjectParent FloatObjectParent;

    [SerializeField] private EButton SettingButton;
    [SerializeField] private EButton PublicityButton;
    [SerializeField] private EButton LotteryButton;
    [SerializeField] private EButton RecordButton;
    [SerializeField] private EButton TaskButton;
    [SerializeField] private EButton SausageButton;
    [SerializeField] private EButton ArcadeButton;
    [SerializeField] private EButton ProtocolButton;
    // ShelfButtons[i] opens ShelfPanels[i].
    [SerializeField] private List<EButton> ShelfButtons;

    /// <summary>
    /// Taken once before NotchFix ever moves the bar, so calling NotchFix again sets layout minus
    /// the new value instead of adding to the old offset.
    /// </summary>
    private Vector2 TopBarPos;

    private void Awake()
    {
        Instance = this;
        // NotchFix always offsets from the layout position.
        TopBarPos = TopBar.anchoredPosition;
    }

    private void Start()
    {
        // Data first: the managers and panels below read the tables.
        SingletonMono<DataManager>.Instance.Init();
        SingletonMono<AudioManager>.Instance.Init();
        SingletonMono<CoroutineAssistant>.Instance.Init();
        SingletonMono<GameCore>.Instance.Init();
        SingletonMono<ADManager>.Instance.Init();

        // Panels start only after all managers because ArcadePanel.Init, for one, registers itself
        // with GameCore.
        TipBar.Init();
        MessagePanel.Init();
        SettingPanel.Init();
        PublicityPanel.Init();
        LotteryPanel.Init();
        RecordPanel.Init();
        TaskPanel.Init();
        SausagePanel.Init();
        ArcadePanel.Init();
        ProtocolPanel.Init();
        foreach (ShelfPanel panel in ShelfPanels)
        {
            panel.Init();
        }

        // Wired after every panel's Init, so a click always reaches a panel that is already set
        // up.
        SettingButton.SetClickEvent(SettingPanel.Enable);
        PublicityButton.SetClickEvent(PublicityPanel.Enable);
        LotteryButton.SetClickEvent(LotteryPanel.Enable);
        RecordButton.SetClickEvent(RecordPanel.Enable);
        TaskButton.SetClickEvent(TaskPanel.Enable);
        SausageButton.SetClickEvent(SausagePanel.Enable);
        ArcadeButton.SetClickEvent(ArcadePanel.Enable);
        ProtocolButton.SetClickEvent(ProtocolPanel.Enable);
        // Runs over ShelfButtons, so ShelfPanels needs at least as many entries or the index
        // fails.
        for (int i = 0; i < ShelfButtons.Count; i++)
        {
            ShelfButtons[i].SetClickEvent(ShelfPanels[i].Enable);
        }

        NotchFix();
        // The notch offset is already applied, then the save is loaded before OnGameBeginning and
        // the first background track.
        SingletonMono<GameCore>.Instance.LoadGame();
        SingletonMono<GameCore>.Instance.OnGameBeginning();
        SingletonMono<AudioManager>.Instance.PlayBGM(0);
    }

    public void AddTipMessage(string msg)
    {
        TipBar.AddMessage(msg);
    }

    public void AddBuff(BuffData data)
    {
        BuffManager.AddBuff(data);
    }

    public void SetMessage(string msg, Action callback)
    {
        MessagePanel.SetADMessage(msg, callback);
    }

    public void RefreshMoney()
    {
        MoneyLabel.text = Utils.NumberAbbreviation(SingletonMono<GameCore>.Instance.Money);
    }

    public void RefreshPopularity()
    {
        // Shows the sum of permanent and temporary popularity, e.g. 120 and 30 as 150.
        PopularityLabel.text = (SingletonMono<GameCore>.Instance.Popularity + SingletonMono<GameCore>.Instance.TmpPopularity).ToString();
    }

    /// <summary>
    /// Moves the top bar down by the saved notch height.
    /// </summary>
    public void NotchFix()
    {
        // Example: a bar laid out at y = -40 with a saved NOTCH_VALUE of 60 moves to y = -100.
        // With no saved value the key reads 0 and the layout position is restored.
        TopBar.anchoredPosition = new Vector2(TopBarPos.x, TopBarPos.y - PlayerPrefs.GetFloat("NOTCH_VALUE", 0));
    }

    public void LoadUIData()
    {
        // Reloads the state held by the UI: tasks, the sausage panel, the money on the float
        // objects and every shelf.
        TaskPanel.LoadData();
        SausagePanel.LoadData();
        FloatObjectParent.LoadMoneyData();
        foreach (ShelfPanel panel in ShelfPanels)
        {
            panel.LoadData();
        }
    }

    public List<ShelfMoney> GetIncomeData()
    {
        return FloatObjectParent.GetIncomeData();
    }
}
