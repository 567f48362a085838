using XLua;
using Xunit;
public class AdLuaProbe
{
    [Fact]
    public void Probe()
    {
        using (var env = new LuaEnv())
        {
            var r = env.DoString(@"
                local ok1, e1 = pcall(function() return CS.System.Collections.Generic.List(CS.RenteNor.Config.AdConfig)() end)
                local ok2, e2 = pcall(function() return CS.System.Collections.Generic['List`1[[RenteNor.Config.AdConfig, Game]]']() end)
                return tostring(ok1) .. ' ' .. tostring(e1) .. ' | ' .. tostring(ok2) .. ' ' .. tostring(e2)");
            Assert.Equal("", (string)r[0]);
        }
    }
}
