/*
 * Converts TestSensorRangeValue to and from compact text: it serializes to JSON with quotes
 * removed and commas turned into semicolons, and parses by turning semicolons back into commas
 * before deserializing.
 */
using System;

using System.Web.Script.Serialization;

namespace DORVAREN.Demarcate.SensorCalibrationTest
{
    public sealed class TestSensorRangeValueConverter
    {
        public static string ToString(TestSensorRangeValue obj)
        {
            return obj.ToString();
        }

        public static TestSensorRangeValue ToSensorValueRange(string range)
        {
            return (TestSensorRangeValue)range;
        }
    }

    public class TestSensorRangeValue
    {
        public float Freq { get; set; }
        public bool IsLiner { get; set; }

        public override string ToString()
        {
            JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
            // For example, Freq 80 and IsLiner false serialize to {Freq:80;IsLiner:false}.
            return jsonSerializer.Serialize(this).Replace("\"", string.Empty).Replace(",", ";");
        }

        public static explicit operator string(TestSensorRangeValue obj)
        {
            return obj.ToString();
        }

        public static explicit operator TestSensorRangeValue(string sVal)
        {
            JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
            // Only the semicolons are restored; the removed quotes are not put back.
            return jsonSerializer.Deserialize<TestSensorRangeValue>(sVal.Replace(";", ","));
        }
    }
}
