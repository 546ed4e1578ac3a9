/*
 * Exposes a TextMeshPro text field for Unity to serialize; no behaviour.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DeviceLogUI : MonoBehaviour
{
#pragma warning disable 0649
    public TextMeshProUGUI textMeshProUI;
}
