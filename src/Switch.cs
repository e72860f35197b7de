using UnityEngine.UI;

/// <summary>
/// On/off switch; isOn and SetClickEvent come from Toggle and UIBasicExtend.
/// </summary>
public class Switch : Toggle
{
}
