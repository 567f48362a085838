/*
 * Exposes Purchaser to Lua through xLua so Lua scripts can drive in-app purchasing built on
 * UnityEngine.Purchasing. __Register maps ten instance methods and two callback fields to static
 * callbacks, plus one static string field and a constructor on the class side. Each instance
 * callback finds the state's ObjectTranslator, takes the Purchaser from stack slot 1, converts the
 * remaining slots, including Unity Purchasing enums and interfaces, then calls the member and
 * returns the number of values pushed. The static field accessors skip the object lookup and work
 * on stack slot 1 directly. Every C# exception is reported back as a Lua error carrying its text.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;

using XLua;
using System;

namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Stateless holder of callbacks; the empty constructor exists only so the type can be
    /// instantiated.
    /// </summary>
    public class PurchaserWrap 
    {
		public PurchaserWrap()
		{
		}
		
		public static void __Register(System.IntPtr L)
		{
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(Purchaser);
			// The trailing counts equal the registrations that follow: 10 methods, 2 getters and 2
			// setters. Keep them in step when members change.
			Utils.BeginObjectRegister(type, L, translator, 0, 10, 2, 2);
			
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RegisterProductId", _m_RegisterProductId);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetSelf", _m_SetSelf);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Init", _m_Init);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "InitializePurchasing", _m_InitializePurchasing);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "BuyProductID", _m_BuyProductID);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RestorePurchases", _m_RestorePurchases);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnInitialized", _m_OnInitialized);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnInitializeFailed", _m_OnInitializeFailed);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ProcessPurchase", _m_ProcessPurchase);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnPurchaseFailed", _m_OnPurchaseFailed);
			
			
			// PayFailedCallBack and PaySucceedCallBack are LuaFunction fields, so Lua can both
			// read and replace them through these accessors.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "PayFailedCallBack", _g_get_PayFailedCallBack);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "PaySucceedCallBack", _g_get_PaySucceedCallBack);
            
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "PayFailedCallBack", _s_set_PayFailedCallBack);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "PaySucceedCallBack", _s_set_PaySucceedCallBack);
            
			
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    // The last two counts, 1 and 1, match the single static getter and single static
		    // setter for kProductIDConsumable registered next.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 1, 1);
			// Class-level accessors are reached as Purchaser.kProductIDConsumable in Lua rather
			// than through an instance.
			Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "kProductIDConsumable", _g_get_kProductIDConsumable);
            
			Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "kProductIDConsumable", _s_set_kProductIDConsumable);
            
			
			Utils.EndClassRegister(type, L, translator);
		}
		
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
			
			try {
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// Exactly one stack value means no constructor arguments were given. Any other
				// count skips creation and reaches the invalid-arguments error below.
				if(LuaDLL.Lua.lua_gettop(L) == 1)
				{
				    Purchaser gen_ret = new Purchaser();
					translator.Push(L, gen_ret);
			        
			        
                    return 1;
				} 
				
			} catch(System.Exception gen_e) {
				// Exceptions from the Purchaser constructor are reported as Lua errors with the
				// exception text.
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
			}
            // Reached only when the argument count check fails.
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to Purchaser constructor!");
            
        }
        
		
        
		
        
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_RegisterProductId(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                // Slot 1 must hold a Purchaser. Otherwise the cast or the call throws, and the
                // catch reports a Lua error.
                Purchaser gen_to_be_invoked = (Purchaser)translator.FastGetCSObj(L, 1);
                string gen_param0 = LuaAPI.lua_tostring(L, 2);
                // Slot 3 is converted to the UnityEngine.Purchasing.ProductType enum through the
                // translator's typed Get, while slot 2 supplies the product id string.
                UnityEngine.Purchasing.ProductType gen_param1;translator.Get(L, 3, out gen_param1);
                
                gen_to_be_invoked.RegisterProductId( gen_param0, gen_param1 );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SetSelf(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                Purchaser gen_to_be_invoked = (Purchaser)translator.FastGetCSObj(L, 1);
                // Slot 2 is passed to SetSelf as a LuaTable reference.
                LuaTable gen_param0 = (LuaTable)translator.GetObject(L, 2, typeof(LuaTable));
                
                gen_to_be_invoked.SetSelf( gen_param0 );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_Init(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                Purchaser gen_to_be_invoked = (Purchaser)translator.FastGetCSObj(L, 1);
                
                // Init, InitializePurchasing and RestorePurchases read nothing beyond slot 1.
                gen_to_be_invoked.Init(  );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_InitializePurchasing(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                Purchaser gen_to_be_invoked = (Purchaser)translator.FastGetCSObj(L, 1);
                
                gen_to_be_invoked.InitializePurchasing(  );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_BuyProductID(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                Purchaser gen_to_be_invoked = (Purchaser)translator.FastGetCSObj(L, 1);
                // The product id comes from slot 2 as a string, and a Lua number there is turned
                // into its string form.
                string gen_param0 = LuaAPI.lua_tostring(L, 2);
                
                gen_to_be_invoked.BuyProductID( gen_param0 );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_RestorePurchases(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                Purchaser gen_to_be_invoked = (Purchaser)translator.FastGetCSObj(L, 1);
                
                gen_to_be_invoked.RestorePurchases(  );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_OnInitialized(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                Purchaser gen_to_be_invoked = (Purchaser)translator.FastGetCSObj(L, 1);
                // Slots 2 and 3 are converted to the IStoreController and IExtensionProvider
                // interfaces. A value that does not convert throws on the cast, which becomes a
                // Lua error.
                UnityEngine.Purchasing.IStoreController gen_param0 = (UnityEngine.Purchasing.IStoreController)translator.GetObject(L, 2, typeof(UnityEngine.Purchasing.IStoreController));
                UnityEngine.Purchasing.IExtensionProvider gen_param1 = (UnityEngine.Purchasing.IExtensionProvider)translator.GetObject(L, 3, typeof(UnityEngine.Purchasing.IExtensionProvider));
                
                gen_to_be_invoked.OnInitialized( gen_param0, gen_param1 );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_OnInitializeFailed(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                Purchaser gen_to_be_invoked = (Purchaser)translator.FastGetCSObj(L, 1);
                // The failure reason in slot 2 is converted to the InitializationFailureReason
                // enum.
                UnityEngine.Purchasing.InitializationFailureReason gen_param0;translator.Get(L, 2, out gen_param0);
                
                gen_to_be_invoked.OnInitializeFailed( gen_param0 );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_ProcessPurchase(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                Purchaser gen_to_be_invoked = (Purchaser)translator.FastGetCSObj(L, 1);
                UnityEngine.Purchasing.PurchaseEventArgs gen_param0 = (UnityEngine.Purchasing.PurchaseEventArgs)translator.GetObject(L, 2, typeof(UnityEngine.Purchasing.PurchaseEventArgs));
                
                    // ProcessPurchase is the only wrapped method here with a result. The
                    // PurchaseProcessingResult is pushed, so this callback returns 1 instead of 0.
                    UnityEngine.Purchasing.PurchaseProcessingResult gen_ret = gen_to_be_invoked.ProcessPurchase( gen_param0 );
                    translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_OnPurchaseFailed(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                Purchaser gen_to_be_invoked = (Purchaser)translator.FastGetCSObj(L, 1);
                // Slot 2 is converted to a Product object and slot 3 to the PurchaseFailureReason
                // enum.
                UnityEngine.Purchasing.Product gen_param0 = (UnityEngine.Purchasing.Product)translator.GetObject(L, 2, typeof(UnityEngine.Purchasing.Product));
                UnityEngine.Purchasing.PurchaseFailureReason gen_param1;translator.Get(L, 3, out gen_param1);
                
                gen_to_be_invoked.OnPurchaseFailed( gen_param0, gen_param1 );
                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_kProductIDConsumable(RealStatePtr L)
        {
		    try {
                
			    // A static field needs no object, so no translator lookup is made. The string is
			    // pushed straight onto the stack as the single result.
			    LuaAPI.lua_pushstring(L, Purchaser.kProductIDConsumable);
			    
			    return 1;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_PayFailedCallBack(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Purchaser gen_to_be_invoked = (Purchaser)translator.FastGetCSObj(L, 1);
                
			        // Pushes the LuaFunction last stored in the field, letting Lua read back the
			        // failure callback it assigned.
			        translator.Push(L, gen_to_be_invoked.PayFailedCallBack);
			    
			    
			    
			    
			    
			    return 1;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_PaySucceedCallBack(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Purchaser gen_to_be_invoked = (Purchaser)translator.FastGetCSObj(L, 1);
                
			        // Same as the failure callback getter, for the success callback field.
			        translator.Push(L, gen_to_be_invoked.PaySucceedCallBack);
			    
			    
			    
			    
			    
			    return 1;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_kProductIDConsumable(RealStatePtr L)
        {
		    try {
                
			    // For a static setter there is no object in slot 1, so the new value itself sits
			    // in slot 1, unlike the instance setters where it is in slot 2.
			    Purchaser.kProductIDConsumable = LuaAPI.lua_tostring(L, 1);
			    
			    
			    return 0;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_PayFailedCallBack(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Purchaser gen_to_be_invoked = (Purchaser)translator.FastGetCSObj(L, 1);
                
			    
			    
                    // Slot 1 is the Purchaser and slot 2 the new value, converted to LuaFunction
                    // before it replaces the stored failure callback.
                    gen_to_be_invoked.PayFailedCallBack = (LuaFunction)translator.GetObject(L, 2, typeof(LuaFunction));
			    
			    
			    
			    return 0;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_PaySucceedCallBack(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Purchaser gen_to_be_invoked = (Purchaser)translator.FastGetCSObj(L, 1);
                
			    
			    
                    // Same conversion as the failure callback setter. The stored function replaces
                    // any earlier success callback.
                    gen_to_be_invoked.PaySucceedCallBack = (LuaFunction)translator.GetObject(L, 2, typeof(LuaFunction));
			    
			    
			    
			    return 0;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		
		
		
		
    }
}
