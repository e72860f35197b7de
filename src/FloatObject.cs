/*
 * Collectable income badge for one shelf. AddIncome accumulates income, copies the total into the
 * ShelfMoney record and shows the badge. When the pointer enters it, the total is paid to
 * GameCore, counted toward the SellAmount task and shown with effects. The total is then reset to
 * zero and the badge hidden. SetID must run first, since it sets the parent, rect and Data.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FloatObject : MonoBehaviour, IPointerEnterHandler
{
    [SerializeField]
    private UnityEngine.UI.Text MoneyLabel;
    
    // 总收益
    private int TotalIncome;

    public ShelfMoney Data { get; private set; }

    public int ID { get; private set; }

    private FloatObjectParent mParent;

    private RectTransform mRect;

    public void SetID(int id, FloatObjectParent parent)
    {
        ID = id;
        mParent = parent;
        mRect = GetComponent<RectTransform>();

        // This record is also held in FloatObjectParent's list, so updates to Money here show up
        // in the saved income data.
        Data = new ShelfMoney { ID = id };
    }

    public void AddIncome(int count)
    {
        TotalIncome += count;

        Data.Money = TotalIncome;
        MoneyLabel.text = Utils.NumberAbbreviation(TotalIncome);

        gameObject.Show();
    }

    /// <summary>
    /// 点击后收取金钱
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        SingletonMono<GameCore>.Instance.AddMoney(TotalIncome);
        SingletonMono<GameCore>.Instance.UpgradeTask(TaskType.SellAmount, TotalIncome);
        mParent.CreateFloatMoney(mRect.anchoredPosition);
        mParent.CreateFloatText(mRect.anchoredPosition, "+" + Utils.NumberAbbreviation(TotalIncome));
        // Sound index 8 plays at the camera position; nothing plays if sound is disabled.
        SingletonMono<AudioManager>.Instance.PlaySound(8, Camera.main.transform.position);
        TotalIncome = 0;
        Data.Money = 0;
        gameObject.Hide();
    }
}
