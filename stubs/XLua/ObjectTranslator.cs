// Stands in for xLua's ObjectTranslator and ObjectTranslatorPool: all C# <-> Lua marshalling, the handle table of C#
// objects seen by Lua, the generated wraps' registrations, and the reflection bridge (CS.Namespace.Type) over KeraLua.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using KeraLua;
using XLua.LuaDLL;
using KLua = KeraLua.Lua;
using CFunction = KeraLua.LuaFunction;

namespace XLua
{
    public class ObjectTranslatorPool
    {
        public static readonly ObjectTranslatorPool Instance = new ObjectTranslatorPool();
        readonly Dictionary<IntPtr, ObjectTranslator> translators = new Dictionary<IntPtr, ObjectTranslator>();

        // L may be a coroutine: its main thread names the LuaEnv.
        public ObjectTranslator Find(IntPtr L)
        {
            ObjectTranslator t;
            translators.TryGetValue(KLua.FromIntPtr(L).MainThread.Handle, out t);
            return t;
        }

        internal void Add(IntPtr L, ObjectTranslator t) { translators[L] = t; }
        internal void Remove(IntPtr L) { translators.Remove(L); }
    }

    public class ObjectTranslator
    {
        // Lua side: every C# function reaches Lua inside a closure that raises the error a C# function returns (a
        // marker, then the message), so no Lua error ever long-jumps over managed frames; C# calls Lua only in pcall.
        const string Bootstrap = @"
local invoke, objindex, objnewindex, gc, eq, tostr, clsindex, clsnewindex, findtype = ...
local E, rawequal, error, select, setmetatable, rawset = {}, rawequal, error, select, setmetatable, rawset
local function chk(...) if rawequal((...), E) then error((select(2, ...)), 0) end return ... end
local function fn(o) return function(...) return chk(invoke(o, ...)) end end
local function meta(methods) return {
  __index = function(o, k) local f = methods[k] if f ~= nil then return f end return chk(objindex(o, k)) end,
  __newindex = function(o, k, v) return chk(objnewindex(o, k, v)) end,
  __call = function(...) return chk(invoke(...)) end,
  __tostring = function(o) return chk(tostr(o)) end, __eq = eq, __gc = gc } end
local clsmeta = {
  __index = function(c, k) return chk(clsindex(c, k)) end,
  __newindex = function(c, k, v) return chk(clsnewindex(c, k, v)) end,
  __call = function(...) return chk(invoke(...)) end }
local function ns(path) return setmetatable({}, { __index = function(t, k)
  local name = path and (path .. '.' .. k) or k
  local v = chk(findtype(name)) or ns(name)
  rawset(t, k, v) return v end }) end
CS = ns(nil)
function typeof(c) return c.UnderlyingSystemType end
return E, fn, meta, function(t) return setmetatable(t, clsmeta) end,
  function(t, k) return t[k] end, function(t, k, v) t[k] = v end,
  function(f) table.insert(package.searchers, 2, f) end,
  function(m) if type(m) == 'string' then return debug.traceback(m, 2) end return m end,
  setmetatable({}, { __mode = 'v' })";

        // Static, so the native side never calls a collected delegate.
        static readonly CFunction invokeFn = Invoke, objIndexFn = ObjIndex, objNewIndexFn = ObjNewIndex, gcFn = Gc, eqFn = Eq,
            toStrFn = ToStr, clsIndexFn = ClsIndex, clsNewIndexFn = ClsNewIndex, findTypeFn = FindType;
        static readonly Dictionary<Type, Func<LuaFunction, Delegate>> delegateMakers = new Dictionary<Type, Func<LuaFunction, Delegate>>();
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        class TypeInfo
        {
            public Type Type;
            public int Methods, Meta, Class;
            public lua_CSFunction Creator;
            public readonly Dictionary<string, lua_CSFunction> Getters = new Dictionary<string, lua_CSFunction>(),
                Setters = new Dictionary<string, lua_CSFunction>(), ClsGetters = new Dictionary<string, lua_CSFunction>(),
                ClsSetters = new Dictionary<string, lua_CSFunction>();
            public readonly Dictionary<string, object> Members = new Dictionary<string, object>(), Statics = new Dictionary<string, object>();
        }

        class MethodGroup
        {
            public MethodBase[] Methods;
            public bool HasSelf;
        }

