/*
 * One static context per closed type T is shared by every behavior of that type, and the latest
 * Inject wins.
 */
using UnityEngine;

namespace DalleMex.Common
{
    public class PixelUnityBehavior<T> : MonoBehaviour where T : ModuleContext
    {

        protected static T _context;

        public static void Inject(T context)
        {
            _context = context;
        }

        public T Context
        {
            get { return _context; }
        }
    }
}
