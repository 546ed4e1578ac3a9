using UnityEngine;

namespace DalleMex.Presentation
{
    /// <summary>
    /// A row of star images of which the first ones are shown.
    /// </summary>
    public class StarsBehaviour : MonoBehaviour
    {
        public GameObject[] Stars;

        public void ShowStars(int count)
        {
            for (int i = 0; i < Stars.Length; i++)
            {
                Stars[i].SetActive(i < count);
            }
        }
    }
}