        readonly LuaEnv env;
        readonly List<object> objects = new List<object>();
        readonly Stack<int> freeHandles = new Stack<int>();
        readonly Dictionary<object, int> handles = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        readonly Dictionary<Type, TypeInfo> types = new Dictionary<Type, TypeInfo>();
        readonly Dictionary<Type, Action<IntPtr>> wraps = new Dictionary<Type, Action<IntPtr>>();
        // One delegate per Lua function and delegate type, as xLua gives: the function is kept referenced, so its
        // address names it.
        readonly Dictionary<(IntPtr, Type), Delegate> delegates = new Dictionary<(IntPtr, Type), Delegate>();
        internal readonly int errRef, fnRef, metaRef, clsRef, getRef, setRef, addSearcherRef, tracebackRef, cacheRef;
        TypeInfo registering;

        internal ObjectTranslator(LuaEnv env, KLua L)
        {
            this.env = env;
            ObjectTranslatorPool.Instance.Add(L.Handle, this);
            L.LoadString(Bootstrap, "xlua");
            foreach (CFunction f in new[] { invokeFn, objIndexFn, objNewIndexFn, gcFn, eqFn, toStrFn, clsIndexFn, clsNewIndexFn, findTypeFn })
                L.PushCFunction(f);
            if (L.PCall(9, 9, 0) != LuaStatus.OK) throw new LuaException(L.ToString(-1, false));
            cacheRef = L.Ref(LuaRegistry.Index);
            tracebackRef = L.Ref(LuaRegistry.Index);
            addSearcherRef = L.Ref(LuaRegistry.Index);
            setRef = L.Ref(LuaRegistry.Index);
            getRef = L.Ref(LuaRegistry.Index);
            clsRef = L.Ref(LuaRegistry.Index);
            metaRef = L.Ref(LuaRegistry.Index);
            fnRef = L.Ref(LuaRegistry.Index);
            errRef = L.Ref(LuaRegistry.Index);
        }

        // What xLua's generated initializer calls: the wrap registers its type the first time Lua meets it.
        public void DelayWrapLoader(Type type, Action<IntPtr> loader)
        {
            wraps[type] = loader;
        }

        internal void GetRef(KLua s, int reference)
        {
            s.RawGetInteger(LuaRegistry.Index, reference);
        }

        // Calls the function at top + 1 with the nargs values above it in protected mode; its results stay on the stack.
        internal void Call(KLua s, int top, int nargs)
        {
            GetRef(s, tracebackRef);
            s.Insert(top + 1);
            if (s.PCall(nargs, -1, top + 1) != LuaStatus.OK)
            {
                string msg = s.ToString(-1, false) ?? "(error object is a " + s.TypeName(s.Type(-1)) + " value)";
                s.SetTop(top);
                throw new LuaException(msg);
            }
            s.Remove(top + 1);
        }

        internal object[] CallResults(KLua s, int top, int nargs)
        {
            Call(s, top, nargs);
            int n = s.GetTop() - top;
            object[] ret = n == 0 ? null : new object[n];
            for (int i = 0; i < n; i++) ret[i] = GetObject(s, top + 1 + i, typeof(object));
            s.SetTop(top);
            return ret;
        }

        internal static int ReturnError(IntPtr L, string message)
        {
            KLua s = KLua.FromIntPtr(L);
            ObjectTranslator tr = ObjectTranslatorPool.Instance.Find(L);
            tr.GetRef(s, tr.errRef);
            s.PushString(message);
            return 2;
        }

        // ---- C# -> Lua ----

        public void Push(IntPtr L, object o) { Push(KLua.FromIntPtr(L), o); }

        public void PushAny(IntPtr L, object o) { Push(KLua.FromIntPtr(L), o); }

