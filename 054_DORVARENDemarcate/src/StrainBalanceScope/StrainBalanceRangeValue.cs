/*
 * Turns a strain balance range (a scope value and its index) into a compact text form and parses
 * that form back. JSON is produced with quotes stripped and commas turned into semicolons. Parsing
 * turns the semicolons back into commas first.
 */
using System;
using System.Web.Script.Serialization;

namespace DORVAREN.Demarcate.StrainBalanceScope
{
    /// <summary>
    /// 应变平衡范围定义
    /// </summary>
    public class StrainBalanceRangeValue
    {
        /// <summary>
        /// 量程值
        /// </summary>
        public int ScopeVal { get; set; }

        public int ScopeIndex { get; set; }

        public override string ToString()
        {
            JavaScriptSerializer jss = new JavaScriptSerializer();
            // For ScopeVal 500 and ScopeIndex 2 the output looks like {ScopeVal:500;ScopeIndex:2}.
            return jss.Serialize(this).Replace("\"", string.Empty).Replace(",",";");
        }

        public static explicit operator string(StrainBalanceRangeValue obj)
        {
            return obj.ToString();
        }

        public static explicit operator StrainBalanceRangeValue(string sVal)
        {
            JavaScriptSerializer jss = new JavaScriptSerializer();
            // Semicolons are turned back into commas so the JSON parser sees its normal
            // separators.
            return jss.Deserialize<StrainBalanceRangeValue>(sVal.Replace(";",","));
        }
    }
}
