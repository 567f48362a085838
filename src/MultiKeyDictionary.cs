/*
 * Maps a pair of keys to a value through nested dictionaries. Reading an outer key through the
 * indexer adds an empty inner dictionary, while the two-key ContainsKey never adds entries.
 */
using System.Collections.Generic;
public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public MultiKeyDictionary():base()
    {

    }
    public new Dictionary<T2, T3> this[T1 key] { 
        get
        {
            if (!this.ContainsKey(key))
            {
                this.Add(key, new Dictionary<T2, T3>());
            }
            TryGetValue(key,out var inner);
            return inner;
        } 
    }
    public bool ContainsKey(T1 key1,T2 key2)
    {
        TryGetValue(key1, out var inner);
        if (inner == null)
        {
            return false;
        }
        return inner.ContainsKey(key2);
    }
}
