/*
 * Exposes static helpers to Lua scripts run through xLua: fixed platform flags, conversion from
 * screen points to UI coordinates, adapters that wrap a Lua function and its self table as
 * UnityAction delegates, DOTween shortcuts, particle and component checks, and reading of protobuf
 * definition files. Each adapter's delegate calls the Lua function with self first and the event
 * value second, so Lua receives method-style arguments. GetProtoFile reads the LuaManager and
 * LuaEncryption singletons, and NumberChange keeps writing into its Text while the tween runs.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLua;

namespace AlroZa
{
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class LuaDefinition
    {
        /// <summary>
        /// These four flags are fixed answers, not detected at run time: Lua always sees an Android
        /// build that is not the editor, iOS or standalone, whatever device runs it.
        /// </summary>
        public static bool UNITY_ANDROID()
        {
            return true;
        }

        public static bool UNITY_EDITOR()
        {
            return false;
        }


        public static bool UNITY_IOS()
        {
            return false;
        }

        public static bool UNITY_STANDALONE()
        {
            return false;
        }

        public static Vector3 ScreenPointToLocalPointInRectangle(Canvas canvas, Vector3 mousePosition)
        {
            Debug.Log("ScreenPointToLocalPointInRectangle");
            // The as cast passes null, not an exception, when the canvas transform is not a
            // RectTransform. The utility's success flag is discarded, its out value is returned
            // either way, and z is set to 0.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, mousePosition, canvas.worldCamera, out Vector2 localPosition);
            return new Vector3(localPosition.x,localPosition.y,0);
        }

        //Lua Action中实现真正Delegate C#代理
        public static UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData> GetUnityAction(LuaTable self, LuaFunction luaFunction)
        {
            // The closure holds self and luaFunction, so the Lua function stays referenced while
            // this delegate is registered as a listener.
            return (UnityEngine.EventSystems.BaseEventData msg) =>
            {
                luaFunction.Call(self, msg);
            };
        }

        //Lua Action中实现真正Delegate C#代理
        public static UnityEngine.Events.UnityAction<System.Collections.IEnumerator> GetUnityAnsyAction(LuaTable self, LuaFunction luaFunction)
        {
            return (System.Collections.IEnumerator msg) =>
            {
                luaFunction.Call(self, msg);
            };
        }

        /// <summary>
        /// Lua Action中实现真正Delegate C#代理
        /// </summary>
        /// <param name="self"></param>
        /// <param name="luaFunction"></param>
        /// <returns></returns>
        public static UnityEngine.Events.UnityAction<float> GetUnityActionFloat(LuaTable self, LuaFunction luaFunction)
        {
            return (float msg) =>
            {
                luaFunction.Call(self, msg);
            };
        }


        //Lua Action中实现真正Delegate C#代理
        public static UnityEngine.Events.UnityAction<int> GetUnityActionInt(LuaTable self, LuaFunction luaFunction)
        {
            return (int msg) =>
            {
                luaFunction.Call(self, msg);
            };
        }
        /// <summary>
        /// Lua Action中实现真正Delegate C#代理
        /// </summary>
        /// <param name="self"></param>
        /// <param name="luaFunction"></param>
        /// <returns></returns>
        public static UnityEngine.Events.UnityAction<bool> GetUnityActionBoolean(LuaTable self, LuaFunction luaFunction)
        {
            return (bool msg) =>
            {
                luaFunction.Call(self, msg);
            };
        }
        public static UnityEngine.Events.UnityAction<string> GetUnityActionString(LuaTable self, LuaFunction luaFunction, params object[] param)
        {
            return (string msg) =>
            {
                // Under C# params rules, param goes to Lua as one third argument, the array
                // itself, not as its values spread out.
                luaFunction.Call(self, msg, param);
            };
        }
        //数字滚动 
        public static Tweener NumberChange(Text text, float numberFrom, float change, float duration)
        {

            // Tweens from numberFrom to numberFrom + change and shows the floor of each step. From
            // 10 with change 5, the text runs from 10 to 15; 12.7 shows 12, and -0.5 shows -1.
            var targetNumber = numberFrom + change;
                
            return DOTween.To
                (
                 (value) =>
                 {
                     // Floor rounds toward negative infinity, and joining the double with an empty
                     // string formats it using the current culture.
                     double floored = System.Math.Floor(value);
                     text.text = floored + "";
                 }
                , numberFrom, targetNumber, duration
                );
        }
        /// <summary>
        /// 获取Protobuf 类型对应的类（string格式）
        /// </summary>
        /// <param name="protoPath"></param>
        /// <returns></returns>
        public static string GetProtoFile(string protoPath)
        {
            string path;
            // StreamPath picks the persistent copy over the streaming one. The file name is
            // appended directly, so the base path must end in a separator; for "msg.proto" the
            // persistent case reads PersistentDataPath + "LuaScripts/msg.proto".
            if (Singleton<LuaManager>.Instance.StreamPath)
            {
                path = Constant.PersistentDataPath + "LuaScripts/" + protoPath;
            }
            else
            {
                path = Constant.StreamingAssetPath + "LuaScripts/" + protoPath;
            }

            return System.Text.Encoding.UTF8.GetString(Singleton<LuaEncryption>.Instance.Decrypt(path));
        }


        /// <summary>
        /// 为了使LoopType不为0(C#Lua转型有bug)
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static LoopType GetLoopType(int type)
        {
            LoopType loopType = LoopType.Incremental;

            // The int is checked against the enum before the cast. With DOTween's Restart, Yoyo
            // and Incremental as 0, 1 and 2, an input of 1 gives Yoyo and 7 falls back to
            // Incremental.
            if (System.Enum.IsDefined(typeof(LoopType), type))
            {
                loopType = (LoopType)System.Enum.ToObject(typeof(LoopType), type);
            }

            return loopType;
        }

        /// <summary>
        /// 国际化方法
        /// </summary>
        /// <param name="Key">所要国际化的字符串唯一key</param>
        /// <returns></returns>
        public static string GetInternationalText(LuaTable self, LuaFunction luaFunction, string Key)
        {
            // Calls the Lua function with self and the key, and returns its first return value
            // converted with ToString.
            object[] objs = luaFunction.Call(self, Key);
            return objs[0].ToString();

        }

        public static bool JudgeComponent(GameObject gameObject, System.Type type)
        {
            Component com = gameObject.GetComponent(type);

            return com != null;
        }

        /// <summary>
        /// Object here resolves to UnityEngine.Object, so Unity's null comparison applies: a
        /// destroyed object gives false even though Lua still holds a reference to it.
        /// </summary>
        public static bool JudgeComponent(Object obj)
        {
            return obj != null;
        }

        public static float GetParticleStartSize(ParticleSystem particleSystem)
        {
            // Reads only the constant of the start-size curve, which is meaningful when the curve
            // is in constant mode.
            return particleSystem.main.startSize.constant;
        }

        public static void SetParticleStartSize(ParticleSystem particleSystem, float size)
        {
            // MainModule is a struct that writes through to the particle system. It must sit in a
            // local because assigning a property on particleSystem.main directly does not compile.
            ParticleSystem.MainModule main = particleSystem.main;
            main.startSize = size;
        }

        public static Vector2 ScreenPointToLocalPointInRectangle(Transform transform, Vector2 position, Camera pressEventCamera)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, position, pressEventCamera, out Vector2 localPoint);
            return localPoint;
        }


        public static bool JudgeScreenPointToLocalPointInRectangle(Transform transform, Vector2 position, Camera pressEventCamera)
        {
            // True when the screen ray hits the rectangle's plane, even if the point lies outside
            // the rectangle; the local point is discarded.
            return RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, position, pressEventCamera, out Vector2 localPoint);
        }

        public static Tweener ShortcutExtensionsDOColor(Material target, Color endValue, float duration)
        {
            return ShortcutExtensions.DOColor(target, endValue, duration);
        }

        public static Tweener ShortcutExtensionsDOFade(Material target, float endValue, float duration)
        {
            return ShortcutExtensions.DOFade(target, endValue, duration);
        }
        public static List<string> GetStringList()
        {
            return new List<string>();
        }

        public static Tweener DOTweenModuleUIDOColor(Graphic target, Color endValue, float duration)
        {
            return DOTweenModuleUI.DOColor(target, endValue, duration);
        }
        public static Tweener DOTweenModuleUIDOFade(Graphic target, float endValue, float duration)
        {
            return DOTweenModuleUI.DOFade(target, endValue, duration);
        }

        public static bool StringContains(string text,string value)
        {
            // Ordinal, case-sensitive match; a null text or value throws.
            return text.Contains(value);
        }
    
        public static System.DateTime GetDateTime(int year,int month,int day, int hour, int minute)
        {
            // Seconds are always 0. Out-of-range parts, such as month 13, throw
            // ArgumentOutOfRangeException.
            return new System.DateTime(year, month, day, hour, minute, 0);

        }

    }
}
