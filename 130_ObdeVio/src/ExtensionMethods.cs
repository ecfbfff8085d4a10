/*
 * Collects extension and helper methods that turn measurement numbers into display text with unit
 * prefixes, parse strings into primitive, enum, Guid, date and XML values with fallback defaults,
 * read and write child values of XML nodes, and do small array, file-listing, struct and time
 * conversions. Number formatting flows from ToVAString through ToStringEx into FormatDouble and
 * the private ToString, which builds a custom .NET numeric format string. Many public methods go
 * through small internal wrappers at the end, which take object parameters and cast them back to
 * string, XmlNode, XmlDocument or StringBuilder before making one framework call. The only static
 * field is the m_OutPutFormat pattern, which is only read, and no call order between methods is
 * required.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;

namespace ObdeVio
{
    /// <summary>
    /// Most public methods are extension methods on double, float, string, XmlNode, arrays,
    /// DirectoryInfo, StringBuilder and DateTime; BytesToStruct is a plain static call, and the
    /// internal wrappers are shared helpers.
    /// </summary>
    public static class ExtFun
    {
        #region 字符串拓展方法
        /// <summary>
        /// Pattern used by AddParamValue: the name, two tab characters, then the value, e.g.
        /// "Gain\t\t2.5".
        /// </summary>
        static string m_OutPutFormat = "{0}\t\t{1}";

        #region 数值类型拓展

        /// <summary>
        /// Uses Math.Round's default midpoint rule, which rounds halves to the nearest even digit,
        /// so Round(0.125, 2) gives 0.12 and Round(2.5, 0) gives 2; length must be 0 to 15 or
        /// Math.Round throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double Round(this double value, int length)
        {
            return System.Math.Round(value, length);
        }

        /// <summary>
        /// The float is widened to double, rounded with the same half-to-even rule and length
        /// limits as the double overload, then cast back to float.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float Round(this float value, int length)
        {
            return (float)System.Math.Round(value, length);
        }

        /// <summary>
        /// 将float类型转换为double
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double ToDouble(this float value)
        {
            //这样写不会丢失精度
            return Double.Parse(value.ToString());
        }

        /// <summary>
        /// Builds a custom format such as "0.###" or "0.000e0": at least one integer digit, length
        /// pad characters after the point, and an exponent part when format is "E" or "e" or the
        /// magnitude reaches 10,000,000. Pad '0' keeps trailing zeros, '#' drops them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ToString(double value, int length, string format, char pad)
        {
            // "E" is tested first, so it keeps the uppercase exponent marker even for very large
            // values.
            if (format == "E")
            {
                format = "E0";
            }
            else if (format == "e" || Absolute(value) >= 10000000.0)
            {
                format = "e0";
            }
            else
            {
                // Fixed-point: the pattern gets no exponent part.
                format = "";
            }
            // With length 3 and pad '0', 2.5 formats as "2.500"; with pad '#', it formats as
            // "2.5". The current culture's decimal separator is used.
            return value.ToString((string)FormatString("0.{0}{1}", PadRightChars("", length, pad), format));
        }


        /// <summary>
        /// 把Double数据转化成带单位的字符串
        /// </summary>
        /// <param name="dbValue">数据</param>
        /// <param name="unit">单位 MV，MA，MC，MAH，WH，W</param>
        /// <param name="nDigits">保留的位数</param>
        /// <param name="isAddDefaultUnit">是否添加默认单位，int类型的输出到文件再映射得到原值</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToVAString(this double dbValue, string unit, int nDigits = 3, bool isAddDefaultUnit = false)
        {
            // Exact zero returns the value's default text with no unit attached.
            if (dbValue == 0)
            {
                return dbValue.ToString();
            }
            // Magnitudes below 1e-15 are printed as "0" without unit and never reach the scaling
            // branches.
            if (Absolute(dbValue) < 1E-15)
            {
                return "0";
            }
            // postfix keeps the caller's original spelling of the unit, which is what gets
            // appended when isAddDefaultUnit is true; only the uppercase copy chooses a branch, so
            // "mv" and "MV" match the same case.
            string postfix = unit;
            // unit must not be null; the uppercase conversion dereferences it.
            unit = (string)ToUpperText(unit);

            // Millivolt branch: 1000 or more is divided by 1000 and marked "V" (1500 with nDigits
            // 3 gives "1.5V"); anything smaller keeps its value with no prefix change, even below
            // 1.
            if (StringEquals(unit, "MV"))
            {
                if (System.Math.Abs(dbValue) >= 1000.0)
                {
                    dbValue /= 1000;
                    return (string)Concatenate(dbValue.ToStringEx(nDigits, "f"), "V");
                }
                return (string)Concatenate(dbValue.ToStringEx(nDigits, "f"), (isAddDefaultUnit ? postfix : ""));
            }

            // Milliampere branch steps through prefixes by powers of 1000; each range runs from
            // its limit up to the next one, so 0.5 becomes "500uA" and 2e-5 becomes "20nA". The
            // tests use the absolute value but the signed value is scaled, so negatives keep their
            // minus sign.
            if (StringEquals(unit, "MA"))
            {
                if (Absolute(dbValue) >= 1000.0)
                {
                    dbValue /= 1000;
                    return string.Concat(dbValue.ToStringEx(nDigits, "f"), "A");
                }
                if (Absolute(dbValue) >= 1.0)
                {
                    return (string)Concatenate(dbValue.ToStringEx(nDigits, "f"), (isAddDefaultUnit ? postfix : ""));
                }
                if (System.Math.Abs(dbValue) >= 0.001)
                {
                    dbValue *= 1000;
                    return (string)Concatenate(dbValue.ToStringEx(nDigits, "f"), "uA");
                }
                if (System.Math.Abs(dbValue) >= 1E-06)
                {
                    dbValue *= 1000000;
                    return (string)Concatenate(dbValue.ToStringEx(nDigits, "f"), "nA");
                }
                if (Absolute(dbValue) >= 1E-09)
                {
                    dbValue *= 1000000000;
                    return (string)Concatenate(dbValue.ToStringEx(nDigits, "f"), "pA");
                }
                if (System.Math.Abs(dbValue) >= 1E-12)
                {
                    // Values from 1e-12 up to 1e-9 are multiplied by 1e12 and passed through float
                    // before formatting.
                    dbValue = (float)(dbValue * 1E+12);
                    return (string)Concatenate(dbValue.ToStringEx(nDigits, "f"), "fA");
                }
                // Below 1e-12 but above the 1e-15 cutoff the raw value is formatted, which with
                // three digits rounds to zero.
                return string.Concat(dbValue.ToStringEx(nDigits, "f"), (isAddDefaultUnit ? postfix : ""));
            }

            // Charge branch formats the absolute value first and adds the sign afterwards, using
            // the same 1000-step ladder as current: 2500 gives "2.5C", 0.02 gives "20uC".
            if (StringEquals(unit, "MC"))
            {
                double dbCharge = Absolute(dbValue);
                string strCharge;
                if (dbCharge >= 1000.0)
                {
                    dbCharge /= 1000;
                    strCharge = string.Concat(dbCharge.ToStringEx(nDigits, "f"), "C");
                }
                else if (dbCharge >= 1.0)
                {
                    strCharge = (string)Concatenate(dbCharge.ToStringEx(nDigits, "f"), (isAddDefaultUnit ? postfix : ""));
                }
                else if (dbCharge >= 0.001)
                {
                    dbCharge *= 1000;
                    strCharge = (string)Concatenate(dbCharge.ToStringEx(nDigits, "f"), "uC");
                }
                else if (dbCharge >= 1E-06)
                {
                    dbCharge *= 1000000;
                    strCharge = (string)Concatenate(dbCharge.ToStringEx(nDigits, "f"), "nC");
                }
                else if (dbCharge >= 1E-09)
                {
                    dbCharge *= 1000000000;
                    strCharge = (string)Concatenate(dbCharge.ToStringEx(nDigits, "f"), "pC");
                }
                else
                {
                    strCharge = (string)Concatenate(dbCharge.ToStringEx(nDigits, "f"), (isAddDefaultUnit ? postfix : ""));
                }
                // A minus is prepended for negative input except when the text equals "0" followed
                // by the caller's unit text, so a magnitude that rounds to zero with the default
                // unit is not shown as "-0mC".
                if (dbValue < 0 && !StringEquals(strCharge, Concatenate("0", postfix)))
                {
                    return (string)Concatenate("-", strCharge);
                }
                return strCharge;
            }

            // Capacity branch mirrors the charge branch; its 1000-and-above suffix is lowercase
            // "ah", and it has an extra "fAh" step for values from 1e-12 up to 1e-9.
            if (StringEquals(unit, "MAH"))
            {
                double dbCapacity = Absolute(dbValue);
                string strCapacity;
                if (dbCapacity >= 1000.0)
                {
                    dbCapacity /= 1000;
                    strCapacity = (string)Concatenate(dbCapacity.ToStringEx(nDigits, "f"), "ah");
                }
                else if (dbCapacity >= 1.0)
                {
                    strCapacity = (string)Concatenate(dbCapacity.ToStringEx(nDigits, "f"), (isAddDefaultUnit ? postfix : ""));
                }
                else if (dbCapacity >= 0.001)
                {
                    dbCapacity *= 1000;
                    strCapacity = (string)Concatenate(dbCapacity.ToStringEx(nDigits, "f"), "uAh");
                }
                else if (dbCapacity >= 1E-06)
                {
                    dbCapacity *= 1000000;
                    strCapacity = (string)Concatenate(dbCapacity.ToStringEx(nDigits, "f"), "nAh");
                }
                else if (dbCapacity >= 1E-09)
                {
                    dbCapacity *= 1000000000;
                    strCapacity = (string)Concatenate(dbCapacity.ToStringEx(nDigits, "f"), "pAh");
                }
                else if (dbCapacity >= 1E-12)
                {
                    dbCapacity *= 1E+12;
                    strCapacity = string.Concat(dbCapacity.ToStringEx(nDigits, "f"), "fAh");
                }
                else
                {
                    strCapacity = (string)Concatenate(dbCapacity.ToStringEx(nDigits, "f"), (isAddDefaultUnit ? postfix : ""));
                }
                // Same negative-zero guard as the charge branch, written with string inequality
                // instead of StringEquals.
                if (dbValue < 0 && strCapacity != (string)Concatenate("0", postfix))
                {
                    return (string)Concatenate("-", strCapacity);
                }
                return strCapacity;
            }

            // Energy branch: 1000 or more becomes kWh, 1 up to 1000 keeps the default unit, and
            // smaller values move through mWh, uWh, nWh and pWh; the sign is handled after
            // formatting like charge.
            if (StringEquals(unit, "WH"))
            {
                double dbEnergy = Absolute(dbValue);
                string strEnergy;
                if (dbEnergy >= 1000.0)
                {
                    dbEnergy /= 1000;
                    strEnergy = (string)Concatenate(dbEnergy.ToStringEx(nDigits, "f"), "kWh");
                }
                else if (dbEnergy >= 1.0)
                {
                    strEnergy = string.Concat(dbEnergy.ToStringEx(nDigits, "f"), (isAddDefaultUnit ? postfix : ""));
                }
                else if (dbEnergy >= 0.001)
                {
                    dbEnergy *= 1000;
                    strEnergy = string.Concat(dbEnergy.ToStringEx(nDigits, "f"), "mWh");
                }
                else if (dbEnergy >= 1E-06)
                {
                    dbEnergy *= 1000000;
                    strEnergy = (string)Concatenate(dbEnergy.ToStringEx(nDigits, "f"), "uWh");
                }
                else if (dbEnergy >= 1E-09)
                {
                    dbEnergy *= 1000000000;
                    strEnergy = string.Concat(dbEnergy.ToStringEx(nDigits, "f"), "nWh");
                }
                else if (dbEnergy >= 1E-12)
                {
                    dbEnergy *= 1E+12;
                    strEnergy = (string)Concatenate(dbEnergy.ToStringEx(nDigits, "f"), "pWh");
                }
                else
                {
                    strEnergy = string.Concat(dbEnergy.ToStringEx(nDigits, "f"), (isAddDefaultUnit ? postfix : ""));
                }
                if (dbValue < 0 && !StringEquals(strEnergy, Concatenate("0", postfix)))
                {
                    return (string)Concatenate("-", strEnergy);
                }
                return strEnergy;
            }

            // Power branch scales the signed value directly, like current: 2500 gives "2.5kW",
            // 0.0042 gives "4.2mW".
            if (StringEquals(unit, "W"))
            {
                if (Absolute(dbValue) >= 1000.0)
                {
                    dbValue /= 1000;
                    return (string)Concatenate(dbValue.ToStringEx(nDigits, "f"), "kW");
                }
                if (Absolute(dbValue) >= 1.0)
                {
                    return string.Concat(dbValue.ToStringEx(nDigits, "f"), (isAddDefaultUnit ? postfix : ""));
                }
                if (Absolute(dbValue) >= 0.001)
                {
                    dbValue *= 1000;
                    return string.Concat(dbValue.ToStringEx(nDigits, "f"), "mW");
                }
                if (Absolute(dbValue) >= 1E-06)
                {
                    dbValue *= 1000000;
                    return (string)Concatenate(dbValue.ToStringEx(nDigits, "f"), "uW");
                }
                if (Absolute(dbValue) >= 1E-09)
                {
                    dbValue *= 1000000000;
                    return (string)Concatenate(dbValue.ToStringEx(nDigits, "f"), "nW");
                }
                if (System.Math.Abs(dbValue) >= 1E-12)
                {
                    dbValue = (float)(dbValue * 1E+12);
                    return (string)Concatenate(dbValue.ToStringEx(nDigits, "f"), "pW");
                }
                return (string)Concatenate(dbValue.ToStringEx(nDigits, "f"), (isAddDefaultUnit ? postfix : ""));
            }

            // Unrecognized units get no scaling: up to nDigits decimals, with the original unit
            // text appended only when isAddDefaultUnit is true.
            return (string)Concatenate(dbValue.ToStringEx(nDigits, "f"), (isAddDefaultUnit ? postfix : ""));
        }

        /// <summary>
        /// 数字转字符串，默认float 6位，double 15位。添加科学计数法
        /// </summary>
        /// <param name="value"></param>
        /// <param name="length">保留的位数</param>
        /// <param name="format">小数的格式{ "E", "e", "f" }</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToString(this double value, int length, string format = "f")
        {
            // Pads with '0', so trailing zeros are kept: 1.2 with length 3 gives "1.200", unlike
            // ToStringEx, which uses '#'.
            return (string)FormatDouble(value, length, format, '0');
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToString(this float value, int length, string format = "f")
        {
            return ToString(SingleToDouble(value), length, format);
        }

        /// <summary>
        /// 小数转化成字符串，小数点后为零的舍去，
        /// 小数点前>99999,保留5位#和科学计数法;
        /// </summary>
        /// <param name="value"></param>
        /// <param name="length">保留的位数</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToStringEx(this double value, int length, string format = "f")
        {
            // Any format other than "E" takes the '#' path: at most length decimals and no
            // trailing zeros, so 3.14159 with length 2 gives "3.14" and 2.0 gives "2".
            if (format != "E")
            {
                return (string)FormatDouble(value, length, format, '#');
            }
            // In the "E" path length is not used; every decision rests on the value's default text
            // and magnitude.
            string strValue = value.ToString();
            // Magnitudes above 99999 switch to scientific form with up to five decimals: 123456
            // gives "1.23456E5".
            if (Absolute(value) > 99999)
            {
                return value.ToString("0.#####E0");
            }
            // Long default text such as "0.000123456789" (14 characters) also switches, giving
            // "1.23457E-4".
            if (strValue.Length > 9)
            {
                return value.ToString("0.#####E0");
            }
            // A decimal point after index 5 also switches: "-12345.6" has its point at index 6 and
            // becomes "-1.23456E4".
            if (LastIndexOfText(strValue, ".") > 5)
            {
                return value.ToString("0.#####E0");
            }
            // Otherwise up to five decimals without exponent and without trailing zeros: 12.5
            // gives "12.5".
            return value.ToString("0.#####");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToStringEx(this float value, int length, string format = "f")
        {
            // Same string-based float-to-double conversion as the float ToString overload, then
            // the double logic above.
            return ToStringEx(ToDouble(value), length, format);
        }


        #endregion

        #region 字符串类型拓展

        #region Bool类型拓展

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ToBool(this string value)
        {
            // "0" and "1" are matched exactly, without trimming, before bool.TryParse, which
            // accepts "true" or "false" in any case with surrounding whitespace.
            if (StringEquals(value, "0"))
            {
                return false;
            }
            if (StringEquals(value, "1"))
            {
                return true;
            }
            bool blnValue;
            // Any other text, including null or "yes", leaves blnValue false, so failure and
            // "false" both return false.
            bool.TryParse(value, out blnValue);
            return blnValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsNotValid(this string value)
        {
            // Null, empty and whitespace-only text count as not valid; the null test comes first
            // so Trim is never called on null.
            if (IsNullOrEmptyText(value) || StringEquals(value.Trim(), ""))
                return true;
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool? ToNullableBool(this string value)
        {
            // Only missing or blank text yields null; present but non-boolean text such as "abc"
            // yields false via ToBool.
            if (!value.IsNotValid())
            {
                return value.ToBool();
            }
            return null;
        }

        #endregion

        #region DateTime类型拓展

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DateTime ToDateTime(this string value)
        {
            DateTime dtmValue;
            // Parsing uses the current culture; null or unparseable text returns
            // DateTime.MinValue, the default out value.
            DateTime.TryParse(value, out dtmValue);
            return dtmValue;
        }

        #endregion

        #region Enum类型拓展

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static T ToEnum<T>(this string value)
        {
            // Matching ignores case and also accepts numeric text; null, an unknown name, or a T
            // that is not an enum make Enum.Parse throw, and nothing here catches it.
            return (T)Enum.Parse(typeof(T), value, true);
        }

        #endregion

        #region Guid类型扩展

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Guid ToGuid(this string value)
        {
            Guid result = Guid.Empty;
            // Null or malformed text makes the constructor throw; the exception is discarded and
            // Guid.Empty is returned.
            try
            {
                result = new Guid(value);
            }
            catch { }
            return result;
        }

        #endregion

        #region 整数类型拓展

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int ToInt(this string value)
        {
            int intValue;
            // TryParse failures, including overflow, give 0: "abc" and "3000000000" both return 0.
            int.TryParse(value, out intValue);
            return intValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static short ToShort(this string value)
        {
            short shrValue;
            // Non-numeric text or values outside -32768..32767 give 0.
            short.TryParse(value, out shrValue);
            return shrValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte ToByte(this string value)
        {
            byte tntValue;
            // Only 0..255 parse; "256" or "-1" give 0.
            byte.TryParse(value, out tntValue);
            return tntValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int? ToNullableInt(this string value)
        {
            // Blank text gives null; non-blank, non-numeric text such as "x1" gives 0, not null.
            if (!value.IsNotValid())
            {
                return value.ToInt();
            }
            return null;
        }

        #endregion

        #region 浮点类型扩展
        /// <summary>
        /// 把字符串转换成 float 类型
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float ToFloat(this string value)
        {
            float returnValue;
            // Current-culture parse; failure gives 0, so a real "0" and bad text look the same to
            // the caller.
            float.TryParse(value, out returnValue);
            return returnValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double ToDouble(this string value)
        {
            double returnValue;
            // Same current-culture rule and 0 fallback as ToFloat.
            double.TryParse(value, out returnValue);
            return returnValue;
        }
        #endregion

        #region Xml类型拓展

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static XmlDocument ToXmlDoc(this string value)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver the parser does not load external resources, such as DTDs,
            // referenced by the text.
            xmlDoc.XmlResolver = null;
            // Blank or null input returns the new empty document without parsing or logging.
            if (IsNotValidText(value))
            {
                return xmlDoc;
            }
            try
            {
                // Setting InnerXml on the document parses the whole string as the document's
                // content.
                SetInnerXml(xmlDoc, value);
            }
            catch (Exception ex)
            {
                // Parse errors are logged with message and stack trace at Error level and not
                // rethrown; the same document object is returned either way, so callers must check
                // it for content.
                WriteLog(Concatenate(GetExceptionMessage(ex), ex.StackTrace),
                                               Utility.LogLevel.Error);
            }
            return xmlDoc;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static XmlNode ToXmlNode(this string value, string xpath)
        {
            XmlDocument xmldoc = value.ToXmlDoc();
            // The XPath runs against the parsed document; null comes back when nothing matches,
            // including when the input was blank or failed to parse.
            XmlNode xmlNode = (XmlNode)SelectSingleNode3(xmldoc, xpath);
            return xmlNode;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static XmlNodeList ToXmlNodeList(this string value, string xpath)
        {
            XmlDocument xmldoc = (XmlDocument)ToXmlDocument(value);
            // Same parsing through the ToXmlDocument wrapper; SelectNodes gives an empty list
            // rather than null when nothing matches.
            XmlNodeList xmlNodeList = (XmlNodeList)SelectNodes3(xmldoc, xpath);
            return xmlNodeList;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void AddChild(this XmlElement node, string name, object value)
        {
            // The child is created in node's own document so it can be appended there; name must
            // be a valid XML name or CreateElement throws.
            XmlElement childNode = (XmlElement)CreateElement3(GetOwnerDocument(node), name);
            // Null becomes empty text; other values use their ToString, so numbers follow the
            // current culture.
            SetInnerText(childNode, (value == null ? "" : value.ToString()));
            AppendChild3(node, childNode);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetValue(this XmlNode node, string name)
        {
            // name is an XPath relative to node, so paths like "a/b" or "@id" also work; only the
            // first match is read.
            XmlNode xmlNode = (XmlNode)SelectSingleNode3(node, name);
            string value;
            if (xmlNode != null)
            {
                value = (string)GetInnerText(xmlNode);
            }
            else
            {
                // A missing node and an empty element both return "", so callers cannot tell them
                // apart here.
                value = "";
            }
            return value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetValue(this XmlNode node, string name, ref string value)
        {
            // Unlike the typed overloads, this always overwrites value, with "" when the node is
            // missing.
            value = (string)GetValueText(node, name);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetValue(this XmlNode node, string name, ref bool value)
        {
            bool boolTemp;
            // Only "true" or "false" in any case are accepted; "1" or a missing node leave value
            // unchanged, unlike ToBool.
            if (bool.TryParse((string)GetValueText(node, name), out boolTemp))
            {
                value = boolTemp;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetValue(this XmlNode node, string name, ref long value)
        {
            long intTemp;
            // On parse failure value keeps what the caller put there, so the ref argument acts as
            // the default.
            if (long.TryParse((string)GetValueText(node, name), out intTemp))
            {
                value = intTemp;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetValue(this XmlNode node, string name, ref int value)
        {
            int intTemp;
            // The only overload that reports success: true means value was replaced, false means
            // it kept its prior content.
            if (int.TryParse(GetValue(node, name), out intTemp))
            {
                value = intTemp;
                return true;
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetValue(this XmlNode node, string name, ref double value)
        {
            double doubleTemp;
            // Current-culture parse; failure leaves value untouched.
            if (double.TryParse(GetValue(node, name), out doubleTemp))
            {
                value = doubleTemp;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetValue(this XmlNode node, string name, ref float value)
        {
            float floatTemp;
            // Current-culture parse; failure leaves value untouched.
            if (float.TryParse((string)GetValueText(node, name), out floatTemp))
            {
                value = floatTemp;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetValue(this XmlNode node, string name, ref byte value)
        {
            byte byteTemp;
            // Text outside 0..255 fails and leaves value untouched.
            if (byte.TryParse(GetValue(node, name), out byteTemp))
            {
                value = byteTemp;
            }
        }

        #endregion


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FreqFormat(this float value)
        {
            string result = "";
            // Below 1000, including all negatives, the value is printed unscaled.
            if (value < 1000)
            {
                result = value.ToString();
            }
            else
            {
                if (value < 1000000)
                {
                    // 2500 gives "2.5K"; the quotient is a float, so its default ToString text is
                    // used.
                    result = string.Format("{0}K", value / 1000f);
                }
                else
                {
                    // 3000000 gives "3M" and 1234567 gives "1.234567M".
                    result = string.Format("{0}M", value / 1000000);
                }
            }
            return result;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FreqFormat(this float? value)
        {
            string result = "";
            // Null returns an empty string before any comparison.
            if (value == null)
            {
                return result;
            }

            if (value < 1000 && value != null)
            {
                // Lifted comparisons on the nullable; ToString on it prints the inner value's
                // text.
                result = value.ToString();
            }
            else
            {
                if (value < 1000000 && value != null)
                {
                    result = string.Format("{0}K", value / 1000f);
                }
                else
                {
                    result = string.Format("{0}M", value / 1000000);
                }
            }
            return result;
        }

        #endregion

        #region 数组类型拓展

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetMax(this double[] data, out double max)
        {
            max = 0;
            // Null and empty arrays both return -1 with max left at 0.
            if (data == null)
            {
                return -1;
            }
            if (data.Length == 0)
            {
                return -1;
            }
            max = data.Max();
            // IndexOf finds the first position holding the maximum, so ties report the earliest
            // index: {3, 7, 7} gives max 7 and index 1.
            return Array.IndexOf(data, max);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetMax(this float[] data, out float max)
        {
            // Same null and empty handling and first-index rule as the double overload.
            max = 0;
            if (data == null)
            {
                return -1;
            }
            if (data.Length == 0)
            {
                return -1;
            }
            max = data.Max();
            return Array.IndexOf(data, max);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetMin(this double[] data, out double min)
        {
            // Null and empty arrays return -1 with min left at 0; otherwise {4, 1, 1} gives min 1
            // and index 1.
            min = 0;
            if (data == null)
            {
                return -1;
            }
            if (data.Length == 0)
            {
                return -1;
            }
            min = data.Min();
            return Array.IndexOf(data, min);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetMin(this float[] data, out float min)
        {
            // Same rules as the double GetMin.
            min = 0;
            if (data == null)
            {
                return -1;
            }
            if (data.Length == 0)
            {
                return -1;
            }
            min = data.Min();
            return Array.IndexOf(data, min);
        }
        #endregion

        #region double数组类型拓展

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float[] ToSingle(this double[] data)
        {
            // Null in, null out; each element is narrowed to float, keeping about seven
            // significant digits.
            if (data == null) return null;
            return Array.ConvertAll(data, item => (float)item);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double[] ToDouble(this float[] data)
        {
            // Null in, null out; widening each float to double is exact.
            if (data == null) return null;
            return Array.ConvertAll(data, item => (double)item);
        }
        #endregion
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int[] ToInt(this float[] data)
        {
            // The cast truncates toward zero: 2.9 becomes 2 and -2.9 becomes -2.
            if (data == null) return null;
            return Array.ConvertAll(data, item => (int)item);
        }

        /// <summary>
        /// 把字节数组中从offset开始的count个字节转换为指定类型的结构
        /// </summary>
        public static object BytesToStruct(byte[] bytes, int offset, int count, Type type)
        {
            // size is the unmanaged layout size of type, and the buffer is sized to it whatever
            // count is.
            int size = System.Runtime.InteropServices.Marshal.SizeOf(type);
            IntPtr structPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            try
            {
                // At most size bytes are copied, so input past the struct's length is ignored;
                // bytes must hold at least offset plus the copied length or Copy throws.
                System.Runtime.InteropServices.Marshal.Copy(bytes, offset, structPtr, Math.Min(count, size));
                // Returns a new boxed instance that the caller casts to the struct type.
                return System.Runtime.InteropServices.Marshal.PtrToStructure(structPtr, type);
            }
            finally
            {
                // Freed in finally so the unmanaged buffer is released even when Copy or
                // PtrToStructure throws.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(structPtr);
            }
        }

        #region IO

        /// <summary>
        /// 拓展DirectoryInfo类，以筛选指定目录下所有指定结尾的文件
        /// </summary>
        /// <param name="DireInfo"></param>
        /// <param name="suffix"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<FileInfo> FileNamesOfsuffix(this DirectoryInfo DireInfo, string suffix)
        {
            // Three texts are fetched from MultiLanguage by fixed ids: the first two are compared
            // with suffix, the third is looked for inside subdirectory paths.
            string strExcel = MultiLanguage.GetText(18544);
            string strOldExcel = MultiLanguage.GetText(18545);
            string ExcelOutput = MultiLanguage.GetText(18549);

            List<FileInfo> fileInfo = new List<FileInfo>();
            // suffix must not be null, since Trim runs before the try; a missing directory or
            // blank suffix returns an empty list.
            if (DireInfo.Exists && suffix.Trim() != "")
            {
                // Any IO or access exception stops the scan silently, and files gathered before it
                // are still returned.
                try
                {
                    // suffix is used as a search pattern, so wildcards such as "*.csv" are
                    // expected; only the top directory is searched here.
                    foreach (FileInfo fs in DireInfo.GetFiles(suffix))
                    {
                        fileInfo.Add(fs);
                    }
                    // Only when suffix equals one of the two texts are the immediate
                    // subdirectories also searched, one level deep.
                    if (suffix == strExcel || suffix == strOldExcel)
                    {
                        DirectoryInfo[] directorys = DireInfo.GetDirectories();
                        foreach (DirectoryInfo directory in directorys)
                        {
                            // Subdirectories whose full path contains the third text are skipped.
                            if (!directory.FullName.Contains(ExcelOutput))
                            {
                                FileInfo[] fileInfos = directory.GetFiles(suffix);
                                foreach (FileInfo fs in fileInfos)
                                {
                                    fileInfo.Add(fs);
                                }
                            }

                        }
                    }
                }
                catch
                { }
            }
            return fileInfo;
        }
        #endregion
        #region 生成Matlab脚本
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void AddParamValue(this StringBuilder buidler, string paramName, string paramValue)
        {
            // Null or empty values write nothing, so the parameter line is left out entirely.
            if (IsNullOrEmptyText(paramValue))
            {
                return;
            }
            // ("Gain", "2.5") appends "Gain\t\t2.5" and then CRLF.
            string p = (string)FormatString(m_OutPutFormat, paramName, paramValue);
            AppendText(buidler, p);
            AppendText(buidler, "\r\n");
        }

        #endregion

        #region 日期时间拓展
        /// <summary>
        /// 得到Linux下的日期格式
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetLinuxTime(this DateTime time)
        {
            TimeZone current = TimeZone.CurrentTimeZone;
            // The epoch has unspecified kind and ToLocalTime treats it as UTC, so toTime is local
            // wall-clock time at the epoch, e.g. 1970-01-01 08:00 in UTC+8.
            DateTime toTime = current.ToLocalTime(new DateTime(1970, 1, 1));
            // time is read as local time: in UTC+8, 1970-01-01 09:00 gives 3600. Fractional
            // seconds are dropped by the int cast.
            return (int)(time - toTime).TotalSeconds;
        }
        #endregion
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object i, object o)
        {
            // Both arguments are cast to string, so a non-string throws InvalidCastException; ==
            // compares ordinally and treats two nulls as equal.
            return (string)i == (string)o;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static double Absolute(double i)
        {
            return Math.Abs(i);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object PadRightChars(object i, int o, char s)
        {
            // Called with "" to build a run of o pad characters: ("", 3, '#') gives "###".
            return ((string)i).PadRight(o, s);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object FormatString(object i, object o, object s)
        {
            // Fills exactly two placeholders, {0} and {1}.
            return string.Format((string)i, o, s);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToUpperText(object i)
        {
            // Culture-sensitive uppercase; a null argument throws.
            return ((string)i).ToUpper();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object Concatenate(object i, object o)
        {
            // string.Concat treats a null argument as empty text.
            return string.Concat((string)i, (string)o);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object FormatDouble(double value, int length, object i, char pad)
        {
            // Shared by ToString and ToStringEx to reach the private pattern builder; pad picks
            // '0' (keep zeros) or '#' (drop zeros).
            return ToString(value, length, (string)i, pad);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static double SingleToDouble(float value)
        {
            return ToDouble(value);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int LastIndexOfText(object i, object o)
        {
            // Returns -1 when o does not occur.
            return ((string)i).LastIndexOf((string)o);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsNullOrEmptyText(object i)
        {
            return string.IsNullOrEmpty((string)i);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsNotValidText(object i)
        {
            // Same rules as IsNotValid: null, empty or whitespace-only text.
            return IsNotValid((string)i);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetInnerXml(object i, object o)
        {
            ((XmlNode)i).InnerXml = (string)o;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetExceptionMessage(object i)
        {
            return ((Exception)i).Message;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteLog(object i, Utility.LogLevel level)
        {
            // Forwards the text and level to Utility.WriteLog.
            Utility.WriteLog((string)i, level);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object SelectSingleNode3(object i, object o)
        {
            // Returns null when the XPath matches nothing.
            return ((XmlNode)i).SelectSingleNode((string)o);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToXmlDocument(object i)
        {
            // Same rules as ToXmlDoc: blank or unparseable XML yields an empty document.
            return ((string)i).ToXmlDoc();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object SelectNodes3(object i, object o)
        {
            return ((XmlNode)i).SelectNodes((string)o);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetOwnerDocument(object i)
        {
            // OwnerDocument is null for an XmlDocument itself, so AddChild needs an element node.
            return ((XmlNode)i).OwnerDocument;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateElement3(object i, object o)
        {
            return ((XmlDocument)i).CreateElement((string)o);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetInnerText(object i, object o)
        {
            ((XmlNode)i).InnerText = (string)o;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object AppendChild3(object i, object o)
        {
            // Returns the node that was appended.
            return ((XmlNode)i).AppendChild((XmlNode)o);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetInnerText(object i)
        {
            return ((XmlNode)i).InnerText;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetValueText(object i, object o)
        {
            // Resolves to the string-returning GetValue, since the cast arguments match that
            // two-parameter signature exactly.
            return GetValue((XmlNode)i, (string)o);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object AppendText(object i, object o)
        {
            // Returns the same builder, so appends can be chained.
            return ((StringBuilder)i).Append((string)o);
        }
    }
}
