/*
 * Holds the fall filter's frequency list in hertz, which starts as one entry of 50. The list is
 * saved to XML and read back as one comma-separated string through GetArrayStr and SetArrayByStr,
 * and its count is kept in a separate element. GetFreqList converts each frequency to an angular
 * frequency per sample for a given sample rate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Algorithm
{
    public class FallFilterAlgParam
    {
        public const string XML_FILTERPARAM = "FilterAlgParam";

        protected const string XML_FREQCOUNT = "FreqCount";
        protected const string XML_FREQLIST = "FreqList";

        public int m_nFreqCount;
        public double[] m_dbFreq;
        public FallFilterAlgParam()
        {
            m_nFreqCount = 1;
            m_dbFreq = new double[1];
            m_dbFreq[0] = 50;
        }

        public bool IsSameParam(FallFilterAlgParam param)
        {
            if (m_nFreqCount != param.m_nFreqCount)
            {
                return false;
            }
            // The counts must match first; after that, two objects are treated as equal if either
            // array is null.
            if (m_dbFreq == null || param.m_dbFreq == null)
            {
                return true;
            }
            if (m_dbFreq.Length != param.m_dbFreq.Length)
            {
                return false;
            }
            for (int i = 0; i < m_dbFreq.Length; i++)
            {
                if (m_dbFreq[i] != param.m_dbFreq[i])
                {
                    return false;
                }
            }
            return true;
        }
        public List<double> GetFreqList(float sampleFreq)
        {
            List<double> lst = new List<double>();
            for (int i = 0; i < m_dbFreq.Length; i++)
            {
                // Converts hertz to radians per sample, so 50 Hz at a 1000 Hz sample rate gives 50
                // * 2π / 1000 ≈ 0.314.
                lst.Add(m_dbFreq[i] * 2 * Math.PI / sampleFreq);
            }
            return lst;
        }

        public FallFilterAlgParam Clone()
        {
            FallFilterAlgParam newFilter = (FallFilterAlgParam)this.MemberwiseClone();
            // The clone's array is rebuilt from a string, so it does not share the source array.
            // SetArrayByStr resizes it to the number of source values, and an empty source array
            // leaves m_nFreqCount zeros.
            newFilter.m_dbFreq = new double[newFilter.m_nFreqCount];
            newFilter.SetArrayByStr(GetArrayStr(m_dbFreq), ref newFilter.m_dbFreq);
            return newFilter;
        }

        public void SaveGroupEx(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_FREQCOUNT, m_nFreqCount);
            ObdeVio.ExtFun.AddChild(node, XML_FREQLIST, GetArrayStr(m_dbFreq));
        }

        private void SetArrayByStr(string str, ref double[] d)
        {
            if (str == null)
                return;
            if (str == "")
                return;
            // Splits on commas and on spaces. An empty or unparsable token leaves 0 in its slot,
            // and the array is reallocated whenever its length differs from the token count.
            String[] fs = str.Split(new char[] { ',', ' ' });
            if (d == null || d.Length != fs.Length)
                d = new double[fs.Length];
            for (int i = 0; i < fs.Length; i++)
            {
                double.TryParse(fs[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d[i]);
            }
        }

        private string GetArrayStr(double[] d)
        {
            if (d == null)
                return "";
            string s = "";
            for (int i = 0; i < d.Length; i++)
            {
                s += d[i].ToString(CultureInfo.InvariantCulture) + ",";
            }
            // Drops the trailing comma, so {50, 60} becomes "50,60"; an empty array gives an empty
            // string.
            if (d.Length > 0)
                s = s.Substring(0, s.Length - 1);
            return s;
        }

        public void ReadGroupEx(XmlNode node)
        {
            string str = "";
            ObdeVio.ExtFun.GetValue(node, XML_FREQLIST, ref str);
            SetArrayByStr(str, ref m_dbFreq);
            // The count comes from its own element and is not taken from the list length.
            ObdeVio.ExtFun.GetValue(node, XML_FREQCOUNT, ref m_nFreqCount);
        }

    }
}
