namespace RenteNor.ad
{
    // 广告事件回调（Lua 函数可直接赋给它们）：广告位ID
    public delegate void TTListenerParams1(string codeID);

    // 广告位ID，错误信息
    public delegate void TTListenerParams2(string codeID, string message);
}
