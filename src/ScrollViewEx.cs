/*
 * A ScrollRect subclass that, on Awake, creates ItemCount prefab instances under ItemParent and
 * keeps them in ItemList until CleanItems is called.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewEx : ScrollRect
{
    [SerializeField]
    private Transform ItemParent;
    [SerializeField]
    private GameObject ItemPrefab;
    [SerializeField]
    private int ItemCount;

    private List<GameObject> ItemList;

    protected override void Awake()
    {
        base.Awake();

        ItemList = new List<GameObject>();

        // If either reference is unassigned, nothing is created and the list stays empty; a zero
        // or negative ItemCount also creates nothing.
        if(ItemPrefab && ItemParent)
        {
            for(int i=0; i<ItemCount; i++)
            {
                GameObject g = Utils.CreateGameObject(ItemPrefab, ItemParent, Vector3.zero);
                ItemList.Add(g);
            }
        }
       
    }

    public void SetListData(object data)
    {
    }

    public void CleanItems()
    {
        ItemList.DeleteAll();
    }

   
}
