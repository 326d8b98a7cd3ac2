/*
 * Gives lazy global access to one component of type T. Instance returns the stored reference, or
 * adds a new T to the persistent SingletonManager object when there is none. ExecuteAfterCoroutine
 * runs a coroutine and then a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Singleton<T> : MonoBehaviour
where T : class
{

    protected static T _instance;

    public Singleton()
    {
        // Any instance being constructed overwrites the stored reference with itself cast to T.
        _instance = this as T;
    }

    static Singleton()
    {
    }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = SingletonManager.gameObject.AddComponent(typeof(T)) as T;
            }
            return _instance;
        }
    }

    public static void Instantiate()
    {
        _instance = Instance;
    }

    public void ExecuteAfterCoroutine(IEnumerator coroutine, Action action)
    {
        StartCoroutine (ExecuteAfterCoroutineActual(coroutine, action));
    }

    public IEnumerator ExecuteAfterCoroutineActual(IEnumerator coroutine, Action action)
    {
        // Yielding on the nested coroutine holds the action back until that coroutine has
        // finished.
        yield return StartCoroutine (coroutine);
        action ();
    }
}