        internal void Push(KLua s, object o)
        {
            if (o == null) { s.PushNil(); return; }
            if (o is bool b) { s.PushBoolean(b); return; }
            if (o is string str) { s.PushString(str); return; }
            if (o is byte[] bytes) { s.PushBuffer(bytes); return; }
            if (o is LuaBase lb) { lb.Push(s); return; }
            if (o is double || o is float || o is decimal) { s.PushNumber(Convert.ToDouble(o)); return; }
            Type t = o.GetType();
            if (t.IsPrimitive && !(o is IntPtr) && !(o is UIntPtr)) { s.PushInteger(Convert.ToInt64(o)); return; }
            // Anything else is a userdata holding a handle; one userdata per live object, so Lua sees identity.
            bool byRef = !t.IsValueType;
            int h;
            if (byRef && handles.TryGetValue(o, out h))
            {
                GetRef(s, cacheRef);
                if (s.RawGetInteger(-1, h) == LuaType.UserData)
                {
                    s.Remove(-2);
                    return;
                }
                s.Pop(2);
            }
            if (freeHandles.Count > 0)
            {
                h = freeHandles.Pop();
                objects[h] = o;
            }
            else
            {
                h = objects.Count;
                objects.Add(o);
            }
            TypeInfo ti = Info(s, t);
            Marshal.WriteInt32(s.NewUserData(4), h);
            GetRef(s, ti.Meta);
            s.SetMetaTable(-2);
            if (byRef)
            {
                handles[o] = h;
                GetRef(s, cacheRef);
                s.PushCopy(-2);
                s.RawSetInteger(-2, h);
                s.Pop(1);
            }
        }

        // A Lua function calling callable: a lua_CSFunction, a method group or a delegate.
        internal void PushFunction(KLua s, object callable)
        {
            GetRef(s, fnRef);
            Push(s, callable);
            s.Call(1, 1);
        }

        void PushClass(KLua s, Type t)
        {
            GetRef(s, Info(s, t).Class);
        }

        TypeInfo Info(KLua s, Type t)
        {
            TypeInfo ti;
            if (types.TryGetValue(t, out ti)) return ti;
            ti = types[t] = new TypeInfo { Type = t };
            GetRef(s, metaRef);
            s.NewTable();
            s.PushCopy(-1);
            ti.Methods = s.Ref(LuaRegistry.Index);
            s.Call(1, 1);
            if (IsDelegate(t) && t != typeof(lua_CSFunction))
            {
                // Delegates add and remove with + and -, a Lua function on either side taken as the same type.
                s.PushString("__add");
                PushFunction(s, (lua_CSFunction)(L => Combine(L, true)));
                s.RawSet(-3);
                s.PushString("__sub");
                PushFunction(s, (lua_CSFunction)(L => Combine(L, false)));
                s.RawSet(-3);
            }
            ti.Meta = s.Ref(LuaRegistry.Index);
            GetRef(s, clsRef);
            s.NewTable();
            s.PushString("UnderlyingSystemType");
            Push(s, t);
            s.RawSet(-3);
            s.Call(1, 1);
            ti.Class = s.Ref(LuaRegistry.Index);
            Action<IntPtr> load;
            if (wraps.TryGetValue(t, out load)) load(s.Handle);
            return ti;
        }

        // ---- registrations made by the generated wraps (Utils) ----

        internal void Register(IntPtr L, Type type, int idx, string name, lua_CSFunction f)
        {
            KLua s = KLua.FromIntPtr(L);
            TypeInfo ti = type != null ? (registering = Info(s, type)) : registering;
            if (f == null) return;
            switch (idx)
            {
                case Utils.CREATOR_IDX: ti.Creator = f; break;
                case Utils.GETTER_IDX: ti.Getters[name] = f; break;
                case Utils.SETTER_IDX: ti.Setters[name] = f; break;
                case Utils.CLS_GETTER_IDX: ti.ClsGetters[name] = f; break;
                case Utils.CLS_SETTER_IDX: ti.ClsSetters[name] = f; break;
                case Utils.METHOD_IDX:
                    GetRef(s, ti.Methods);
                    s.PushString(name);
                    PushFunction(s, f);
                    s.RawSet(-3);
                    s.Pop(1);
                    break;
            }
        }

        // ---- Lua -> C# ----

        public object FastGetCSObj(IntPtr L, int idx) { return GetCSObj(KLua.FromIntPtr(L), idx); }

        object GetCSObj(KLua s, int idx)
        {
            if (s.Type(idx) != LuaType.UserData) return null;
            int h = Marshal.ReadInt32(s.ToUserData(idx));
            return h >= 0 && h < objects.Count ? objects[h] : null;
        }

        Type ClassType(KLua s, int idx)
        {
            s.PushString("UnderlyingSystemType");
            s.RawGet(idx);
            Type t = GetCSObj(s, -1) as Type;
            s.Pop(1);
            return t;
        }

