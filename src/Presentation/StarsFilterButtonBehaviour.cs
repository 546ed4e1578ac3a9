/*
 * Filter button carrying the star count it applies when switched on.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class StarsFilterButtonBehaviour : FilterButtonElement
    {
        public int Stars;
    }
}
