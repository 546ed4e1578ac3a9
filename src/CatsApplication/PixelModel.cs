/*
 * A base model whose context sits in a static field, one per closed type T. Inject sets that
 * context for every PixelModel<T> with the same T, and Context reads it; Init and Dispose are
 * empty overridable hooks.
 */
using System;
using DalleMex.Common;
using DalleMex.Libraries.Logging;
using UnityEngine;

namespace DalleMex.CatsApplication
{
    public class PixelModel<T> : IDisposable, IInitializable where T : ModuleContext
    {
        private static T _context;

        public PixelModel()
        {
        }

        public static void Inject(T context)
        {
            _context = context;
        }

        protected T Context
        {
            get { return _context; }
        }

        public virtual void Init()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