        public object GetObject(IntPtr L, int idx, Type type) { return GetObject(KLua.FromIntPtr(L), idx, type); }

        public void Get<T>(IntPtr L, int idx, out T v)
        {
            object o = GetObject(KLua.FromIntPtr(L), idx, typeof(T));
            v = o == null ? default(T) : (T)o;
        }

        public bool Assignable<T>(IntPtr L, int idx) { return Assignable(KLua.FromIntPtr(L), idx, typeof(T)); }

        static bool IsDelegate(Type t)
        {
            return typeof(Delegate).IsAssignableFrom(t) && t != typeof(Delegate) && t != typeof(MulticastDelegate);
        }

        bool Assignable(KLua s, int idx, Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            switch (s.Type(idx))
            {
                case LuaType.None:
                case LuaType.Nil: return !type.IsValueType || t != type;
                case LuaType.Boolean: return t == typeof(bool) || t == typeof(object);
                case LuaType.Number: return (t.IsPrimitive && t != typeof(bool) && t != typeof(IntPtr)) || t.IsEnum || t == typeof(decimal) || t == typeof(object);
                case LuaType.String: return t == typeof(string) || t == typeof(byte[]) || t == typeof(object);
                // A Lua table fits only where a LuaTable is assignable, and GetObject always turns
                // a table into a LuaTable. xLua also fills C# classes, structs, lists,
                // dictionaries and interfaces from a table.
                case LuaType.Table: return t.IsAssignableFrom(typeof(LuaTable));
                case LuaType.Function: return t.IsAssignableFrom(typeof(LuaFunction)) || IsDelegate(t);
                case LuaType.UserData:
                    object o = GetCSObj(s, idx);
                    return o != null && (t.IsInstanceOfType(o) || (t.IsEnum && o is Enum && Enum.GetUnderlyingType(o.GetType()) == Enum.GetUnderlyingType(t)));
            }
            return false;
        }

        internal object GetObject(KLua s, int idx, Type type)
        {
            Type t = type == null ? typeof(object) : Nullable.GetUnderlyingType(type) ?? type;
            switch (s.Type(idx))
            {
                case LuaType.Boolean: return s.ToBoolean(idx);
                case LuaType.Number:
                    if (t.IsEnum) return Enum.ToObject(t, s.ToInteger(idx));
                    if (t == typeof(string)) return s.ToString(idx, false);
                    if (t == typeof(double) || t == typeof(float) || t == typeof(decimal)) return Convert.ChangeType(s.ToNumber(idx), t);
                    long l = s.IsInteger(idx) ? s.ToInteger(idx) : (long)s.ToNumber(idx);
                    if (t == typeof(object)) return s.IsInteger(idx) ? (object)l : s.ToNumber(idx);
                    return t.IsPrimitive ? Convert.ChangeType(l, t) : null;
                case LuaType.String:
                    return t == typeof(byte[]) ? (object)s.ToBuffer(idx, false) : s.ToString(idx, false);
                case LuaType.Table:
                    s.PushCopy(idx);
                    return new LuaTable(s.Ref(LuaRegistry.Index), env);
                case LuaType.Function:
                    Delegate d;
                    if (IsDelegate(t) && delegates.TryGetValue((s.ToPointer(idx), t), out d)) return d;
                    s.PushCopy(idx);
                    LuaFunction f = new LuaFunction(s.Ref(LuaRegistry.Index), env);
                    return IsDelegate(t) ? delegates[(s.ToPointer(idx), t)] = MakeDelegate(t, f) : f;
                case LuaType.UserData:
                    object o = GetCSObj(s, idx);
                    return t.IsEnum && o is Enum && !t.IsInstanceOfType(o) ? Enum.ToObject(t, o) : o;
            }
            return null;
        }

        // The value at idx as type, or an error naming what was wanted.
        object Checked(KLua s, int idx, Type type)
        {
            if (!Assignable(s, idx, type)) throw new InvalidCastException(s.TypeName(s.Type(idx)) + " given where " + type + " is wanted");
            return GetObject(s, idx, type);
        }

