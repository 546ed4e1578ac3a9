using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a behaviour itself.
/// </summary>
public interface ICoroutineStarter
{
    Coroutine StartCoroutine(IEnumerator routine);
}
