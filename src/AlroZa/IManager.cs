namespace AlroZa
{
    /// <summary>
    /// 管理器接口：Manager&lt;T&gt; 实现，Init 初始化
    /// </summary>
    public interface IManager
    {
        void Init();
    }
}
