/*
 * Keeps one on-screen BuffItem per buff ID under ItemParent. Adding a buff whose ID is already
 * shown passes the new Time to that item's UpdateTime instead of creating a second item. Otherwise
 * a new item is built from ItemPrefab and given this manager so it can call RemoveBuff later.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffManager : MonoBehaviour
{
    [SerializeField]
    private GameObject ItemPrefab;

    [SerializeField]
    private Transform ItemParent;

    private List<BuffItem> BuffItems;

    private void Awake()
    {
        BuffItems = new List<BuffItem>();
    }

    public void AddBuff(BuffData data)
    {
        if (data == null) return;
        if (BuffItems.Count>0)
        {
            foreach(BuffItem bi in BuffItems)
            {
                if(bi.Data.ID == data.ID)
                {
                    bi.UpdateTime(data.Time);
                    return;
                }
            }
        }
        BuffItem item = Utils.CreateGameObject<BuffItem>(ItemPrefab, ItemParent, Vector3.zero);
        item.SetData(data, this);
        BuffItems.Add(item);
    }

    public void RemoveBuff(BuffItem item)
    {
        BuffItems.Remove(item);
    }
}
