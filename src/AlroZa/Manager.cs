/*
 * Generic singleton base whose Init does nothing unless overridden.
 */
using UnityEngine;


namespace AlroZa {
    public abstract class Manager<T> : Singleton<T>, IManager where T : Manager<T>, new()
    {
        protected Manager() { }
        public virtual void Init() { }
        
    }
}