        // A delegate of type dt that calls the Lua function f.
        static Delegate MakeDelegate(Type dt, LuaFunction f)
        {
            Func<LuaFunction, Delegate> make;
            if (!delegateMakers.TryGetValue(dt, out make))
            {
                MethodInfo invoke = dt.GetMethod("Invoke");
                ParameterExpression fp = Expression.Parameter(typeof(LuaFunction));
                ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
                Expression body = Expression.Call(fp, typeof(LuaFunction).GetMethod("Invoke", BindingFlags.NonPublic | BindingFlags.Instance),
                    Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))), Expression.Constant(invoke.ReturnType));
                if (invoke.ReturnType != typeof(void)) body = Expression.Convert(body, invoke.ReturnType);
                make = Expression.Lambda<Func<LuaFunction, Delegate>>(Expression.Lambda(dt, body, ps), fp).Compile();
                delegateMakers[dt] = make;
            }
            return make(f);
        }

        // ---- reflection ----

        static Type FindType(string name)
        {
            Type t;
            if (typeCache.TryGetValue(name, out t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(name);
                if (t != null) return typeCache[name] = t;
            }
            return null;
        }

        // A public field, property (not indexer), method group or (static) nested type named name.
        static object Member(TypeInfo ti, string name, bool isStatic)
        {
            Dictionary<string, object> cache = isStatic ? ti.Statics : ti.Members;
            object m;
            if (cache.TryGetValue(name, out m)) return m;
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
            m = (object)ti.Type.GetField(name, flags) ?? ti.Type.GetProperties(flags).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
            if (m == null)
            {
                MethodBase[] ms = ti.Type.GetMethods(flags).Where(x => x.Name == name && !x.ContainsGenericParameters).ToArray();
                if (ms.Length > 0) m = new MethodGroup { Methods = ms, HasSelf = !isStatic };
                else if (isStatic) m = ti.Type.GetNestedType(name);
            }
            return cache[name] = m;
        }

        // Calls the first of ms whose parameters take the Lua arguments from first on; pushes the result, then out/ref values.
        int CallMethod(KLua s, MethodBase[] ms, object self, int first)
        {
            int top = s.GetTop();
            foreach (MethodBase m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (!Args(s, ps, first, top, null)) continue;
                object[] args = new object[ps.Length];
                Args(s, ps, first, top, args);
                object ret = m is ConstructorInfo c ? c.Invoke(args) : m.Invoke(self, args);
                s.CheckStack(ps.Length + 8);
                int n = 0;
                if (m is ConstructorInfo || ((MethodInfo)m).ReturnType != typeof(void))
                {
                    Push(s, ret);
                    n++;
                }
                for (int i = 0; i < ps.Length; i++)
                {
                    if (!ps[i].ParameterType.IsByRef) continue;
                    Push(s, args[i]);
                    n++;
                }
                return n;
            }
            throw new ArgumentException("invalid arguments to " + ms.FirstOrDefault()?.DeclaringType + "." + ms.FirstOrDefault()?.Name);
        }

        // Whether the Lua arguments first..top fit ps (args null), or their values (args given).
        bool Args(KLua s, ParameterInfo[] ps, int first, int top, object[] args)
        {
            int i = first;
            for (int p = 0; p < ps.Length; p++)
            {
                Type t = ps[p].ParameterType;
                if (t.IsByRef)
                {
                    t = t.GetElementType();
                    if (ps[p].IsOut)
                    {
                        if (args != null) args[p] = t.IsValueType ? Activator.CreateInstance(t) : null;
                        continue;
                    }
                }
                if (p == ps.Length - 1 && ps[p].IsDefined(typeof(ParamArrayAttribute), false) && !(i == top && Assignable(s, i, t)))
                {
                    Type et = t.GetElementType();
                    Array rest = args == null ? null : Array.CreateInstance(et, Math.Max(0, top - i + 1));
                    for (int k = 0; i <= top; i++, k++)
                    {
                        if (args == null && !Assignable(s, i, et)) return false;
                        if (args != null) rest.SetValue(GetObject(s, i, et), k);
                    }
                    if (args != null) args[p] = rest;
                    continue;
                }
                if (i > top)
                {
                    if (!ps[p].HasDefaultValue) return false;
                    if (args != null) args[p] = ps[p].DefaultValue;
                    continue;
                }
                if (args == null && !Assignable(s, i, t)) return false;
                if (args != null) args[p] = GetObject(s, i, t);
                i++;
            }
            return i > top;
        }

        static int Error(IntPtr L, Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
        }

        // (a, b): a + b or a - b, one of them a delegate.
        static int Combine(IntPtr L, bool add)
        {
            KLua s = KLua.FromIntPtr(L);
            ObjectTranslator tr = ObjectTranslatorPool.Instance.Find(L);
            Type t = (tr.GetCSObj(s, 1) as Delegate ?? (Delegate)tr.GetCSObj(s, 2)).GetType();
            Delegate a = (Delegate)tr.Checked(s, 1, t), b = (Delegate)tr.Checked(s, 2, t);
            tr.Push(s, add ? Delegate.Combine(a, b) : Delegate.Remove(a, b));
            return 1;
        }

        // (callable, args...): a function or delegate userdata, or a class table (construct).
        static int Invoke(IntPtr L)
        {
            try
            {
                KLua s = KLua.FromIntPtr(L);
                ObjectTranslator tr = ObjectTranslatorPool.Instance.Find(L);
                if (s.Type(1) == LuaType.Table)
                {
                    Type t = tr.ClassType(s, 1);
                    TypeInfo ti = tr.Info(s, t);
                    if (ti.Creator != null) return ti.Creator(L);
                    if (t.IsValueType && s.GetTop() == 1)
                    {
                        tr.Push(s, Activator.CreateInstance(t));
                        return 1;
                    }
                    return tr.CallMethod(s, t.GetConstructors(), null, 2);
                }
                object o = tr.GetCSObj(s, 1);
                if (o is lua_CSFunction f)
                {
                    s.Remove(1);
                    return f(L);
                }
                if (o is MethodGroup g)
                {
                    object self = g.HasSelf ? tr.GetCSObj(s, 2) : null;
                    if (g.HasSelf && !g.Methods[0].DeclaringType.IsInstanceOfType(self))
                        throw new ArgumentException("call " + g.Methods[0].Name + " on an object, with ':'");
                    return tr.CallMethod(s, g.Methods, self, g.HasSelf ? 3 : 2);
                }
                if (o is Delegate d) return tr.CallMethod(s, new MethodBase[] { d.GetType().GetMethod("Invoke") }, d, 2);
                throw new InvalidOperationException("attempt to call a " + (o == null ? s.TypeName(s.Type(1)) : o.GetType().ToString()) + " value");
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
        }

        // (obj, key): getters and methods of a wrap, then public instance members; number keys index arrays and lists.
        static int ObjIndex(IntPtr L)
        {
            try
            {
                KLua s = KLua.FromIntPtr(L);
                ObjectTranslator tr = ObjectTranslatorPool.Instance.Find(L);
                object o = tr.GetCSObj(s, 1);
                if (s.Type(2) == LuaType.Number && o is IList list)
                {
                    tr.Push(s, list[(int)s.ToInteger(2)]);
                    return 1;
                }
                TypeInfo ti = tr.Info(s, o.GetType());
                string k = s.ToString(2, false);
                lua_CSFunction g;
                if (ti.Getters.TryGetValue(k, out g))
                {
                    s.Remove(2);
                    return g(L);
                }
                object m = Member(ti, k, false);
                if (m is FieldInfo fi) tr.Push(s, fi.GetValue(o));
                else if (m is PropertyInfo pi) tr.Push(s, pi.GetValue(o));
                else if (m is MethodGroup)
                {
                    tr.PushFunction(s, m);
                    tr.GetRef(s, ti.Methods);
                    s.PushString(k);
                    s.PushCopy(-3);
                    s.RawSet(-3);
                    s.Pop(1);
                }
                else s.PushNil();
                return 1;
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
        }

        // (obj, key, value)
        static int ObjNewIndex(IntPtr L)
        {
            try
            {
                KLua s = KLua.FromIntPtr(L);
                ObjectTranslator tr = ObjectTranslatorPool.Instance.Find(L);
                object o = tr.GetCSObj(s, 1);
                if (s.Type(2) == LuaType.Number && o is IList list)
                {
                    Type et = o.GetType().IsArray ? o.GetType().GetElementType() : o.GetType().GetProperty("Item")?.PropertyType ?? typeof(object);
                    list[(int)s.ToInteger(2)] = tr.Checked(s, 3, et);
                    return 0;
                }
                TypeInfo ti = tr.Info(s, o.GetType());
                string k = s.ToString(2, false);
                lua_CSFunction g;
                if (ti.Setters.TryGetValue(k, out g))
                {
                    s.Remove(2);
                    return g(L);
                }
                object m = Member(ti, k, false);
                if (m is FieldInfo fi) fi.SetValue(o, tr.Checked(s, 3, fi.FieldType));
                else if (m is PropertyInfo pi) pi.SetValue(o, tr.Checked(s, 3, pi.PropertyType));
                else throw new MissingMemberException(o.GetType().FullName, k);
                return 0;
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
        }

        // (class, key): static getters of a wrap, then public static members and nested types; methods, constants
        // and nested types are kept in the class table.
        static int ClsIndex(IntPtr L)
        {
            try
            {
                KLua s = KLua.FromIntPtr(L);
                ObjectTranslator tr = ObjectTranslatorPool.Instance.Find(L);
                TypeInfo ti = tr.Info(s, tr.ClassType(s, 1));
                string k = s.ToString(2, false);
                lua_CSFunction g;
                if (ti.ClsGetters.TryGetValue(k, out g)) return g(L);
                object m = Member(ti, k, true);
                bool keep = true;
                if (m is FieldInfo fi)
                {
                    tr.Push(s, fi.GetValue(null));
                    keep = fi.IsLiteral;
                }
                else if (m is PropertyInfo pi)
                {
                    tr.Push(s, pi.GetValue(null));
                    keep = false;
                }
                else if (m is MethodGroup) tr.PushFunction(s, m);
                else if (m is Type nested) tr.PushClass(s, nested);
                else
                {
                    s.PushNil();
                    keep = false;
                }
                if (keep)
                {
                    s.PushCopy(2);
                    s.PushCopy(-2);
                    s.RawSet(1);
                }
                return 1;
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
        }

        // (class, key, value)
        static int ClsNewIndex(IntPtr L)
        {
            try
            {
                KLua s = KLua.FromIntPtr(L);
                ObjectTranslator tr = ObjectTranslatorPool.Instance.Find(L);
                TypeInfo ti = tr.Info(s, tr.ClassType(s, 1));
                string k = s.ToString(2, false);
                lua_CSFunction g;
                if (ti.ClsSetters.TryGetValue(k, out g))
                {
                    s.Remove(1);
                    s.Remove(1);
                    return g(L);
                }
                object m = Member(ti, k, true);
                if (m is FieldInfo fi) fi.SetValue(null, tr.Checked(s, 3, fi.FieldType));
                else if (m is PropertyInfo pi) pi.SetValue(null, tr.Checked(s, 3, pi.PropertyType));
                else throw new MissingMemberException(ti.Type.FullName, k);
                return 0;
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
        }

        // (full name): the class table of a loaded type, or nothing (then the name is a namespace).
        static int FindType(IntPtr L)
        {
            try
            {
                KLua s = KLua.FromIntPtr(L);
                Type t = FindType(s.ToString(1, false));
                if (t == null) return 0;
                ObjectTranslatorPool.Instance.Find(L).PushClass(s, t);
                return 1;
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
        }

        static int ToStr(IntPtr L)
        {
            try
            {
                KLua s = KLua.FromIntPtr(L);
                object o = ObjectTranslatorPool.Instance.Find(L).GetCSObj(s, 1);
                s.PushString(o == null ? "null" : o.ToString());
                return 1;
            }
            catch (Exception e)
            {
                return Error(L, e);
            }
        }

        // __eq and __gc run bare (no closure), so they never raise.
        static int Eq(IntPtr L)
        {
            KLua s = KLua.FromIntPtr(L);
            bool eq = false;
            try
            {
                ObjectTranslator tr = ObjectTranslatorPool.Instance.Find(L);
                eq = Equals(tr.GetCSObj(s, 1), tr.GetCSObj(s, 2));
            }
            catch (Exception)
            {
            }
            s.PushBoolean(eq);
            return 1;
        }

        static int Gc(IntPtr L)
        {
            try
            {
                KLua s = KLua.FromIntPtr(L);
                ObjectTranslator tr = ObjectTranslatorPool.Instance.Find(L);
                int h = Marshal.ReadInt32(s.ToUserData(1));
                object o = tr.objects[h];
                int known;
                if (o != null && !o.GetType().IsValueType && tr.handles.TryGetValue(o, out known) && known == h) tr.handles.Remove(o);
                tr.objects[h] = null;
                tr.freeHandles.Push(h);
            }
            catch (Exception)
            {
            }
            return 0;
        }
    }
}
