/*
 * Lets ICoroutineStarter users start coroutines that run on this MonoBehaviour component.
 */
using System.Collections;
using UnityEngine;

public class CoroutineMonoBehaviour : MonoBehaviour, ICoroutineStarter
{
    private void Start()
    {
    }
    
    Coroutine ICoroutineStarter.StartCoroutine(IEnumerator routine)
    {
        return StartCoroutine(routine);
    }
}
