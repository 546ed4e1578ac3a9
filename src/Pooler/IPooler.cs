/*
 * A pool interface that adds nothing but disposal through IDisposable.
 */
using System;

namespace DalleMex.Pooler
{
    public interface IPooler : IDisposable
    {
    }
}
