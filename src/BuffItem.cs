/*
 * A UI entry for one timed buff. SetData adds the buff's popularity and income to GameCore's
 * temporary totals, picks an icon and starts the countdown. Update lowers the timer each frame.
 * When it reaches zero, Update subtracts the same amounts, asks the BuffManager to remove this
 * entry and destroys its GameObject. Holding a pointer down shows the description label, and
 * releasing it hides the label again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BuffItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private Image BuffIcon;

    [SerializeField] private Text DesLabel;
    [SerializeField] private Text TimeLabel;

    [SerializeField] private Sprite[] IconSprites;

    public BuffData Data{ get; private set; }

    private BuffManager mManager;

    private float Timer = 0;
    private bool Timing = false;

    public void SetData(BuffData buffData, BuffManager manager)
    {
        Data = buffData;
        Timer = Data.Time;
        mManager = manager;

        DesLabel.text = Data.Des;
        DesLabel.gameObject.Hide();
        if (Data.Popularity > 0){
            GameCore.Instance.ChangeTmpPopularity(Data.Popularity);
            BuffIcon.sprite = IconSprites[0];
            BuffIcon.SetNativeSize();
            // Shrinks the sprite's native size to 65%. If both popularity and income are positive,
            // the income block runs last, so its icon is the one shown.
            BuffIcon.rectTransform.sizeDelta = 0.65f * BuffIcon.rectTransform.sizeDelta;
            
        }

        if (Data.Income > 0){
            GameCore.Instance.ChangeTmpProfit(Data.Income);
            BuffIcon.sprite = IconSprites[1];
            BuffIcon.SetNativeSize();
            BuffIcon.rectTransform.sizeDelta = 0.65f * BuffIcon.rectTransform.sizeDelta;
        }
        Timing = true;
    }

    /// <summary>
    /// Adds time seconds to the remaining countdown; a negative value shortens it and can end it on
    /// the next frame.
    /// </summary>
    public void UpdateTime(int time){
        Timer += time;
    }

    private void Update(){
        if (Timing){
            Timer -= Time.deltaTime;
            // The cast truncates, so 3.7 seconds left displays as 3.
            TimeLabel.text = Utils.SecondsTimeToStandardStr((int)Timer);
            if (Timer <= 0)
            {
                Timing = false;
                if (Data.Popularity > 0)
                {
                    GameCore.Instance.ChangeTmpPopularity( -Data.Popularity);
                }

                if (Data.Income > 0)
                {
                    GameCore.Instance.ChangeTmpProfit(-Data.Income);
                }
                mManager.RemoveBuff(this);
                Destroy(gameObject);
            }
        }
        
    }

    public void OnPointerDown(PointerEventData eventData){
        DesLabel.gameObject.Show();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        DesLabel.gameObject.Hide();
    }
}
