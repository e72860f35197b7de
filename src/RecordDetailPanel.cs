/*
 * Shows an enlarged preview of one item with its name and description, and hides when its own
 * button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordDetailPanel : MonoEnhanced
{
    /// <summary>
    /// 关闭
    /// </summary>
    [SerializeField] private EButton SelfButton;

    [SerializeField] private Text NameLabel;
    [SerializeField] private Text DesLabel;

    [SerializeField] private Image ItemImg;

    private void Awake()
    {
        SelfButton.SetClickEvent(Disable, false);
        Disable();
    }

    public void SetData(ItemData data)
    {
        Enable();
        ItemImg.sprite = Resources.Load<Sprite>("Images/Item/" + data.ItemID);
        ItemImg.SetNativeSize();
        // The icon is set to its native size first and then enlarged by 1.35, e.g. 100×80 becomes
        // 135×108.
        ItemImg.rectTransform.sizeDelta *= 1.35F;
        NameLabel.text = data.ItemName;
        DesLabel.text = data.ItemDes;
    }
}
