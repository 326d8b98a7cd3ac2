/*
 * Creates on first use, and keeps across scene loads, the one GameObject that hosts components
 * added by Singleton<T>.Instance.
 */
using UnityEngine;

public class SingletonManager
{
    private static GameObject _gameObject = null;

    public static GameObject gameObject
    {
        get
        {
            if(_gameObject == null)
            {
                _gameObject = new GameObject("-SingletonManager");
                Object.DontDestroyOnLoad(_gameObject);
            }
            return _gameObject;
        }
    }

}
