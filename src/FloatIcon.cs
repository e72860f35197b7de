/*
 * Floating item icon. SetID loads the sprite from Resources path "Images/Item/<id>", shrinks its
 * native size to 70%, then fades it to alpha 0.1 over 1.5 seconds before destroying it. Update
 * moves it up 45 units per second.
 */
using UnityEngine;
using DG.Tweening;

public class FloatIcon : MonoBehaviour
{
    private UnityEngine.UI.Image mImage;

    private void Awake()
    {
        mImage = GetComponent<UnityEngine.UI.Image>();
    }

    public void SetID(int itemID)
    {
        mImage.sprite = Resources.Load<Sprite>("Images/Item/" + itemID);
        mImage.SetNativeSize();
        mImage.rectTransform.sizeDelta = 0.7f * mImage.rectTransform.sizeDelta;
        mImage.DOColor(new Color(1, 1, 1, 0.1f), 1.5f).OnComplete(RemoveObj);
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += Vector3.up * 45 * Time.deltaTime;
    }

    private void RemoveObj()
    {
        Destroy(gameObject);
    }
}
