/*
 * Exposes DragonBones.UnityFactory to Lua through xLua: __Register fills the instance metatable
 * with eleven methods and one getter, and the class table with a constructor and one static
 * getter. Each callback looks up the ObjectTranslator for the Lua state it was given, and instance
 * callbacks read the target factory from stack slot 1. Most methods then choose an overload by the
 * total stack count and the Lua types of the remaining slots, testing branches in written order so
 * the first match wins. When no branch matches, a Lua error names the method. Any C# exception is
 * caught and raised as a Lua error prefixed "c# exception:". The int each callback returns is how
 * many Lua results it pushed.
 */
using System;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;


namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Holds only static callbacks and keeps no state of its own; every call gets its translator
    /// and target afresh from the Lua state it is handed.
    /// </summary>
    public class DragonBonesUnityFactoryWrap
    {
		/// <summary>
		/// Must run for a Lua state before scripts touch UnityFactory. It first builds the
		/// per-instance side (methods and getter) between BeginObjectRegister and
		/// EndObjectRegister, then the class-table side (constructor and static getter) between
		/// BeginClassRegister and EndClassRegister. Each Begin/End pair has to enclose its own
		/// RegisterFunc calls.
		/// </summary>
		public static void __Register(RealStatePtr L)
		{
			// The translator is tied to this Lua state and is used below to wrap C# objects for
			// Lua, and to read them back from the stack.
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(DragonBones.UnityFactory);
			// The 11 and 1 passed here equal the eleven METHOD_IDX registrations and the single
			// GETTER_IDX registration that follow. If a member is added or removed, keep these
			// counts in step with the RegisterFunc calls.
			Utils.BeginObjectRegister(type, L, translator, 0, 11, 1, 0);
			
			
			
			// The string is the name Lua scripts index on an instance, for example
			// factory:BuildArmatureComponent("name"). It does not have to match the name of the C#
			// callback.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "BuildArmatureComponent", _m_BuildArmatureComponent);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetTextureDisplay", _m_GetTextureDisplay);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Clear", _m_Clear);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "LoadData", _m_LoadData);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "LoadDragonBonesData", _m_LoadDragonBonesData);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "LoadTextureAtlasData", _m_LoadTextureAtlasData);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RefreshAllTextureAtlas", _m_RefreshAllTextureAtlas);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ReplaceDisplay", _m_ReplaceDisplay);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ReplaceSlotDisplay", _m_ReplaceSlotDisplay);
			// Both cache members are registered like the other methods, but their callbacks below
			// do no overload or type dispatch.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetCacheUnityDragonBonesData", _m_GetCacheUnityDragonBonesData);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "AddCacheUnityDragonBonesData", _m_AddCacheUnityDragonBonesData);
            
			
			// Only a getter is registered for soundEventManager, with no SETTER_IDX entry and a
			// setter count of 0, so Lua can read this member but not assign it.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "soundEventManager", _g_get_soundEventManager);
            
			
			// The remaining hook arguments are all null, so the instance side has nothing beyond
			// the functions registered above.
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    // Calling the class table from Lua runs __CreateInstance. The last count is 0 because
		    // no static setter is registered.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 1, 0);
			
			
            
			// factory is reachable on the class table, not on instances, and has no setter, so Lua
			// can only read it.
			Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "factory", _g_get_factory);
            
			
			Utils.EndClassRegister(type, L, translator);
            
		}

        
		/// <summary>
		/// Constructor entry. Slot 1 is never read as an argument; the optional DataParser sits at
		/// slot 2. So UnityFactory() leaves a top of 1, and UnityFactory(parser) leaves a top of 2.
		/// Any other count, or a slot-2 value that does not pass the DataParser check, raises the
		/// constructor error.
		/// </summary>
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The parser overload is tested first. A two-slot call whose second value is not
                // assignable to DataParser does not fall back to the parameterless constructor,
                // because that branch needs a top of exactly 1.
                if(LuaAPI.lua_gettop(L) == 2 && translator.Assignable<DragonBones.DataParser>(L, 2))
				{
					DragonBones.DataParser _dataParser = (DragonBones.DataParser)translator.GetObject(L, 2, typeof(DragonBones.DataParser));
					
					var gen_ret = new DragonBones.UnityFactory(_dataParser);
					// The new factory is wrapped by the translator and left on the stack as the
					// single result.
					translator.Push(L, gen_ret);
				}
				else if(LuaAPI.lua_gettop(L) == 1)
				{
					
					var gen_ret = new DragonBones.UnityFactory();
					translator.Push(L, gen_ret);
				}
				else
				{
					// For example, passing two extra arguments (top 3) lands here. luaL_error
					// raises a Lua error, so the return is reached only formally.
					return LuaAPI.luaL_error(L, "invalid arguments to DragonBones.UnityFactory constructor!");
				}
				
            } catch(System.Exception gen_e) {
                // Catches exceptions from the C# constructor and reports them to Lua with the
                // exception text appended.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached only after one of the two constructor branches has pushed a value.
            return 1;
        }

        
        /// <summary>
        /// Six overloads, tried from top 7 down to top 2, where slot 1 is the factory and slots 2
        /// to 5 are names. A name slot passes its check only if it holds nil or a Lua string, so a
        /// number such as 5 in slot 2 fails every branch. For example,
        /// factory:BuildArmatureComponent("hero", nil, nil, nil, go) has top 6 and takes the second
        /// branch.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_BuildArmatureComponent(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // FastGetCSObj reads the object at slot 1, which a colon call fills with the
                // factory. A dot call without the factory puts the first argument there instead.
                DragonBones.UnityFactory gen_to_be_invoked = (DragonBones.UnityFactory)translator.FastGetCSObj(L, 1);
            
            
                
                
                // The count includes the factory in slot 1, so it is one more than the number of
                // arguments the script wrote.
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // The seven-slot form requires an actual boolean at slot 7. Passing nil or a
                // number there fails this test, and since no other branch accepts a top of 7, the
                // call ends in the invalid-arguments error.
                if(gen_param_count == 7 && (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4))&& (LuaAPI.lua_isnil(L, 5) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 5))&& translator.Assignable<UnityEngine.GameObject>(L, 6)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 7)) 
                {
                    string _armatureName = LuaAPI.lua_tostring(L, 2);
                    string _dragonBonesName = LuaAPI.lua_tostring(L, 3);
                    string _skinName = LuaAPI.lua_tostring(L, 4);
                    string _textureAtlasName = LuaAPI.lua_tostring(L, 5);
                    UnityEngine.GameObject _display = (UnityEngine.GameObject)translator.GetObject(L, 6, typeof(UnityEngine.GameObject));
                    // lua_toboolean converts the boolean slot already verified above.
                    bool _inheritAnimation = LuaAPI.lua_toboolean(L, 7);
                    
                        // Forwards all six values. Shorter branches below call the C# method with
                        // fewer arguments, leaving the trailing parameters to the C# overloads.
                        var gen_ret = gen_to_be_invoked.BuildArmatureComponent( _armatureName, _dragonBonesName, _skinName, _textureAtlasName, _display, _inheritAnimation );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    // One result, the value returned by BuildArmatureComponent.
                    return 1;
                }
                // Same layout as the seven-slot form minus the trailing boolean, so slot 6 must be
                // assignable to GameObject.
                if(gen_param_count == 6 && (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4))&& (LuaAPI.lua_isnil(L, 5) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 5))&& translator.Assignable<UnityEngine.GameObject>(L, 6)) 
                {
                    string _armatureName = LuaAPI.lua_tostring(L, 2);
                    string _dragonBonesName = LuaAPI.lua_tostring(L, 3);
                    string _skinName = LuaAPI.lua_tostring(L, 4);
                    string _textureAtlasName = LuaAPI.lua_tostring(L, 5);
                    UnityEngine.GameObject _display = (UnityEngine.GameObject)translator.GetObject(L, 6, typeof(UnityEngine.GameObject));
                    
                        var gen_ret = gen_to_be_invoked.BuildArmatureComponent( _armatureName, _dragonBonesName, _skinName, _textureAtlasName, _display );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Four name slots and nothing else; no GameObject is passed.
                if(gen_param_count == 5 && (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4))&& (LuaAPI.lua_isnil(L, 5) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 5))) 
                {
                    string _armatureName = LuaAPI.lua_tostring(L, 2);
                    string _dragonBonesName = LuaAPI.lua_tostring(L, 3);
                    string _skinName = LuaAPI.lua_tostring(L, 4);
                    string _textureAtlasName = LuaAPI.lua_tostring(L, 5);
                    
                        var gen_ret = gen_to_be_invoked.BuildArmatureComponent( _armatureName, _dragonBonesName, _skinName, _textureAtlasName );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Three name slots: armature, DragonBones data and skin names.
                if(gen_param_count == 4 && (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4))) 
                {
                    string _armatureName = LuaAPI.lua_tostring(L, 2);
                    string _dragonBonesName = LuaAPI.lua_tostring(L, 3);
                    string _skinName = LuaAPI.lua_tostring(L, 4);
                    
                        var gen_ret = gen_to_be_invoked.BuildArmatureComponent( _armatureName, _dragonBonesName, _skinName );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Two name slots: armature and DragonBones data names.
                if(gen_param_count == 3 && (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))) 
                {
                    string _armatureName = LuaAPI.lua_tostring(L, 2);
                    string _dragonBonesName = LuaAPI.lua_tostring(L, 3);
                    
                        var gen_ret = gen_to_be_invoked.BuildArmatureComponent( _armatureName, _dragonBonesName );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Single-name form, e.g. factory:BuildArmatureComponent("hero") gives top 2.
                // Calling with no name at all (top 1) matches nothing here.
                if(gen_param_count == 2 && (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))) 
                {
                    string _armatureName = LuaAPI.lua_tostring(L, 2);
                    
                        var gen_ret = gen_to_be_invoked.BuildArmatureComponent( _armatureName );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when the count is outside 2 to 7, or when a slot has the wrong Lua type for
            // the branch with that count.
            return LuaAPI.luaL_error(L, "invalid arguments to DragonBones.UnityFactory.BuildArmatureComponent!");
        }
        
        /// <summary>
        /// Two overloads distinguished only by count. Top 3 passes a texture name and an atlas
        /// name, top 2 passes just the texture name. Both slots accept nil or a string.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_GetTextureDisplay(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DragonBones.UnityFactory gen_to_be_invoked = (DragonBones.UnityFactory)translator.FastGetCSObj(L, 1);
            
            
                
                
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                if(gen_param_count == 3 && (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))) 
                {
                    string _textureName = LuaAPI.lua_tostring(L, 2);
                    string _textureAtlasName = LuaAPI.lua_tostring(L, 3);
                    
                        var gen_ret = gen_to_be_invoked.GetTextureDisplay( _textureName, _textureAtlasName );
                        // The returned display object is pushed as the only result.
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                if(gen_param_count == 2 && (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))) 
                {
                    string _textureName = LuaAPI.lua_tostring(L, 2);
                    
                        var gen_ret = gen_to_be_invoked.GetTextureDisplay( _textureName );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // For example, factory:GetTextureDisplay() has top 1 and matches neither branch.
            return LuaAPI.luaL_error(L, "invalid arguments to DragonBones.UnityFactory.GetTextureDisplay!");
        }
        
        /// <summary>
        /// Two overloads of a void method, so both branches return 0 results. factory:Clear(true)
        /// has top 2 and a boolean, so it takes the first branch. factory:Clear() has top 1 and
        /// takes the second. factory:Clear(nil) still has top 2, but nil is not a boolean, so it
        /// errors rather than falling back.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_Clear(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DragonBones.UnityFactory gen_to_be_invoked = (DragonBones.UnityFactory)translator.FastGetCSObj(L, 1);
            
            
                
                
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Only a real Lua boolean is accepted for the dispose flag; numbers and strings
                // are rejected by this type test.
                if(gen_param_count == 2 && LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 2)) 
                {
                    bool _disposeData = LuaAPI.lua_toboolean(L, 2);
                    
                    gen_to_be_invoked.Clear( _disposeData );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 1) 
                {
                    
                    gen_to_be_invoked.Clear( );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Raised for any count other than 1 or 2, or for a non-boolean second argument.
            return LuaAPI.luaL_error(L, "invalid arguments to DragonBones.UnityFactory.Clear!");
        }
        
        /// <summary>
        /// Four overloads taking a UnityDragonBonesData at slot 2, with optional trailing values
        /// checked by exact Lua type: boolean at 3, then numbers at 4 and 5. For example,
        /// LoadData(data, true, 0.5) has top 4 and takes the three-argument branch.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_LoadData(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DragonBones.UnityFactory gen_to_be_invoked = (DragonBones.UnityFactory)translator.FastGetCSObj(L, 1);
            
            
                
                
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Every trailing slot must carry the type the C# parameter expects; a string
                // holding digits in slot 4 does not pass as a number.
                if(gen_param_count == 5&& translator.Assignable<DragonBones.UnityDragonBonesData>(L, 2)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) 
                {
                    DragonBones.UnityDragonBonesData _dragonBonesData = (DragonBones.UnityDragonBonesData)translator.GetObject(L, 2, typeof(DragonBones.UnityDragonBonesData));
                    bool _isGlobal = LuaAPI.lua_toboolean(L, 3);
                    // lua_tonumber yields a double, and the cast narrows it to float, so values
                    // beyond float precision are rounded. For example, 0.1 becomes the nearest
                    // float.
                    float _slotZOrder = (float)LuaAPI.lua_tonumber(L, 4);
                    float _armatureZOrder = (float)LuaAPI.lua_tonumber(L, 5);
                    
                        // The loaded data object returned by the factory is pushed back as the
                        // single result.
                        var gen_ret = gen_to_be_invoked.LoadData( _dragonBonesData, _isGlobal, _slotZOrder, _armatureZOrder );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                if(gen_param_count == 4&& translator.Assignable<DragonBones.UnityDragonBonesData>(L, 2)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) 
                {
                    DragonBones.UnityDragonBonesData _dragonBonesData = (DragonBones.UnityDragonBonesData)translator.GetObject(L, 2, typeof(DragonBones.UnityDragonBonesData));
                    bool _isGlobal = LuaAPI.lua_toboolean(L, 3);
                    float _slotZOrder = (float)LuaAPI.lua_tonumber(L, 4);
                    
                        var gen_ret = gen_to_be_invoked.LoadData( _dragonBonesData, _isGlobal, _slotZOrder );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                if(gen_param_count == 3&& translator.Assignable<DragonBones.UnityDragonBonesData>(L, 2)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)) 
                {
                    DragonBones.UnityDragonBonesData _dragonBonesData = (DragonBones.UnityDragonBonesData)translator.GetObject(L, 2, typeof(DragonBones.UnityDragonBonesData));
                    bool _isGlobal = LuaAPI.lua_toboolean(L, 3);
                    
                        var gen_ret = gen_to_be_invoked.LoadData( _dragonBonesData, _isGlobal );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Minimal form: only the data object, with every other parameter left to the C#
                // overload.
                if(gen_param_count == 2&& translator.Assignable<DragonBones.UnityDragonBonesData>(L, 2)) 
                {
                    DragonBones.UnityDragonBonesData _dragonBonesData = (DragonBones.UnityDragonBonesData)translator.GetObject(L, 2, typeof(DragonBones.UnityDragonBonesData));
                    
                        var gen_ret = gen_to_be_invoked.LoadData( _dragonBonesData );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Raised when slot 2 is not assignable to UnityDragonBonesData, or when a trailing
            // slot has the wrong Lua type.
            return LuaAPI.luaL_error(L, "invalid arguments to DragonBones.UnityFactory.LoadData!");
        }
        
        /// <summary>
        /// Two families of overloads. Branches at tops 4, 3 and 2 take a TextAsset at slot 2.
        /// Branches at tops 5, 4 and 3 take a string or nil at slot 2, followed by more name slots
        /// and an optional number. The TextAsset branch for a given count is tested before the
        /// string branch with the same count.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_LoadDragonBonesData(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DragonBones.UnityFactory gen_to_be_invoked = (DragonBones.UnityFactory)translator.FastGetCSObj(L, 1);
            
            
                
                
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // The TextAsset four-slot form needs a name (nil or string) at slot 3 and a number
                // at slot 4. A four-slot call with a string at slot 2 skips this branch and is
                // matched later, at the three-string branch.
                if(gen_param_count == 4&& translator.Assignable<UnityEngine.TextAsset>(L, 2)&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) 
                {
                    UnityEngine.TextAsset _dragonBoensFile = (UnityEngine.TextAsset)translator.GetObject(L, 2, typeof(UnityEngine.TextAsset));
                    string _name = LuaAPI.lua_tostring(L, 3);
                    // The scale is narrowed from a Lua number (double) to float.
                    float _scale = (float)LuaAPI.lua_tonumber(L, 4);
                    
                        var gen_ret = gen_to_be_invoked.LoadDragonBonesData( _dragonBoensFile, _name, _scale );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // With top 3, a TextAsset plus a name lands here. Two strings at slots 2 and 3
                // fall through to the final branch of this method.
                if(gen_param_count == 3&& translator.Assignable<UnityEngine.TextAsset>(L, 2)&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))) 
                {
                    UnityEngine.TextAsset _dragonBoensFile = (UnityEngine.TextAsset)translator.GetObject(L, 2, typeof(UnityEngine.TextAsset));
                    string _name = LuaAPI.lua_tostring(L, 3);
                    
                        var gen_ret = gen_to_be_invoked.LoadDragonBonesData( _dragonBoensFile, _name );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                if(gen_param_count == 2&& translator.Assignable<UnityEngine.TextAsset>(L, 2)) 
                {
                    UnityEngine.TextAsset _dragonBoensFile = (UnityEngine.TextAsset)translator.GetObject(L, 2, typeof(UnityEngine.TextAsset));
                    
                        var gen_ret = gen_to_be_invoked.LoadDragonBonesData( _dragonBoensFile );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // String family, five slots: two data strings, a name, and a number at slot 5 for
                // the scale.
                if(gen_param_count == 5&& (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4))&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) 
                {
                    string _dragonBoensData = LuaAPI.lua_tostring(L, 2);
                    string _textureData = LuaAPI.lua_tostring(L, 3);
                    string _name = LuaAPI.lua_tostring(L, 4);
                    float _scale = (float)LuaAPI.lua_tonumber(L, 5);
                    
                        var gen_ret = gen_to_be_invoked.LoadDragonBonesData( _dragonBoensData, _textureData, _name, _scale );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // With four string-or-nil slots and no scale, the call goes to the three-string
                // overload.
                if(gen_param_count == 4&& (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4))) 
                {
                    string _dragonBoensData = LuaAPI.lua_tostring(L, 2);
                    string _textureData = LuaAPI.lua_tostring(L, 3);
                    string _name = LuaAPI.lua_tostring(L, 4);
                    
                        var gen_ret = gen_to_be_invoked.LoadDragonBonesData( _dragonBoensData, _textureData, _name );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Two string-or-nil slots; only the data and texture strings are forwarded.
                if(gen_param_count == 3&& (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))) 
                {
                    string _dragonBoensData = LuaAPI.lua_tostring(L, 2);
                    string _textureData = LuaAPI.lua_tostring(L, 3);
                    
                        var gen_ret = gen_to_be_invoked.LoadDragonBonesData( _dragonBoensData, _textureData );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // For example, a single string argument (top 2) matches no branch, because the top-2
            // branch here requires a TextAsset.
            return LuaAPI.luaL_error(L, "invalid arguments to DragonBones.UnityFactory.LoadDragonBonesData!");
        }
        
        /// <summary>
        /// Like LoadDragonBonesData, this has an object family (a TextureAtlas at slot 2, tops 5,
        /// 4, 3) tested before a string family (tops 6, 5, 4, 3). The two top-5 branches differ
        /// both at slot 2 and at slot 5: the object family wants a boolean there, the string family
        /// a number.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_LoadTextureAtlasData(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DragonBones.UnityFactory gen_to_be_invoked = (DragonBones.UnityFactory)translator.FastGetCSObj(L, 1);
            
            
                
                
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Object family, five slots: atlas, name, scale number, and an autoCreate boolean.
                if(gen_param_count == 5&& translator.Assignable<DragonBones.UnityDragonBonesData.TextureAtlas>(L, 2)&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 5)) 
                {
                    DragonBones.UnityDragonBonesData.TextureAtlas _data = (DragonBones.UnityDragonBonesData.TextureAtlas)translator.GetObject(L, 2, typeof(DragonBones.UnityDragonBonesData.TextureAtlas));
                    string _name = LuaAPI.lua_tostring(L, 3);
                    float _scale = (float)LuaAPI.lua_tonumber(L, 4);
                    // The autoCreate flag must be a real Lua boolean; nil in this slot fails the
                    // branch.
                    bool _autoCreate = LuaAPI.lua_toboolean(L, 5);
                    
                        var gen_ret = gen_to_be_invoked.LoadTextureAtlasData( _data, _name, _scale, _autoCreate );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                if(gen_param_count == 4&& translator.Assignable<DragonBones.UnityDragonBonesData.TextureAtlas>(L, 2)&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) 
                {
                    DragonBones.UnityDragonBonesData.TextureAtlas _data = (DragonBones.UnityDragonBonesData.TextureAtlas)translator.GetObject(L, 2, typeof(DragonBones.UnityDragonBonesData.TextureAtlas));
                    string _name = LuaAPI.lua_tostring(L, 3);
                    float _scale = (float)LuaAPI.lua_tonumber(L, 4);
                    
                        var gen_ret = gen_to_be_invoked.LoadTextureAtlasData( _data, _name, _scale );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                if(gen_param_count == 3&& translator.Assignable<DragonBones.UnityDragonBonesData.TextureAtlas>(L, 2)&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))) 
                {
                    DragonBones.UnityDragonBonesData.TextureAtlas _data = (DragonBones.UnityDragonBonesData.TextureAtlas)translator.GetObject(L, 2, typeof(DragonBones.UnityDragonBonesData.TextureAtlas));
                    string _name = LuaAPI.lua_tostring(L, 3);
                    
                        var gen_ret = gen_to_be_invoked.LoadTextureAtlasData( _data, _name );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // String family, six slots: two data strings, a name, a scale number at slot 5 and
                // a boolean at slot 6.
                if(gen_param_count == 6&& (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4))&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 6)) 
                {
                    string _textureAtlasJSON = LuaAPI.lua_tostring(L, 2);
                    string _textureAtlasTexture = LuaAPI.lua_tostring(L, 3);
                    string _name = LuaAPI.lua_tostring(L, 4);
                    // The scale is narrowed to float, like the other scale slots in this file.
                    float _scale = (float)LuaAPI.lua_tonumber(L, 5);
                    bool _autoCreate = LuaAPI.lua_toboolean(L, 6);
                    
                        var gen_ret = gen_to_be_invoked.LoadTextureAtlasData( _textureAtlasJSON, _textureAtlasTexture, _name, _scale, _autoCreate );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Five string-family slots ending in a number. A boolean at slot 5 would not match
                // here and could only match the object-family branch tested earlier.
                if(gen_param_count == 5&& (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4))&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) 
                {
                    string _textureAtlasJSON = LuaAPI.lua_tostring(L, 2);
                    string _textureAtlasTexture = LuaAPI.lua_tostring(L, 3);
                    string _name = LuaAPI.lua_tostring(L, 4);
                    float _scale = (float)LuaAPI.lua_tonumber(L, 5);
                    
                        var gen_ret = gen_to_be_invoked.LoadTextureAtlasData( _textureAtlasJSON, _textureAtlasTexture, _name, _scale );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                if(gen_param_count == 4&& (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4))) 
                {
                    string _textureAtlasJSON = LuaAPI.lua_tostring(L, 2);
                    string _textureAtlasTexture = LuaAPI.lua_tostring(L, 3);
                    string _name = LuaAPI.lua_tostring(L, 4);
                    
                        var gen_ret = gen_to_be_invoked.LoadTextureAtlasData( _textureAtlasJSON, _textureAtlasTexture, _name );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Shortest string form: just the two data strings.
                if(gen_param_count == 3&& (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))) 
                {
                    string _textureAtlasJSON = LuaAPI.lua_tostring(L, 2);
                    string _textureAtlasTexture = LuaAPI.lua_tostring(L, 3);
                    
                        var gen_ret = gen_to_be_invoked.LoadTextureAtlasData( _textureAtlasJSON, _textureAtlasTexture );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Raised when no branch accepts the given count and types, for example a number at
            // slot 2.
            return LuaAPI.luaL_error(L, "invalid arguments to DragonBones.UnityFactory.LoadTextureAtlasData!");
        }
        
        /// <summary>
        /// Checks neither count nor type. Slot 2 is read with GetObject and cast to
        /// UnityArmatureComponent. A non-matching object makes the cast throw, and the catch turns
        /// that into a Lua error. Extra arguments beyond slot 2 are ignored.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_RefreshAllTextureAtlas(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DragonBones.UnityFactory gen_to_be_invoked = (DragonBones.UnityFactory)translator.FastGetCSObj(L, 1);
                DragonBones.UnityArmatureComponent _unityArmature = (DragonBones.UnityArmatureComponent)translator.GetObject(L, 2, typeof(DragonBones.UnityArmatureComponent));
                gen_to_be_invoked.RefreshAllTextureAtlas( _unityArmature );
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // No value is returned to Lua.
            return 0;
        }
        
        /// <summary>
        /// Two void overloads: slot, display data and an index number at top 4, or just slot and
        /// data at top 3.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_ReplaceDisplay(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DragonBones.UnityFactory gen_to_be_invoked = (DragonBones.UnityFactory)translator.FastGetCSObj(L, 1);
            
            
                
                
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // The index is read with xlua_tointeger, so a fractional Lua number is
                // converted to an integer rather than rejected.
                if(gen_param_count == 4&& translator.Assignable<DragonBones.Slot>(L, 2)&& translator.Assignable<DragonBones.DisplayData>(L, 3)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) 
                {
                    DragonBones.Slot _slot = (DragonBones.Slot)translator.GetObject(L, 2, typeof(DragonBones.Slot));
                    DragonBones.DisplayData _data = (DragonBones.DisplayData)translator.GetObject(L, 3, typeof(DragonBones.DisplayData));
                    int _index = LuaAPI.xlua_tointeger(L, 4);
                    
                    // Nothing is pushed, so the branch returns 0 Lua results.
                    gen_to_be_invoked.ReplaceDisplay( _slot, _data, _index );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 3&& translator.Assignable<DragonBones.Slot>(L, 2)&& translator.Assignable<DragonBones.DisplayData>(L, 3)) 
                {
                    DragonBones.Slot _slot = (DragonBones.Slot)translator.GetObject(L, 2, typeof(DragonBones.Slot));
                    DragonBones.DisplayData _data = (DragonBones.DisplayData)translator.GetObject(L, 3, typeof(DragonBones.DisplayData));
                    
                    // Index-less form; the C# overload supplies any remaining parameter.
                    gen_to_be_invoked.ReplaceDisplay( _slot, _data );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when slot 2 is not a Slot, slot 3 is not DisplayData, or the count is not 3
            // or 4.
            return LuaAPI.luaL_error(L, "invalid arguments to DragonBones.UnityFactory.ReplaceDisplay!");
        }
        
        /// <summary>
        /// Four void overloads for tops 10 to 7. Slots 2 to 5 are names (string or nil), slot 6 a
        /// Slot, slot 7 a Texture2D, then an optional Material at 8, boolean at 9 and index number
        /// at 10. With no branch below top 7, calls that leave out the texture are rejected.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_ReplaceSlotDisplay(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DragonBones.UnityFactory gen_to_be_invoked = (DragonBones.UnityFactory)translator.FastGetCSObj(L, 1);
            
            
                
                
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Every slot is type-checked in full before any value is read. A mismatch anywhere
                // moves on to the next branch, which has a different count and so cannot match
                // either.
                if(gen_param_count == 10&& (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4))&& (LuaAPI.lua_isnil(L, 5) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 5))&& translator.Assignable<DragonBones.Slot>(L, 6)&& translator.Assignable<UnityEngine.Texture2D>(L, 7)&& translator.Assignable<UnityEngine.Material>(L, 8)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 9)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 10)) 
                {
                    string _dragonBonesName = LuaAPI.lua_tostring(L, 2);
                    string _armatureName = LuaAPI.lua_tostring(L, 3);
                    string _slotName = LuaAPI.lua_tostring(L, 4);
                    string _displayName = LuaAPI.lua_tostring(L, 5);
                    DragonBones.Slot _slot = (DragonBones.Slot)translator.GetObject(L, 6, typeof(DragonBones.Slot));
                    UnityEngine.Texture2D _mainTexture = (UnityEngine.Texture2D)translator.GetObject(L, 7, typeof(UnityEngine.Texture2D));
                    UnityEngine.Material _material = (UnityEngine.Material)translator.GetObject(L, 8, typeof(UnityEngine.Material));
                    bool _isFlipWidth = LuaAPI.lua_toboolean(L, 9);
                    // The index slot goes through xlua_tointeger, the same conversion used for the
                    // index in ReplaceDisplay.
                    int _index = LuaAPI.xlua_tointeger(L, 10);
                    
                    gen_to_be_invoked.ReplaceSlotDisplay( _dragonBonesName, _armatureName, _slotName, _displayName, _slot, _mainTexture, _material, _isFlipWidth, _index );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 9&& (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4))&& (LuaAPI.lua_isnil(L, 5) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 5))&& translator.Assignable<DragonBones.Slot>(L, 6)&& translator.Assignable<UnityEngine.Texture2D>(L, 7)&& translator.Assignable<UnityEngine.Material>(L, 8)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 9)) 
                {
                    string _dragonBonesName = LuaAPI.lua_tostring(L, 2);
                    string _armatureName = LuaAPI.lua_tostring(L, 3);
                    string _slotName = LuaAPI.lua_tostring(L, 4);
                    string _displayName = LuaAPI.lua_tostring(L, 5);
                    DragonBones.Slot _slot = (DragonBones.Slot)translator.GetObject(L, 6, typeof(DragonBones.Slot));
                    UnityEngine.Texture2D _mainTexture = (UnityEngine.Texture2D)translator.GetObject(L, 7, typeof(UnityEngine.Texture2D));
                    UnityEngine.Material _material = (UnityEngine.Material)translator.GetObject(L, 8, typeof(UnityEngine.Material));
                    bool _isFlipWidth = LuaAPI.lua_toboolean(L, 9);
                    
                    // Nine-slot form: everything but the index.
                    gen_to_be_invoked.ReplaceSlotDisplay( _dragonBonesName, _armatureName, _slotName, _displayName, _slot, _mainTexture, _material, _isFlipWidth );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 8&& (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4))&& (LuaAPI.lua_isnil(L, 5) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 5))&& translator.Assignable<DragonBones.Slot>(L, 6)&& translator.Assignable<UnityEngine.Texture2D>(L, 7)&& translator.Assignable<UnityEngine.Material>(L, 8)) 
                {
                    string _dragonBonesName = LuaAPI.lua_tostring(L, 2);
                    string _armatureName = LuaAPI.lua_tostring(L, 3);
                    string _slotName = LuaAPI.lua_tostring(L, 4);
                    string _displayName = LuaAPI.lua_tostring(L, 5);
                    DragonBones.Slot _slot = (DragonBones.Slot)translator.GetObject(L, 6, typeof(DragonBones.Slot));
                    UnityEngine.Texture2D _mainTexture = (UnityEngine.Texture2D)translator.GetObject(L, 7, typeof(UnityEngine.Texture2D));
                    UnityEngine.Material _material = (UnityEngine.Material)translator.GetObject(L, 8, typeof(UnityEngine.Material));
                    
                    // Eight-slot form: names, slot, texture and material.
                    gen_to_be_invoked.ReplaceSlotDisplay( _dragonBonesName, _armatureName, _slotName, _displayName, _slot, _mainTexture, _material );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 7&& (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2))&& (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3))&& (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4))&& (LuaAPI.lua_isnil(L, 5) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 5))&& translator.Assignable<DragonBones.Slot>(L, 6)&& translator.Assignable<UnityEngine.Texture2D>(L, 7)) 
                {
                    string _dragonBonesName = LuaAPI.lua_tostring(L, 2);
                    string _armatureName = LuaAPI.lua_tostring(L, 3);
                    string _slotName = LuaAPI.lua_tostring(L, 4);
                    string _displayName = LuaAPI.lua_tostring(L, 5);
                    DragonBones.Slot _slot = (DragonBones.Slot)translator.GetObject(L, 6, typeof(DragonBones.Slot));
                    UnityEngine.Texture2D _mainTexture = (UnityEngine.Texture2D)translator.GetObject(L, 7, typeof(UnityEngine.Texture2D));
                    
                    // Seven-slot minimum: names, slot and texture only.
                    gen_to_be_invoked.ReplaceSlotDisplay( _dragonBonesName, _armatureName, _slotName, _displayName, _slot, _mainTexture );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // For example, passing only the four names (top 5) falls below the seven-slot minimum
            // and lands here.
            return LuaAPI.luaL_error(L, "invalid arguments to DragonBones.UnityFactory.ReplaceSlotDisplay!");
        }
        
        /// <summary>
        /// A single overload with no count or type check. Slot 2 is read with lua_tostring whatever
        /// it holds, and the lookup result is pushed as one value.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_GetCacheUnityDragonBonesData(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DragonBones.UnityFactory gen_to_be_invoked = (DragonBones.UnityFactory)translator.FastGetCSObj(L, 1);
                string _cachedTextAssetName = LuaAPI.lua_tostring(L, 2);
                
                    var gen_ret = gen_to_be_invoked.GetCacheUnityDragonBonesData( _cachedTextAssetName );
                    // The cached data found under that name is pushed as the single result,
                    // whether or not the lookup found an entry.
                    translator.Push(L, gen_ret);
                    
                
                
                
                
                return 1;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        /// <summary>
        /// A single overload with no count check. Slot 2 is cast to UnityDragonBonesData, so an
        /// object of another type throws, and the catch reports it to Lua.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_AddCacheUnityDragonBonesData(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DragonBones.UnityFactory gen_to_be_invoked = (DragonBones.UnityFactory)translator.FastGetCSObj(L, 1);
                DragonBones.UnityDragonBonesData _unityData = (DragonBones.UnityDragonBonesData)translator.GetObject(L, 2, typeof(DragonBones.UnityDragonBonesData));
                
                // Nothing is pushed back; the call returns 0 results.
                gen_to_be_invoked.AddCacheUnityDragonBonesData( _unityData );
                
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        
        /// <summary>
        /// Static getter. It reads no stack slot and pushes the current value of
        /// UnityFactory.factory on each access, so Lua sees whatever that field holds at read time.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_factory(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                    translator.Push(L, DragonBones.UnityFactory.factory);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Instance getter. It reads the factory from slot 1 and pushes its soundEventManager.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_soundEventManager(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DragonBones.UnityFactory gen_to_be_invoked = (DragonBones.UnityFactory)translator.FastGetCSObj(L, 1);
                    // PushAny picks the push method from the runtime type of the value, instead of
                    // from a compile-time overload of Push.
                    translator.PushAny(L, gen_to_be_invoked.soundEventManager);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        
    }
}
