/*
 * Holds a frequency with a linear flag and converts it to and from a compact text. ToString
 * serializes with JavaScriptSerializer, removes every double quote and turns commas into
 * semicolons. The explicit conversion from string turns semicolons back into commas before
 * deserializing.
 */
using System;
using System.Web.Script.Serialization;

namespace DORVAREN.Demarcate.SensorCalibration
{
    /// <summary>
    /// 频率范围值
    /// </summary>
    public class SensorRangeValue
    {
        /// <summary>
        /// 频率
        /// </summary>
        public float Freq { get; set; }

        /// <summary>
        /// 是否线性
        /// </summary>
        public bool IsLiner { get; set; }

        /// <summary>
        /// 强制为字符描述
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // Example: Freq 10 with IsLiner true gives {Freq:10;IsLiner:true}.
            return serializer.Serialize(this).Replace("\"", string.Empty).Replace(",", ";");
        }

        public static explicit operator string(SensorRangeValue obj)
        {
            return obj.ToString();
        }

        public static explicit operator SensorRangeValue(string sVal)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Deserialize<SensorRangeValue>(sVal.Replace(";", ","));
        }
    }
}
