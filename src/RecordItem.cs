/*
 * One icon cell in the record list; when clicked, it asks its RecordPanel to show the item's
 * details.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordItem : MonoBehaviour
{
    [SerializeField] private EButton EventButton;

    [SerializeField] private Image ItemIcon;

    private ItemData mData;
    private RecordPanel mPanel;
    public void SetItemData(ItemData data,RecordPanel panel)
    {
        mData = data;
        mPanel = panel;
        ItemIcon.sprite = Resources.Load<Sprite>("Images/Item/" + mData.ItemID);
        ItemIcon.SetNativeSize();
        EventButton.SetClickEvent(OnClickIcon,false);
    }

    void OnClickIcon()
    {
        // Guards against clicks on a cell that SetItemData has not yet filled.
        if ( mData == null)
            return;
        mPanel.SetPreviewItem(mData);
    }
}
