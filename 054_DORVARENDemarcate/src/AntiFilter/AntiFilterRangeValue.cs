/*
 * Holds one range entry (range type, input value, coefficient, upper and lower precision bounds)
 * and turns it into one line of text and back. The text is JavaScriptSerializer JSON with the
 * double quotes removed and commas swapped for semicolons. Parsing swaps the semicolons back
 * before deserializing.
 */
using System;
using System.Web.Script.Serialization;
using DORVAREN.Demarcate;

namespace DORVAREN.Demarcate.AntiFilter
{
    #region Structs
    public class AntiFilterRangeValue
    {
        public AntiFilterRangeValue()
        {
            // The bounds start at the float extremes, so an entry whose precision limits are never
            // set is open on both sides.
            UpperPrecision = float.MaxValue;
            LowerPrecision = float.MinValue;
        }

        #region 속성
        public RangeValueType RangeType { get; set; }

        public float InputValue { get; set; }

        public float Coefficient { get; set; }
        
        public float UpperPrecision { get; set; }

        public float LowerPrecision { get; set; }
        #endregion
        #region Methods

        public override string ToString()
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            string jsonStr = js.Serialize(this);
            return jsonStr.Replace("\"", string.Empty).Replace(",", ";");
        }

        public static explicit operator string(AntiFilterRangeValue obj)
        {
            return obj.ToString();
        }

        public static explicit operator AntiFilterRangeValue(string sVal)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            // Only the semicol-to-comma swap is reversed here; the quotes removed by ToString are
            // not put back.
            AntiFilterRangeValue range = js.Deserialize<AntiFilterRangeValue>(sVal.Replace(";", ","));

            return range;
        }
        #endregion Methods
    }
    #endregion
}
