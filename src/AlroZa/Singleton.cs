/*
 * Shares one instance of T, made with T's parameterless constructor during static initialization.
 */
using UnityEngine;

namespace AlroZa
{
    public class Singleton<T> where T : new()
    {
        private static T _instance = new T();
        public static T Instance
        {
            get
            {
                return _instance;
            }
        }
    }
}
