/*
 * Holds one float parameter for the cycle counter and saves and loads it as a child element of a
 * given XML node. The owning group calls SaveAlgParam and LoadAlgParam on the same parent element
 * name, and uses IsSameParam and Clone to compare and copy settings.
 */
using System;
using System.Xml;
using System.Globalization;


namespace Algorithm
{
    public class CycleCounterAlgParam
    {
        public const string XML_CYCLECOUNTERALGPARAM = "CycleCounterAlgParam";
        protected const string XML_VALVEVALUE = "ValveValue";


        public float m_fltValveValue;

        public CycleCounterAlgParam()
        {
            m_fltValveValue = 0;
            return;
        }

        /// <summary>
        /// Requires a non-null param; two values count as equal when they differ by at most 1E-15,
        /// so for values of ordinary size any nonzero float difference is reported as different.
        /// </summary>
        public bool IsSameParam(CycleCounterAlgParam param)
        {
            if(Math.Abs(m_fltValveValue - param.m_fltValveValue) > 1E-15)
            {
                return false;
            }
            return true;
        }

        public CycleCounterAlgParam Clone()
        {
            // A shallow copy is enough here: the only instance field is a float, so the clone
            // shares no state with the original.
            return (CycleCounterAlgParam)this.MemberwiseClone();
        }

        public void SaveAlgParam(XmlElement node)
        {
            XmlElement element = null;

              // Each save appends a new element, and loading reads only the first match.
              element = node.OwnerDocument.CreateElement(XML_VALVEVALUE); 
              node.AppendChild(element);
              // The value is written with the current culture's number format; LoadAlgParam reads
              // either a decimal comma or a decimal point.
              element.InnerText = m_fltValveValue.ToString();


              return;
        }

        public void LoadAlgParam(XmlNode node)
        {
            XmlNode xmlnode = null;

              xmlnode = node.SelectSingleNode(XML_VALVEVALUE);
              if (xmlnode != null)
              {
                  // Tries the current culture first; if that fails, commas become points and the
                  // text is parsed invariantly, so "2,5" read on a point-decimal culture gives
                  // 2.5. A failed second parse sets the value to 0, while a missing element leaves
                  // it unchanged.
                  if (!float.TryParse(xmlnode.InnerText, NumberStyles.Float, CultureInfo.CurrentCulture, out m_fltValveValue))
                  {
                      float.TryParse(xmlnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out m_fltValveValue);
                  }
              }
              return;
        }
    }
}
