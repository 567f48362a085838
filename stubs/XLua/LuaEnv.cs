// Stands in for xLua's LuaEnv, LuaTable, LuaFunction and LuaException: a KeraLua (Lua 5.4) state and references into it.
using System;
using System.Collections.Generic;
using System.Text;
using KeraLua;
using XLua.LuaDLL;
using KLua = KeraLua.Lua;

namespace XLua
{
    public class LuaException : Exception
    {
        public LuaException(string message) : base(message) { }
    }

    public partial class LuaEnv : IDisposable
    {
        public delegate byte[] CustomLoader(ref string filepath);

        internal readonly KLua L;
        internal readonly ObjectTranslator translator;
        internal bool disposed;
        readonly List<CustomLoader> loaders = new List<CustomLoader>();
        LuaTable global;

        public LuaEnv()
        {
            L = new KLua(true);
            L.Encoding = Encoding.UTF8;
            translator = new ObjectTranslator(this, L);
            RegisterWraps();
        }

        // The generated initializer (XLuaGenAutoRegister.cs) hands the generated wraps to the translator.
        partial void RegisterWraps();

        public LuaTable Global
        {
            get
            {
                if (global == null)
                {
                    L.PushGlobalTable();
                    global = new LuaTable(L.Ref(LuaRegistry.Index), this);
                }
                return global;
            }
        }

        public LuaTable NewTable()
        {
            L.NewTable();
            return new LuaTable(L.Ref(LuaRegistry.Index), this);
        }

        // Runs chunk (with env as its _ENV when given) and returns its results, or null when it returns none.
        public object[] DoString(string chunk, string chunkName = "chunk", LuaTable env = null)
        {
            int top = L.GetTop();
            if (L.LoadBuffer(Encoding.UTF8.GetBytes(chunk), chunkName) != LuaStatus.OK)
            {
                string msg = L.ToString(-1, false);
                L.SetTop(top);
                throw new LuaException(msg);
            }
            if (env != null)
            {
                env.Push(L);
                L.SetUpValue(-2, 1);
            }
            return translator.CallResults(L, top, 0);
        }

        // require tries the loaders (in the order added) right after package.preload.
        public void AddLoader(CustomLoader loader)
        {
            loaders.Add(loader);
            if (loaders.Count == 1)
            {
                translator.GetRef(L, translator.addSearcherRef);
                translator.PushFunction(L, (lua_CSFunction)Search);
                translator.Call(L, L.GetTop() - 2, 1);
            }
        }

        int Search(IntPtr ptr)
        {
            KLua s = KLua.FromIntPtr(ptr);
            string name = s.ToString(1, false);
            try
            {
                foreach (CustomLoader loader in loaders)
                {
                    string path = name;
                    byte[] bytes = loader(ref path);
                    if (bytes == null) continue;
                    if (s.LoadBuffer(bytes, "@" + path) != LuaStatus.OK)
                        return LuaDLL.Lua.luaL_error(ptr, s.ToString(-1, false));
                    return 1;
                }
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(ptr, "c# exception in custom loader:" + e);
            }
            s.PushString("\n\tno such custom loader '" + name + "'");
            return 1;
        }

        // A module opened by require(name) with the table that initer pushes.
        public void AddBuildin(string name, lua_CSFunction initer)
        {
            L.GetGlobal("package");
            L.GetField(-1, "preload");
            L.PushString(name);
            translator.PushFunction(L, initer);
            L.RawSet(-3);
            L.Pop(2);
        }

        public void Dispose()
        {
            // Closes the state even while delegates made from Lua functions are still alive,
            // whereas xLua's Dispose throws InvalidOperationException when C# callbacks into the
            // LuaEnv remain.
            if (disposed) return;
            disposed = true;
            IntPtr handle = L.Handle;
            L.Close();
            ObjectTranslatorPool.Instance.Remove(handle);
        }
    }

    public abstract class LuaBase : IDisposable
    {
        protected int luaReference;
        protected LuaEnv luaEnv;

        protected LuaBase(int reference, LuaEnv env)
        {
            luaReference = reference;
            luaEnv = env;
        }

        // The state, or an error once the LuaEnv is disposed (its native state is gone).
        internal KLua State
        {
            get
            {
                if (luaEnv.disposed) throw new ObjectDisposedException("LuaEnv");
                return luaEnv.L;
            }
        }

        internal void Push(KLua s)
        {
            s.RawGetInteger(LuaRegistry.Index, luaReference);
        }

        /// <summary>
        /// Frees the registry reference at once, whereas xLua's LuaBase queues it for the env's
        /// next Tick and also has a finalizer, so a table or function that is never disposed here
        /// keeps its reference for the life of the state.
        /// </summary>
        public virtual void Dispose()
        {
            if (luaReference != 0 && !luaEnv.disposed) luaEnv.L.Unref(LuaRegistry.Index, luaReference);
            luaReference = 0;
        }
    }

    public class LuaTable : LuaBase
    {
        public LuaTable(int reference, LuaEnv env) : base(reference, env) { }

        // t[key], metamethods included; a Lua function asked for as a delegate type comes back as one.
        public void Get<TKey, TValue>(TKey key, out TValue value)
        {
            KLua s = State;
            ObjectTranslator tr = luaEnv.translator;
            int top = s.GetTop();
            tr.GetRef(s, tr.getRef);
            Push(s);
            tr.Push(s, key);
            tr.Call(s, top, 2);
            object v = tr.GetObject(s, -1, typeof(TValue));
            s.SetTop(top);
            // A nil read as a value type gives default(TValue) here, whereas xLua's LuaTable.Get
            // throws InvalidCastException in that case.
            value = v == null ? default(TValue) : (TValue)v;
        }

        public TValue Get<TValue>(string key)
        {
            TValue value;
            Get(key, out value);
            return value;
        }

        public void Set<TKey, TValue>(TKey key, TValue value)
        {
            KLua s = State;
            ObjectTranslator tr = luaEnv.translator;
            int top = s.GetTop();
            tr.GetRef(s, tr.setRef);
            Push(s);
            tr.Push(s, key);
            tr.Push(s, value);
            tr.Call(s, top, 3);
            s.SetTop(top);
        }

        public void SetMetaTable(LuaTable metaTable)
        {
            KLua s = State;
            Push(s);
            metaTable.Push(s);
            s.SetMetaTable(-2);
            s.Pop(1);
        }
    }

    public class LuaFunction : LuaBase
    {
        public LuaFunction(int reference, LuaEnv env) : base(reference, env) { }

        // The function's results, or null when it returns none; a Lua error comes back as a LuaException.
        public object[] Call(params object[] args)
        {
            KLua s = State;
            int top = s.GetTop();
            PushCall(s, args);
            return luaEnv.translator.CallResults(s, top, args == null ? 0 : args.Length);
        }

        // What a delegate made from this function runs: the first result converted to the delegate's return type.
        internal object Invoke(object[] args, Type returnType)
        {
            KLua s = State;
            int top = s.GetTop();
            PushCall(s, args);
            luaEnv.translator.Call(s, top, args.Length);
            object ret = returnType == typeof(void) || s.GetTop() == top ? null : luaEnv.translator.GetObject(s, top + 1, returnType);
            s.SetTop(top);
            return ret == null && returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : ret;
        }

        void PushCall(KLua s, object[] args)
        {
            s.CheckStack((args == null ? 0 : args.Length) + 8);
            Push(s);
            if (args != null)
                foreach (object a in args) luaEnv.translator.Push(s, a);
        }
    }
}
