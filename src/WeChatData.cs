/*
 * Serializable holders for a WeChat access-token result and a WeChat user profile. Because they
 * are public fields on [Serializable] classes, Unity's JsonUtility can fill them, matching each
 * field by its exact name.
 */
using UnityEngine;
using XLua;

[System.Serializable]
public class WeChatData {

    //普通参数
    public string access_token; //接口调用凭证
    public string expires_in; //access_token接口调用凭证超时时间，单位（秒）
    public string refresh_token; //用户刷新access_token
    public string openid; //用户唯一标识
    public string scope; //用户授权的作用域，使用逗号（,）分隔

}
[System.Serializable]
public class WeChatUserData {
    //用户信息
    public string openid;
    public string nickname;
    public int sex;
    public string province;
    public string city;
    public string country;
    public string headimgurl;
    public string[] privilege;
    public string unionid;
}
