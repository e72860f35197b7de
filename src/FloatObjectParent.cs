/*
 * Owns the six income badges and spawns short-lived money, icon and text effects over the UI.
 * Awake creates badges for IDs 2001–2005 and 2009, positioned over FloatParents converted to
 * screen points. It collects their ShelfMoney records into one list that GetIncomeData hands out
 * as is. LoadMoneyData replays saved totals into the badges. The money effects fly to MoneyBlock
 * and destroy themselves when they arrive.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FloatObjectParent : MonoBehaviour
{
    [SerializeField]
    private RectTransform MoneyBlock;

    [SerializeField]
    private Transform[] FloatParents;

    [SerializeField]
    private GameObject FloatObjPrefab;

    [SerializeField]
    private GameObject FloatIconPrefab;

    [SerializeField]
    private GameObject FloatMoneyPrefab;

    [SerializeField]
    private GameObject FloatTextPrefab;

    private Dictionary<int, FloatObject> FloatObjects;

    private List<ShelfMoney> ShelfMoney;

    private void Awake()
    {
        FloatObjects = new Dictionary<int, FloatObject>();
        ShelfMoney = new List<ShelfMoney>();
        // IDs map to FloatParents by offset: 2003 uses FloatParents[2], and 2005 uses
        // FloatParents[4].
        for (int id = 2001; id <= 2005; id++)
        {
            FloatObject floatObject = Utils.CreateGameObject<FloatObject>(FloatObjPrefab, transform, Vector3.zero);
            // The screen point is computed once, here, so the badges do not follow later camera or
            // anchor moves.
            floatObject.GetComponent<RectTransform>().position = RectTransformUtility.WorldToScreenPoint(Camera.main, FloatParents[id-2001].position);
            FloatObjects.Add(id, floatObject);
            floatObject.SetID(id, this);
            floatObject.gameObject.Hide();
            ShelfMoney.Add(floatObject.Data);
        }

        FloatObject grillObject = Utils.CreateGameObject<FloatObject>(FloatObjPrefab, transform, Vector3.zero);
        // The badge for 2009 uses FloatParents[5], so the array needs at least six entries.
        grillObject.GetComponent<RectTransform>().position = RectTransformUtility.WorldToScreenPoint(Camera.main, FloatParents[5].position);
        FloatObjects.Add(2009, grillObject);
        grillObject.SetID(2009, this);
        grillObject.gameObject.Hide();
        ShelfMoney.Add(grillObject.Data);
    }

    public void AddIncome(int id, int income)
    {
        // Any ID other than the six registered in Awake throws KeyNotFoundException.
        FloatObjects[id].AddIncome(income);
    }

    public List<ShelfMoney> GetIncomeData()
    {
        return ShelfMoney;
    }

    /// <summary>
    /// Entries with zero Money are skipped so their badges stay hidden. AddIncome adds to the
    /// current total, so replaying the same list twice doubles each amount.
    /// </summary>
    public void LoadMoneyData()
    {
        foreach (ShelfMoney sm in SingletonMono<GameCore>.Instance.ShelfMoneyList)
        {
            if (sm.Money != 0)
                AddIncome(sm.ID, sm.Money);
        }
    }

    public void CreateFloatIcon(int itemID, Vector2 pos)
    {
        FloatIcon icon = Utils.CreateGameObject<FloatIcon>(FloatIconPrefab, transform, Vector3.zero);
        icon.GetComponent<RectTransform>().position = pos;
        icon.SetID(itemID);
    }

    public void CreateFloatMoney(Vector2 pos, bool isPos = false)
    {
        RectTransform floatRect = Utils.CreateGameObject(FloatMoneyPrefab, transform, Vector3.zero).GetComponent<RectTransform>();
        // isPos treats pos as a world position; otherwise pos is an anchored position relative to
        // this parent.
        if (isPos)
            floatRect.position = pos;
        else
            floatRect.anchoredPosition = pos;
        floatRect.DOMove(MoneyBlock.position, 0.75f).OnComplete(() => {
            Destroy(floatRect.gameObject);
        });
    }

    public void CreateFloatMoney(Vector2 pos, Transform t)
    {
        // This overload parents the effect under t and always treats pos as a world position.
        RectTransform floatRect = Utils.CreateGameObject(FloatMoneyPrefab, t, Vector3.zero).GetComponent<RectTransform>();
        floatRect.position = pos;
        floatRect.DOMove(MoneyBlock.position, 0.75f).OnComplete(() => {
            Destroy(floatRect.gameObject);
        });
    }
    public void CreateFloatText(Vector2 pos, string content,bool isPos=false)
    {
        // pos is also passed as the creation position, but the lines below overwrite it.
        FloatText floatText = Utils.CreateGameObject<FloatText>(FloatTextPrefab, transform, pos);
        if (isPos)
            floatText.GetComponent<RectTransform>().position = pos;
        else
            floatText.GetComponent<RectTransform>().anchoredPosition = pos;
        floatText.SetContent(content);
    }
}
