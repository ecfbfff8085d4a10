/*
 * Holds a strain range as a scope value plus index and converts it to and from a
 * semicolon-separated text form. The text is the serializer's JSON with quotes removed and commas
 * swapped for semicolons. The reverse cast undoes the swap before deserializing.
 */
using System;
using System.Web.Script.Serialization;

namespace DORVAREN.Demarcate.StrainValue
{
    /// <summary>
    /// 应变范围作如下定义
    /// </summary>
    public class StrainRangeValue
    {
        /// <summary>
        /// 量程值
        /// </summary>
        public int ScopeVal { get; set; }

        public int ScopeIndex { get; set; }

        public override string ToString()
        {
            JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
            // For example, ScopeVal 1000 with ScopeIndex 3 becomes text like
            // {ScopeVal:1000;ScopeIndex:3}.
            return jsonSerializer.Serialize(this).Replace("\"", string.Empty).Replace(",",";");
        }

        public static explicit operator string(StrainRangeValue obj)
        {
            return obj.ToString();
        }

        public static explicit operator StrainRangeValue(string sVal)
        {
            JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
            // Semicolons are restored to commas before parsing, so only the semicolon form made by
            // ToString round-trips.
            return jsonSerializer.Deserialize<StrainRangeValue>(sVal.Replace(";",","));
        } 
    }
}
