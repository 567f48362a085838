/*
 * Binds a Lua table to a GameObject so Lua code can act as a component. The first table bound,
 * whether it is assigned directly or returned by a script through LoadLuaFile, gets the component,
 * its GameObject, its Transform and a GetControl function written into it. Its Start, Update,
 * FixedUpdate, LateUpdate and OnDestroy functions are read into delegates. Each Unity callback
 * calls the matching delegate with the table as the Lua self argument.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using XLua;


namespace AlroZa
{
    public class LuaBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Takes the Lua table first, so Lua can call it with method syntax, as in
        /// self:GetControl("Image", "Icon").
        /// </summary>
        public delegate UnityEngine.Object GetControlDelegate(object self, string typeName, string uri);
        private System.Action<object> luaStart;
        private System.Action<object> luaUpdate;
        private System.Action<object> luaFixedUpdate;
        private System.Action<object> luaLateUpdate;
        private System.Action<object> luaOnDestroy;
        private System.Action<object> luaOnMouseDown;
        private System.Action<object> luaOnMouseUp;
        private LuaTable _luaObj;
        public string luaFile = string.Empty;


        /// <summary>
        /// Set by InitLuaFunc and never cleared, so binding happens at most once, and a table
        /// assigned later is stored but not bound.
        /// </summary>
        private bool initialized;

        public LuaTable luaObj
        {
            get
            {
                return _luaObj;
            }
            set
            {
                _luaObj = value;
                // Binding on assignment means a table set before Start has its fields ready when
                // the Lua Start runs.
                Init();
            }
        }

        public void Init()
        {
            if (initialized)
            {
                return;
            }

            if (luaObj != null)
            {
                InitLuaFunc();
            }

        }

        public void LoadLuaFile(string luaPath)
        {
            // A script that returns something other than a table leaves luaObj null, and nothing
            // is bound.
            luaObj = Singleton<LuaManager>.Instance.ExecuteScriptAtPath(luaPath, false) as LuaTable;
        }

        void InitLuaFunc()
        {
            initialized = true;
            GetControlDelegate getControlDelegate = new GetControlDelegate(GetControl0);
            luaObj.Set<string, LuaBehaviour.GetControlDelegate>("GetControl", getControlDelegate);
            luaObj.Set<string, LuaBehaviour>("controller", this);
            luaObj.Set<string, GameObject>("gameObject", gameObject);
            luaObj.Set<string, Transform>("transform", transform);
            // A function missing from the table leaves its delegate null, so the matching Unity
            // callback does nothing.
            luaObj.Get<string, System.Action<object>>("Start", out luaStart);
            luaObj.Get<string, System.Action<object>>("Update", out luaUpdate);
            luaObj.Get<string, System.Action<object>>("FixedUpdate", out luaFixedUpdate);
            luaObj.Get<string, System.Action<object>>("LateUpdate", out luaLateUpdate);
            luaObj.Get<string, System.Action<object>>("OnDestroy", out luaOnDestroy);
        }

        public UnityEngine.Object GetControl(string typeName, string uri, Transform findTrans)
        {
            return GetControl(typeName, uri, findTrans, true);
        }

        public UnityEngine.Object GetControl0(object self,string typeName, string uri)
        {
            return GetControl(typeName, uri);
        }

        public UnityEngine.Object GetControl(string typeName, string uri)
        {
            return GetControl(typeName, uri, null, true);
        }

        public UnityEngine.Object GetControl(string typeName, string uri, Transform findTrans ,bool isLog)
        {
            if (findTrans == null)
            {
                findTrans = transform;
            }
            // The uri is a Transform.Find path relative to findTrans, so "Panel/OkButton" reaches
            // a grandchild.
            Transform childTrans = findTrans.Find(uri);
            if(childTrans == null)
            {
                return null;
            }
            // GameObject is not a component, so GetComponent cannot return it, and it is matched
            // by name.
            if (typeName == "GameObject")
            {
                 return childTrans.gameObject;
            }
            return childTrans.GetComponent(typeName);
        }

        public void Start()
        {
            // If luaObj is still null here, the Lua Start never runs, even if a table is assigned
            // later.
            Init();
            if (luaStart != null)
            {
                luaStart(luaObj);
            }
        }

        // Update is called once per frame
        public void Update()
        {
            if (luaUpdate != null)
            {
                luaUpdate(luaObj);
            }
        }

        void FixedUpdate()
        {
            if (luaFixedUpdate != null)
            {
                luaFixedUpdate(luaObj);
            }

        }

        public void LateUpdate()
        {
            if (luaLateUpdate != null)
            {
                luaLateUpdate(luaObj);
            }
        }

        public void OnDestroy()
        {
            if (luaOnDestroy != null)
            {
                luaOnDestroy(luaObj);
            }
            // Dropping the delegates releases their references to Lua functions before the table
            // itself is released.
            luaOnDestroy = null;
            luaUpdate = null;
            luaStart = null;
            luaFixedUpdate = null;
            luaLateUpdate = null;
            if (luaObj != null) luaObj.Dispose();
        }
    }
}
