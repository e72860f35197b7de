using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Slider that raises onCompeletedEvent whenever its value is set at or above maxValue.
/// </summary>
public class ProgressBar : Slider
{
    public event UnityAction onCompeletedEvent;

    protected override void Set(float input, bool sendCallback = true)
    {
        base.Set(input, sendCallback);
        if (value >= maxValue)
        {
            onCompeletedEvent?.Invoke();
        }
    }
}
