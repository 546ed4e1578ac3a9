/*
 * On start, switches the attached CanvasScaler to match height when the screen is 1.78 times as
 * wide as tall or wider.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasMatch : MonoBehaviour
{
    CanvasScaler CanvasScaler;

    void Start()
    {
        var ratio = (float)Screen.width / (float)Screen.height;

        if (ratio >= 1.78)
        {
            CanvasScaler = GetComponent<CanvasScaler>();
            CanvasScaler.matchWidthOrHeight = 1;
        }
    }
}
