/*
 * Shows a value by scaling Bar along x, so 0.5 gives half width; NaN is drawn as 0.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    public Transform Bar;

    private void Start()
    {
    }

    public void SetValue(double v)
    {
        if (double.IsNaN(v))
        {
            v = 0;
        }
        Bar.localScale = new Vector3((float) v, 1, 1);
    }
}
