/*
 * Shows one draggable stock entry in a shelf panel. SetItemData stores the stock record, the drag
 * parent and the item's ItemData and icon. Beginning a drag spawns a proxy image under the drag
 * parent that follows the pointer. On release, a hit on an object tagged ShelfGrid is resolved to
 * its ShelfGrid. An empty slot then asks the ShelfPanel on the drag parent to open the put dialog;
 * an occupied slot shows a tip.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StockItem : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    private Image Icon;
    [SerializeField]
    private GameObject DragPrefab;

    private StockItemData mData;
    private ItemData iData;
    private RectTransform DragObject;
    private Transform DragParent;
    public void SetItemData(StockItemData data,Transform trans)
    {
        mData = data;
        DragParent = trans;
        iData = SingletonMono<DataManager>.Instance.GetItemData(mData.ItemID);
        Icon.sprite = Resources.Load<Sprite>("Images/Item/" + mData.ItemID);
        Icon.SetNativeSize();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        DragObject = Utils.CreateGameObject(DragPrefab, DragParent, eventData.position).GetComponent<RectTransform>();
        DragObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Item/" + mData.ItemID);
        DragObject.GetComponent<Image>().SetNativeSize();
    }

    public void OnDrag(PointerEventData eventData)
    {
        DragObject.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.pointerCurrentRaycast.gameObject != null && eventData.pointerCurrentRaycast.gameObject.CompareTag("ShelfGrid"))
        {
            // The search starts at the hit object's parent, so the tagged object sits somewhere
            // below the ShelfGrid.
            ShelfGrid grid = eventData.pointerCurrentRaycast.gameObject.transform.parent.GetComponentInParent<ShelfGrid>();
            
            if(grid)
            {
                if (grid.IsEmpty)
                {
                    DragParent.GetComponent<ShelfPanel>().SetCurrentDragStock(mData, grid);
                }
                else
                {
                    UIManager.Instance.AddTipMessage("当前货位已有货物");
                }
            }
        }
        // The proxy is destroyed whatever the drop result.
        Destroy(DragObject.gameObject);
    }

}
