using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// What a scene's inspector event lists hold (Button.onClick, EventTrigger select/deselect): a target and method
// names. The target is a serialized reference, so a cloned prefab calls its own clone.
public class UiCalls : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public Component target;
    public string onClick;
    public string onSelect;
    public string onDeselect;

    void Awake()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(() => Call(onClick));
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        Call(onSelect);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        Call(onDeselect);
    }

    void Call(string method)
    {
        if (string.IsNullOrEmpty(method) || target == null)
        {
            return;
        }
        target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, System.Type.EmptyTypes, null)
            .Invoke(target, null);
    }
}
