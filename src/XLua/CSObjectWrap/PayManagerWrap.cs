/*
 * Exposes PayManager to Lua through xLua by wiring Lua-visible names to static callbacks on a Lua
 * state. __Register fills the instance tables with seven methods, four field getters and four
 * field setters, then registers __CreateInstance so Lua can build new PayManager objects. Each
 * callback follows the same path: find the ObjectTranslator for the state, take the PayManager
 * from stack slot 1, convert the later slots to C# values, call the member, and return how many
 * values it pushed. Any C# exception becomes a Lua error carrying the exception text. None of
 * these names resolve in Lua until __Register has run on that state.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;

using XLua;
using System;

namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Holds only static callbacks; the instance constructor does nothing and keeps no state.
    /// </summary>
    public class PayManagerWrap 
    {
		public PayManagerWrap()
		{
		}
		
		/// <summary>
		/// Called once per Lua state. The object phase covers instance access (obj:Method(),
		/// obj.field), and the class phase covers constructing and static access.
		/// </summary>
		public static void __Register(System.IntPtr L)
		{
			// The translator is tied to this state and converts values between Lua stack slots and
			// C# objects in every callback below.
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(PayManager);
			// The trailing counts, 7 methods, 4 getters and 4 setters, equal the RegisterFunc
			// calls of each kind that follow. Adding or removing a registered member without
			// changing the matching count leaves them out of step.
			Utils.BeginObjectRegister(type, L, translator, 0, 7, 4, 4);
			
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetSelf", _m_SetSelf);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "InitAliPay", _m_InitAliPay);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "AliBuyShopItem", _m_AliBuyShopItem);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "AliPayCallBack", _m_AliPayCallBack);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "InitWeChatPay", _m_InitWeChatPay);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "WeChatBuyShopItem", _m_WeChatBuyShopItem);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "WeChatCallBack", _m_WeChatCallBack);
			
			
			// Field reads from Lua, such as obj.aliPay, go through these getters, each pushing the
			// current field value.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "weChatPayLuaCB", _g_get_weChatPayLuaCB);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "aliPayLuaCB", _g_get_aliPayLuaCB);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "aliPay", _g_get_aliPay);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "weChatPay", _g_get_weChatPay);
            
			// Assignments from Lua, such as obj.aliPayLuaCB = f, go through these setters, which
			// convert the assigned value to the field's C# type.
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "weChatPayLuaCB", _s_set_weChatPayLuaCB);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "aliPayLuaCB", _s_set_aliPayLuaCB);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "aliPay", _s_set_aliPay);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "weChatPay", _s_set_weChatPay);
            
			
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    // Passes __CreateInstance as the creator. The last two counts are zero because
		    // PayManager has no static getters or setters registered here.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
			Utils.EndClassRegister(type, L, translator);
		}
		
		/// <summary>
		/// The attribute marks a static method that native Lua code calls directly, which
		/// ahead-of-time compiled Mono builds need for such callbacks. Each callback below carries
		/// it for that reason.
		/// </summary>
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
			
			try {
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// Only exactly one stack value is accepted, so any constructor arguments push the
				// count past one and fall through to the invalid-arguments error.
				if(LuaDLL.Lua.lua_gettop(L) == 1)
				{
				    PayManager gen_ret = new PayManager();
					// Pushes the new object to Lua, and the return of 1 tells Lua that one result
					// is on the stack.
					translator.Push(L, gen_ret);
			        
			        
                    return 1;
				} 
				
			} catch(System.Exception gen_e) {
				// luaL_error raises a Lua error with the full exception text, so a constructor
				// failure appears in Lua as an error with the C# message.
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
			}
            // Reached only when the stack count is not 1.
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to PayManager constructor!");
            
        }
        
		
        
		
        
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SetSelf(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                // Slot 1 holds the object the method was called on with colon syntax. If it does
                // not resolve to a PayManager, the cast or the call throws, and the catch reports
                // the exception as a Lua error.
                PayManager gen_to_be_invoked = (PayManager)translator.FastGetCSObj(L, 1);
                // Slot 2 is converted to a LuaTable reference and handed to SetSelf.
                LuaTable gen_param0 = (LuaTable)translator.GetObject(L, 2, typeof(LuaTable));
                
                gen_to_be_invoked.SetSelf( gen_param0 );
                
                
                
                // Returns 0 because SetSelf pushes nothing back to Lua.
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_InitAliPay(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                PayManager gen_to_be_invoked = (PayManager)translator.FastGetCSObj(L, 1);
                
                // Takes no arguments beyond the object, so only slot 1 is read.
                gen_to_be_invoked.InitAliPay(  );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_AliBuyShopItem(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                PayManager gen_to_be_invoked = (PayManager)translator.FastGetCSObj(L, 1);
                // Slot 2 is read as a string. Under Lua's own rules a number in that slot is
                // converted to its string form.
                string gen_param0 = LuaAPI.lua_tostring(L, 2);
                
                gen_to_be_invoked.AliBuyShopItem( gen_param0 );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_AliPayCallBack(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                PayManager gen_to_be_invoked = (PayManager)translator.FastGetCSObj(L, 1);
                // Same string conversion of slot 2 as in AliBuyShopItem.
                string gen_param0 = LuaAPI.lua_tostring(L, 2);
                
                gen_to_be_invoked.AliPayCallBack( gen_param0 );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_InitWeChatPay(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                PayManager gen_to_be_invoked = (PayManager)translator.FastGetCSObj(L, 1);
                
                gen_to_be_invoked.InitWeChatPay(  );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_WeChatBuyShopItem(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                PayManager gen_to_be_invoked = (PayManager)translator.FastGetCSObj(L, 1);
                string gen_param0 = LuaAPI.lua_tostring(L, 2);
                
                gen_to_be_invoked.WeChatBuyShopItem( gen_param0 );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_WeChatCallBack(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                PayManager gen_to_be_invoked = (PayManager)translator.FastGetCSObj(L, 1);
                // Unlike the other callbacks, WeChatCallBack takes its argument as an int read
                // from slot 2.
                int gen_param0 = LuaAPI.xlua_tointeger(L, 2);
                
                gen_to_be_invoked.WeChatCallBack( gen_param0 );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_weChatPayLuaCB(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PayManager gen_to_be_invoked = (PayManager)translator.FastGetCSObj(L, 1);
                
			        // Pushes the stored LuaFunction as is, so Lua gets the same callback that was
			        // last assigned through the matching setter.
			        translator.Push(L, gen_to_be_invoked.weChatPayLuaCB);
			    
			    
			    
			    
			    
			    // Every getter returns 1, meaning exactly one value is on the stack for the field
			    // read.
			    return 1;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_aliPayLuaCB(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PayManager gen_to_be_invoked = (PayManager)translator.FastGetCSObj(L, 1);
                
			        translator.Push(L, gen_to_be_invoked.aliPayLuaCB);
			    
			    
			    
			    
			    
			    return 1;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_aliPay(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PayManager gen_to_be_invoked = (PayManager)translator.FastGetCSObj(L, 1);
                
			        // aliPay and weChatPay are pushed as C# objects through the translator, so Lua
			        // receives a reference it can call members on.
			        translator.Push(L, gen_to_be_invoked.aliPay);
			    
			    
			    
			    
			    
			    return 1;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_weChatPay(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PayManager gen_to_be_invoked = (PayManager)translator.FastGetCSObj(L, 1);
                
			        translator.Push(L, gen_to_be_invoked.weChatPay);
			    
			    
			    
			    
			    
			    return 1;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_weChatPayLuaCB(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PayManager gen_to_be_invoked = (PayManager)translator.FastGetCSObj(L, 1);
                
			    
			    
                    // For a setter, slot 1 is the object and slot 2 is the assigned value. The
                    // value is converted to a LuaFunction before being stored.
                    gen_to_be_invoked.weChatPayLuaCB = (LuaFunction)translator.GetObject(L, 2, typeof(LuaFunction));
			    
			    
			    
			    // Setters push nothing, so they return 0.
			    return 0;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_aliPayLuaCB(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PayManager gen_to_be_invoked = (PayManager)translator.FastGetCSObj(L, 1);
                
			    
			    
                    gen_to_be_invoked.aliPayLuaCB = (LuaFunction)translator.GetObject(L, 2, typeof(LuaFunction));
			    
			    
			    
			    return 0;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_aliPay(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PayManager gen_to_be_invoked = (PayManager)translator.FastGetCSObj(L, 1);
                
			    
			    
                    // The value is converted to AliComponent. A Lua value that cannot convert
                    // throws on the cast, and the catch turns that into a Lua error.
                    gen_to_be_invoked.aliPay = (AliComponent)translator.GetObject(L, 2, typeof(AliComponent));
			    
			    
			    
			    return 0;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_weChatPay(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PayManager gen_to_be_invoked = (PayManager)translator.FastGetCSObj(L, 1);
                
			    
			    
                    // Same conversion pattern for the WeChatComponent field.
                    gen_to_be_invoked.weChatPay = (WeChatComponent)translator.GetObject(L, 2, typeof(WeChatComponent));
			    
			    
			    
			    return 0;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		
		
		
		
    }
}
