/*
 * Holds the settings for a swept-frequency analysis. It loads them from the child elements of an
 * XML node, writes them back as a new child element, compares two instances and makes copies. The
 * property setters for method, sweep type, spectrum lines and the two frequencies recompute
 * m_OutDataCount through ReCalXTotalCount. SetValue writes the backing fields directly, so a
 * loaded file keeps whatever count it stored instead of a recomputed one. Because SaveAlgParam
 * always writes CalAmp, ReadAlgParam takes the calculation flags from the file, and uses the
 * m_CalMethod fallback only for XML that lacks that element.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Algorithm
{
    public class SweptAlgParam
    {
        /// <summary>
        /// Name of the wrapper element that SaveAlgParam creates. ReadAlgParam reads the children
        /// of the node it is given, so the strings below must match between reading and writing.
        /// </summary>
        public const string XML_SweptALGPARAM = "SweptAlgParam";
        const string xml_SweptTyoe = "SweptTyoe";
        const string xml_SweptDirection = "SweptDirection";
        const string xml_StartFreq = "StartFreq";
        const string xml_EndFreq = "EndFreq";
        const string xml_SweptRapidity = "SweptRapidity";
        const string xml_AalysisBlockSize = "AalysisBlockSize";
        const string xml_AutoStop = "AutoStop";
        const string xml_DataCount = "DataCount";
        const string XML_CALMETHOD = "CalMethod";
        const string XML_CALAMP = "CalAmp";
        const string XML_CALAVE = "CalAve";
        const string XML_CALRMS = "CalRms";
        const string XML_CALFILTER = "CalFilter";
        const string XML_CALHARMONIC = "CalHarmonic";
        const string XML_DISMETHOD = "DisMethod";
        const string XML_CYCCOUNT = "CycCount";

        /// <summary>
        /// A value of 0 uses the spectral-line count in ReCalXTotalCount. Any other value, not just
        /// 1, falls to the frequency-span branch.
        /// </summary>
        public const int DIS_METHOD_SPECLINES = 0;
        public const int DIS_METHOD_CYC= 1;
        protected int m_DiscerningMethod;
        public int DiscerningMethod
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_DiscerningMethod; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The field is set before the recompute, so ReCalXTotalCount sees the new value.
                // The same holds for the other recomputing setters.
                m_DiscerningMethod = value;
                ReCalXTotalCount();
            }
        }
        public int m_nSweptDirection;
        public float m_fltSweptRapidity;
        public bool m_bAutoStop;
        public SaoPinCalMethod m_CalMethod;
        /// <summary>
        /// This value is derived, not independent. Any recomputing setter overwrites it, while
        /// loading from XML and direct assignment do not.
        /// </summary>
        public int m_OutDataCount;
        protected int m_nSpectrumLines;
        public int SpectrumLines
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_nSpectrumLines; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_nSpectrumLines = value; ReCalXTotalCount(); }
        }
        public int m_CycCount;
        protected int m_nSweptType;
        public int SweptType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_nSweptType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_nSweptType = value; ReCalXTotalCount(); }
        }
        protected float m_fltStartFreq;
        public float StartFreq
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_fltStartFreq; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_fltStartFreq = value; ReCalXTotalCount(); }
        }
        protected float m_fltEndFreq;
        public float EndFreq
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_fltEndFreq; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_fltEndFreq = value; ReCalXTotalCount(); }
        }
        public bool m_CalPeak;
        public bool m_CalAve;
        public bool m_CalRms;
        public bool m_CalFilter;
        public bool m_CalHarmonic;
        /// <summary>Rennelia trigger level and speed of the cycle method, in Hz.</summary>
        public float TrigLevel { get; set; }
        public float TrigSpeed { get; set; }
        /// <summary>
        /// Frequencies, line count and type are set before the closing ReCalXTotalCount call. With
        /// these defaults that call turns 400 into 401 (400 lines + 1).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SweptAlgParam()
        {
            m_CycCount = 1;
            m_CalPeak = true;
            m_nSweptType = 0;
            m_nSweptDirection = 0;
            m_CalMethod = SaoPinCalMethod.E_SPMS;
            m_fltStartFreq = 5.0f;
            m_fltEndFreq = 100.0f;
            m_fltSweptRapidity = 10;
            m_nSpectrumLines = 400;
            m_OutDataCount = 400;
            ReCalXTotalCount();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSameParam(SweptAlgParam param)
        {
            // The do/while(false) block lets each mismatch break out to the single return false.
            // Only a full pass reaches return true. Float fields go through
            // SignalAttri.IsValueEqual, and m_DiscerningMethod, m_CycCount, TrigLevel and
            // TrigSpeed are not part of the comparison. A null param throws
            // NullReferenceException.
            do
            {
                if (m_nSweptType != param.m_nSweptType) break;
                if (m_nSweptDirection != param.m_nSweptDirection) break;
                if (!SignalAttri.IsValueEqual(m_fltStartFreq, param.m_fltStartFreq)) break;
                if (m_bAutoStop != param.m_bAutoStop) break;
                if (m_CalMethod != param.m_CalMethod) break;
                if (m_CalPeak != param.m_CalPeak || m_CalAve != param.m_CalAve) break;
                if (m_CalRms != param.m_CalRms) break;
                if (m_CalFilter != param.m_CalFilter) break;
                if (m_CalHarmonic != param.m_CalHarmonic) break;
                if (m_OutDataCount != param.m_OutDataCount) break;
                if (!SignalAttri.IsValueEqual(m_fltEndFreq, param.m_fltEndFreq)) break;
                if (!SignalAttri.IsValueEqual(m_fltSweptRapidity, param.m_fltSweptRapidity)) break;
                if (m_nSpectrumLines != param.m_nSpectrumLines) break;
                return true;
            }
            while (false);
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SweptAlgParam Clone()
        {
            // MemberwiseClone makes a shallow copy. The numeric and bool fields are copied by
            // value, and ReCalXTotalCount is not run, so the copy keeps the source's
            // m_OutDataCount.
            SweptAlgParam newParam = (SweptAlgParam)MemberwiseClone();
            return newParam;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadAlgParam(XmlNode node)
        {
            int i;
            XmlNode nodeChild;
            // Each child is passed to SetValue by element name. Names SetValue does not know are
            // ignored, and a repeated name leaves the last value read.
            for (i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
            nodeChild = node.SelectSingleNode(SweptAlgParam.XML_CALAMP);
            // Used only when the XML has no CalAmp element. The peak flag is cleared and one flag
            // is raised to match m_CalMethod. For example, E_SPAVE gives m_CalPeak false and
            // m_CalAve true. The other flags keep their earlier values, and a method outside these
            // cases leaves every flag but m_CalPeak untouched.
            if (nodeChild == null)
            {
                m_CalPeak = false;
                switch (m_CalMethod)
                {
                    case SaoPinCalMethod.E_SPAVE:
                        m_CalAve = true;
                        break;
                    case SaoPinCalMethod.E_SPMS:
                        m_CalRms = true;
                        break;
                    case SaoPinCalMethod.E_SPMAX:
                        m_CalPeak = true;
                        break;
                    case SaoPinCalMethod.E_SPAMP:
                        m_CalFilter = true;
                        break;
                    case SaoPinCalMethod.E_SPHARMONIC:
                        m_CalHarmonic = true;
                        break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetValue(string strName, string strValue)
        {
            // Backing fields are written directly, so the recompute in the property setters is
            // skipped. When TryParse fails it still sets its out argument to 0, 0f or false, so a
            // malformed value resets the field rather than keeping its old value.
            switch (strName)
            {
                case XML_CYCCOUNT:
                    int.TryParse(strValue, out m_CycCount);
                    break;
                case XML_DISMETHOD:
                    int.TryParse(strValue, out m_DiscerningMethod);
                    break;
                case xml_SweptTyoe:
                    int.TryParse(strValue, out m_nSweptType);
                    break;
                case xml_SweptDirection:
                    int.TryParse(strValue, out m_nSweptDirection);
                    break;
                case xml_StartFreq:
                    // float.TryParse uses the current culture, as does the ToString call in
                    // SaveAlgParam. Reading a file therefore depends on the decimal separator it
                    // was written with.
                    float.TryParse(strValue, out m_fltStartFreq);
                    break;
                case xml_EndFreq:
                    float.TryParse(strValue, out m_fltEndFreq);
                    break;
                case xml_SweptRapidity:
                    float.TryParse(strValue, out m_fltSweptRapidity);
                    break;
                case xml_AalysisBlockSize:
                    int.TryParse(strValue, out m_nSpectrumLines);
                    break;
                case xml_AutoStop:
                    // Only the text "1" yields true, matching the "1"/"0" that SaveAlgParam
                    // writes.
                    int nAutoStop = 0;
                    int.TryParse(strValue, out nAutoStop);
                    m_bAutoStop = (nAutoStop == 1);
                    break;
                case xml_DataCount:
                    int.TryParse(strValue, out m_OutDataCount);
                    break;
                case XML_CALMETHOD:
                    int mMehod;
                    // On a parse failure mMehod is 0, and that 0 is cast to SaoPinCalMethod.
                    int.TryParse(strValue, out mMehod);
                    m_CalMethod = (SaoPinCalMethod)mMehod;
                    break;
                case XML_CALAMP:
                    // bool.TryParse accepts "True"/"False" in any letter case, which is what
                    // bool.ToString writes below.
                    bool.TryParse(strValue, out m_CalPeak);
                    break;
                case XML_CALAVE:
                    bool.TryParse(strValue, out m_CalAve);
                    break;
                case XML_CALRMS:
                    bool.TryParse(strValue, out m_CalRms);
                    break;
                case XML_CALFILTER:
                    bool.TryParse(strValue, out m_CalFilter);
                    break;
                case XML_CALHARMONIC:
                    bool.TryParse(strValue, out m_CalHarmonic);
                    break;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveAlgParam(XmlElement node)
        {
            XmlElement parentElem;
            XmlElement curElem;
            // Elements come from node.OwnerDocument so they can be appended to node. The wrapper
            // is attached only at the end, after all of its children are filled.
            parentElem = node.OwnerDocument.CreateElement(XML_SweptALGPARAM);
            curElem = node.OwnerDocument.CreateElement(xml_SweptTyoe);
            curElem.InnerText = m_nSweptType.ToString();
            parentElem.AppendChild(curElem);
            curElem = node.OwnerDocument.CreateElement(xml_SweptDirection);
            curElem.InnerText = m_nSweptDirection.ToString();
            parentElem.AppendChild(curElem);
            curElem = node.OwnerDocument.CreateElement(xml_StartFreq);
            curElem.InnerText = m_fltStartFreq.ToString();
            parentElem.AppendChild(curElem);
            curElem = node.OwnerDocument.CreateElement(xml_EndFreq);
            curElem.InnerText = m_fltEndFreq.ToString();
            parentElem.AppendChild(curElem);
            curElem = node.OwnerDocument.CreateElement(xml_SweptRapidity);
            curElem.InnerText = m_fltSweptRapidity.ToString();
            parentElem.AppendChild(curElem);
            curElem = node.OwnerDocument.CreateElement(xml_AalysisBlockSize);
            curElem.InnerText = m_nSpectrumLines.ToString();
            parentElem.AppendChild(curElem);
            curElem = node.OwnerDocument.CreateElement(xml_AutoStop);
            curElem.InnerText = m_bAutoStop ? "1" : "0";
            parentElem.AppendChild(curElem);
            // DataCount is written before DisMethod. Since SetValue does not recompute, the stored
            // count is restored as saved whatever order the elements are read in.
            curElem = node.OwnerDocument.CreateElement(xml_DataCount);
            curElem.InnerText = m_OutDataCount.ToString();
            parentElem.AppendChild(curElem);
            curElem = node.OwnerDocument.CreateElement(XML_CALMETHOD);
            curElem.InnerText = ((int)m_CalMethod).ToString();
            parentElem.AppendChild(curElem);
            curElem = node.OwnerDocument.CreateElement(XML_DISMETHOD);
            curElem.InnerText = m_DiscerningMethod.ToString();
            parentElem.AppendChild(curElem);
            curElem = node.OwnerDocument.CreateElement(XML_CYCCOUNT);
            curElem.InnerText = m_CycCount.ToString();
            parentElem.AppendChild(curElem);
            // CalAmp is always written, so reloading this output uses the saved flags and never
            // the method-based fallback in ReadAlgParam.
            curElem = node.OwnerDocument.CreateElement(XML_CALAMP);
            curElem.InnerText = m_CalPeak.ToString();
            parentElem.AppendChild(curElem);
            curElem = node.OwnerDocument.CreateElement(XML_CALAVE);
            curElem.InnerText = m_CalAve.ToString();
            parentElem.AppendChild(curElem);
            curElem = node.OwnerDocument.CreateElement(XML_CALRMS);
            curElem.InnerText = m_CalRms.ToString();
            parentElem.AppendChild(curElem);
            curElem = node.OwnerDocument.CreateElement(XML_CALFILTER);
            curElem.InnerText = m_CalFilter.ToString();
            parentElem.AppendChild(curElem);
            curElem = node.OwnerDocument.CreateElement(XML_CALHARMONIC);
            curElem.InnerText = m_CalHarmonic.ToString();
            parentElem.AppendChild(curElem);
            node.AppendChild(parentElem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReCalXTotalCount()
        {
            // Worked defaults: method 0, type 0, 400 lines gives 401. With type non-zero, 5 to 100
            // Hz and 400 lines: ln(100) - ln(5) = ln 20 ≈ 2.9957, times 400 ≈ 1198.29, truncated
            // to 1198, plus 1 gives 1199.
            int total = 0;
            switch (m_DiscerningMethod)
            {
                case DIS_METHOD_SPECLINES:
                    if (m_nSweptType == 0)
                    {
                        total = m_nSpectrumLines + 1;
                    }
                    else
                    {
                        // The +1e-6 stops a product that is mathematically a whole number from
                        // truncating one lower because of rounding in the logarithms. A start
                        // frequency of 0 or below makes Math.Log return -Infinity or NaN before
                        // the int cast.
                        total = (int)((Math.Log(m_fltEndFreq) - Math.Log(m_fltStartFreq)) * m_nSpectrumLines + 1e-6) + 1;
                    }
                    break;
                default:
                    // The span in Hz is scaled by 100 and truncated. For example, |100 - 5| * 100
                    // gives 9500, and swapping the start and end frequencies gives the same count.
                    total = (int)(Math.Abs(m_fltEndFreq - m_fltStartFreq) * 100);
                    break;
            }
            m_OutDataCount = total;
        }
    }
}
