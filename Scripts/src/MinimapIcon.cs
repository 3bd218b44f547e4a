using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggles the minimap icon's Image component on or off.
/// </summary>
public class MinimapIcon : MonoBehaviour {

    [SerializeField]
    Image Icon;

    public void ShowIcon(bool show)
    {
        Icon.enabled = show;
    }
}
