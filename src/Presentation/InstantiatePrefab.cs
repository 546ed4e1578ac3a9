/*
 * At Start, creates one copy of Prefab under this object and gives the copy this object's layer.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class InstantiatePrefab : MonoBehaviour
    {
        public GameObject Prefab;

        private void Start()
        {
            GameObject go = Instantiate(Prefab, transform);
            go.SetLayer(gameObject.layer);
        }
    }
}
