/*
 * String helper used when building class names.
 */
namespace RenteNor.Utils
{
    public class GameUtils
    {
        /// <summary>
        /// 首字母大写：CompositeAdAdapter 由 "union" 得到 "UnionAdAdapter"
        /// </summary>
        public static string Capitialize(string str)
        {
            // Null and empty strings come back unchanged. Only the first character changes, so
            // "union" gives "Union".
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            return char.ToUpper(str[0]) + str.Substring(1);
        }
    }
}
