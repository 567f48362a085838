/*
 * Runs Lua scripts in one shared xLua environment and caches imported modules. Reload builds a
 * fresh LuaEnv, registers the pb library and a loader for require, and then runs "main". Each
 * script name is cut down to its last segment and read through LuaEncryption from the
 * persistent-data or streaming-assets LuaScripts folder, a choice made once in Init. Imports run a
 * module once and reuse its result while CacheMode is on.
 */
using System;
using System.Collections.Generic;
using XLua;
using System.Text;

namespace AlroZa
{
    public class LuaManager:Manager<LuaManager>
    {
        public static bool CacheMode = true;
        private Dictionary<string, object> _importCache = new Dictionary<string, object>();

        LuaEnv _luaEnv;
        public LuaEnv GlobalLuaEnv
        {
            get
            {
                return _luaEnv;
            }
        }
        public bool StreamPath = false;

        public override void Init()
        {
            // This has to be set before Reload, because every file lookup reads StreamPath.
            StreamPath = CommonUtils.CheckDirectory(CommonUtils.GetPersistentDataPath() + "LuaScripts/");
            base.Init();
            Reload();
        }

        public void Reload()
        {
            System.GC.Collect();
            // Cached results belong to the previous environment, so they are dropped along with
            // it.
            _importCache.Clear();
            _luaEnv = new LuaEnv();
            _luaEnv.AddBuildin("pb", XLua.LuaDLL.Lua.LoadProtobuf);
            // Lua require goes through this loader, so required modules use the same folder and
            // decryption as scripts run directly.
            _luaEnv.AddLoader(ReadLuaContent);
            ExecuteScriptAtPath("main", false);
        }

        byte[] ReadLuaContent(ref string filename)
        {
            if (filename == "InMemory")
            {
                string script = "return {ccc = 9999}";
                return UTF8Encoding.UTF8.GetBytes(script);
            }
            else
            {
                return getLuaFile(filename);
            }
        }

        public byte[] getLuaFile(string luaPath)
        {
            // For example, "ui.login.lua" becomes "ui.login", then "ui/login", then "login", which
            // gives LuaScripts/login.lua. Any folder part is dropped, so names that differ only
            // there load the same file.
            if (luaPath.EndsWith(".lua")) luaPath = luaPath.Remove(luaPath.Length - 4);
            luaPath = luaPath.Replace('.', '/');
            luaPath = luaPath.Substring(luaPath.LastIndexOf('/') + 1);
            string path;
            if (StreamPath)
            {
                path = CommonUtils.GetPersistentDataPath() + "LuaScripts/" + luaPath + ".lua";
            }
            else
            {
                path = CommonUtils.GetStreamingAssetsPath() + "LuaScripts/" + luaPath + ".lua";
            }
            return Singleton<LuaEncryption>.Instance.Decrypt(path);
        }

        public object ExecuteScriptAtPath(string luaPath, bool newEnv = false)
        {
            byte[] scriptCode = getLuaFile(luaPath);
            if (newEnv)
            {
                return ExecuteScriptNewEnv(scriptCode, luaPath);
            }
            else
            {
                return ExecuteScript(scriptCode, luaPath);
            }
        }

        public LuaTable ExecuteScriptNewEnv(byte[] scriptCode, string file)
        {
            LuaTable scriptEnv = _luaEnv.NewTable();

            LuaTable meta = _luaEnv.NewTable();
            // Reads of missing names fall through to the globals, while the script's assignments
            // stay in scriptEnv.
            meta.Set("__index", _luaEnv.Global);
            scriptEnv.SetMetaTable(meta);
            // Only the C# reference is released; scriptEnv still holds the metatable.
            meta.Dispose();

            _luaEnv.DoString(UTF8Encoding.UTF8.GetString(scriptCode), file, scriptEnv);
            return scriptEnv;
        }

        public object ExecuteScript(byte[] scriptCode, string file="code")
        {
            object ret;
            ExecuteScript(scriptCode, out ret, file);
            return ret;
        }

        public bool ExecuteScript(byte[] scriptCode, out object ret,string file = "code")
        {
            object[] returnValues = _luaEnv.DoString(UTF8Encoding.UTF8.GetString(scriptCode), file);
            // A single return value is unwrapped, and zero or several values come back as the
            // array itself.
            if (returnValues != null && returnValues.Length == 1)
                ret = returnValues[0];
            else
                ret = returnValues;
            return true;
        }

        public object Import(string fileName)
        {
            // The suffix makes this cache key differ from TryImport's for the same module, so each
            // caches its own result, though getLuaFile loads the same file for both.
            return DoImportScript(fileName + ".lua");
        }

        public bool TryImport(string fileName,out object result)
        {
            result = DoImportScript(fileName);
            return true;
        }

        private object DoImportScript(string fileName)
        {
            object ret;
            // A stored null still counts as a hit, so a module that returned nothing does not run
            // again.
            if (!_importCache.TryGetValue(fileName, out ret))
            {
                ret = ExecuteScriptAtPath(fileName); 
                if (CacheMode)
                {
                    _importCache[fileName] = ret;
                }
            }
            return ret;
        }

        public void ClearAllCache()
        {
            _importCache.Clear();
        }

        public bool ClearCache(string fileName)
        {
            return _importCache.Remove(fileName);
        }
    }
}
