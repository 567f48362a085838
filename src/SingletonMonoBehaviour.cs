/*
 * Lazy, per-type singleton for components: the first Instance call looks for an existing T and
 * creates one only if none is found.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviour 单例：Instance 取场景中的 T，没有则在新的 GameObject 上创建
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            // Unity's == treats a destroyed component as null, so after a scene unload Instance
            // searches again or builds a new object.
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    // The created GameObject is not marked DontDestroyOnLoad.
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }
}
