// Stand-in for the UpArpu ad SDK: its bundled MiniJSON, handing on to LitJson.
using LitJson;

namespace UpArpuAds.ThirdParty.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonMapper.ToJson(obj);
        }
    }
}
