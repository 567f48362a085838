/*
 * Init loads the LuaUpdateTips object from TIPS_PATH and puts the given text into its first Text
 * child.
 */
using UnityEngine;
using UnityEngine.UI;

public class LuaUpdateTips {
    Text text;
   public LuaUpdateTips() {
	}
	public  void Init(string content) {
		GameObject resource = ResourceManager.LoadGameObjectResource("LuaUpdateTips",Constant.TIPS_PATH, true);
		text = resource.GetComponentInChildren<Text>();
		text.text = content;
	}
}
