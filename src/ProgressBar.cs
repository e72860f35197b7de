using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Slider that raises onCompletedEvent whenever its value is set at or above maxValue.
/// </summary>
public class ProgressBar : Slider
{
    public event UnityAction onCompletedEvent;

    protected override void Set(float input, bool sendCallback = true)
    {
        base.Set(input, sendCallback);
        if (value >= maxValue)
        {
            onCompletedEvent?.Invoke();
        }
    }
}
