using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Forwards the Toggle's value change (on and off) to whoever subscribed, passing the toggle.
/// </summary>
public class ToggleValueChange : MonoBehaviour
{
    public delegate void ToggleValueChangeEventHandler(Toggle tog);

    private ToggleValueChangeEventHandler valueChange;
    private Toggle toggle;

    /// <summary>
    /// 订阅时也会挂接 Toggle，这样即使物体还没 Awake（例如在未激活的父物体下）也不会漏掉事件。
    /// </summary>
    public event ToggleValueChangeEventHandler ValueChange
    {
        add { HookToggle(); valueChange += value; }
        remove { valueChange -= value; }
    }

    void Awake()
    {
        HookToggle();
    }

    private void HookToggle()
    {
        if (toggle != null) return;
        toggle = GetComponent<Toggle>();
        if (toggle != null)
            toggle.onValueChanged.AddListener(Toggle_ValueChange);
    }

    private void Toggle_ValueChange(bool isOn)
    {
        if (valueChange != null)
            valueChange(toggle);
    }
}
