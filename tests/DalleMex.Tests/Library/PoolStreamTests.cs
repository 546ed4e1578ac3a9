/*
 * Tests the two pool streams: TypePoolStream takes a prefab, and IdPoolStream takes a prefab and
 * an id. Each hands a returned object back on the next Acquire instead of making a new one.
 */
using DalleMex.Pooler;
using UnityEngine;
using Xunit;

namespace DalleMex.Tests.Library
{
    public class PoolStreamTests
    {
        public class PooledState : MonoBehaviour, IPoolState
        {
            public int Acquired;
            public int Returned;

            public void OnAcquiredPooler() => Acquired++;

            public void OnReturnedPooler() => Returned++;
        }

        [Fact]
        public void TypePoolGivesBackTheReturnedObjectAtItsPlace()
        {
            // In Position mode a returned object is moved to y 5000, the value given here. The
            // next Acquire puts it back at (3, 4, 0), where it was when it was returned.
            var pool = new TypePoolStream(1, 5000, PoolMode.Position);
            var prefab = new GameObject("Coin");

            GameObject first = pool.Acquire(prefab);
            first.transform.position = new Vector3(3, 4, 0);
            pool.Return(first);
            float hiddenY = first.transform.position.y;
            GameObject second = pool.Acquire(prefab);

            // The first Acquire makes a copy rather than handing out the prefab itself.
            Assert.NotSame(prefab, first);
            Assert.Equal(5000f, hiddenY);
            Assert.Same(first, second);
            Assert.Equal(new Vector3(3, 4, 0), second.transform.position);
        }

        [Fact]
        public void IdPoolKeepsObjectsPerIdAndTellsThemWhenTakenAndReturned()
        {
            // In Activation mode a returned object is switched off, and it is switched on again
            // when taken. The "dog" id gets its own object even though the prefab is the same.
            var pool = new IdPoolStream(1, 5000, PoolMode.Activation);
            var prefab = new GameObject("Hero");
            prefab.AddComponent<PooledState>();

            GameObject first = pool.Acquire(prefab, "cat");
            pool.Return(first, "cat");
            bool activeWhileReturned = first.activeSelf;
            GameObject again = pool.Acquire(prefab, "cat");
            GameObject other = pool.Acquire(prefab, "dog");

            Assert.False(activeWhileReturned);
            Assert.Same(first, again);
            Assert.True(again.activeSelf);
            Assert.NotSame(first, other);
            // The IPoolState callbacks run on the copy: two acquires of "cat" and one return give
            // 2 and 1.
            Assert.Equal(2, again.GetComponent<PooledState>().Acquired);
            Assert.Equal(1, again.GetComponent<PooledState>().Returned);
        }
    }
}
