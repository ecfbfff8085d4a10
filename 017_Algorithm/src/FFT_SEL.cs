/*
 * Holds the FFT analysis selection settings (block size, averaging, which result kinds to produce,
 * large and zoom FFT flags, and a value with its type) and round-trips them through XML child
 * elements. Save appends one child element per setting under a given element, using the string
 * constants as element names and "1"/"0" for flags. Load walks a node's children and hands each
 * name/text pair to SetValue, which maps names to fields through a shared lookup table. Unknown
 * element names are ignored, so any setting missing from the XML keeps its current value (the
 * constructor defaults on a fresh instance). IsSameParam and Clone compare and copy every setting.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// Save and load FFT Param
    /// </summary>
    public class FFT_SEL
    {
        #region Const Varibles

        /// <summary>
        /// These strings are the XML element names used by both Save and SetValue, so renaming one
        /// stops previously saved files from loading that setting.
        /// </summary>
        public const string FFTSEL = "FFTSel";

        public const string ANALYSISBLOCKSIZE = "AnalysisBlockSize";

        public const string AVERAGE = "Average";

        public const string AMP = "Amp";

        public const string REAL = "Real";

        public const string IMG = "Img";

        public const string PHASE = "Phase";

        public const string COMPLEX = "Complex";

        public const string LARGEFFT = "LargeFFT";

        public const string VALUETYPE = "ValueType";

        public const string VALUE = "Value";

        public const string ISZOOMFFT = "IsZoomFFT";
        /// <summary>各结果(幅值、实部、虚部、相位、复数)在FFT信号类型中的编号，同 FFTAttri.m_nType</summary>
        public const int AMP_POS = RegPreDfine.AMPTYPE;
        public const int REAL_POS = RegPreDfine.REALTYPE;
        public const int IMG_POS = RegPreDfine.IMGTYPE;
        public const int PHASE_POS = RegPreDfine.PHASETYPE;
        public const int COMPLEX_POS = RegPreDfine.COMPLETETYPE;

        #endregion

        #region Varibles

        public int m_nAnalysisBlockSize;

        public bool m_bAverage;

        public bool m_bAmp;

        public bool m_bReal;

        public bool m_bImg;

        public bool m_bPhase;

        public bool m_bComplex;

        public bool m_bLargeFFT;

        public int m_nValueType;

        public double m_fltValue;

        /// <summary>
        /// Defaults to false here at its declaration rather than in the constructor.
        /// </summary>
        public bool m_IsZoomFFT = false;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes the new instance of the FFT_SEL class
        /// </summary>
        public FFT_SEL()
        {
            // Defaults select amplitude output only, with a 1024 block size and value type 1 with
            // value 1024.
            m_nAnalysisBlockSize = 1024;
            m_bAverage = false;
            m_bAmp = true;
            m_bReal = false;
            m_bImg = false;
            m_bPhase = false;
            m_bComplex = false;
            m_bLargeFFT = false;
            m_nValueType = 1;
            m_fltValue = 1024;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Whether the Two parameters of FFT_SEL is the same 
        /// </summary>
        /// <param name="fft"></param>
        /// <returns></returns>
        public bool IsSameParam(FFT_SEL fft)
        {
            // Compares every setting field by field and returns false at the first difference, so
            // fft must not be null.
            if (m_nAnalysisBlockSize != fft.m_nAnalysisBlockSize)
            {
                return false;
            }

            if (m_bAverage != fft.m_bAverage)
            {
                return false;
            }

            if (m_bAmp != fft.m_bAmp)
            {
                return false;
            }

            if (m_bReal != fft.m_bReal)
            {
                return false;
            }

            if (m_bImg != fft.m_bImg)
            {
                return false;
            }

            if (m_bPhase != fft.m_bPhase)
            {
                return false;
            }

            if (m_bComplex != fft.m_bComplex)
            {
                return false;
            }

            if (m_bLargeFFT != fft.m_bLargeFFT)
            {
                return false;
            }

            if (m_nValueType != fft.m_nValueType)
            {
                return false;
            }

            // The double is compared through SignalAttri.IsValueEqual instead of the == operator.
            if (!SignalAttri.IsValueEqual(m_fltValue, fft.m_fltValue))
            {
                return false;
            }
            // The zoom flag is the last check, so its equality decides the result once all other
            // fields match.
            if (m_IsZoomFFT == fft.m_IsZoomFFT)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns>Its copy</returns>
        public FFT_SEL Clone()
        {
            // A shallow copy is enough because every instance field is an int, bool or double, so
            // the copy shares no state with the original.
            return (FFT_SEL)this.MemberwiseClone();
        }

        /// <summary>
        /// Load parameters
        /// </summary>
        /// <param name="node">FFT Node</param>
        public void Load(XmlNode node)
        {
            // Children are applied in document order, so a repeated element overwrites earlier
            // ones and the last wins. Comment and text nodes have names like "#comment" that match
            // no key and are skipped.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }

        /// <summary>
        /// This lookup from element name to switch case is static, so all instances share it. It is
        /// built on the first SetValue call.
        /// </summary>
        private static Dictionary<string, int> keys;
        /// <summary>
        /// SetValue
        /// </summary>
        protected void SetValue(string strName, string strValue)
        {
            int tmp, ishavenode;

            if (keys == null)
            {
                keys = new Dictionary<string, int>(11) { { LARGEFFT, 0 }, { VALUETYPE, 1 }, { VALUE, 2 }, { ANALYSISBLOCKSIZE, 3 }, { AVERAGE, 4 }, { AMP, 5 }, { COMPLEX, 6 }, { REAL, 7 }, { IMG, 8 }, { PHASE, 9 }, { ISZOOMFFT, 10 } };
            }
            // A null name or an unmatched name leaves the instance unchanged.
            if (strName != null && keys.TryGetValue(strName, out ishavenode))
            {
                switch (ishavenode)
                {
                    case 0:
                        // Flags are parsed as integers and are true only for exactly 1. For
                        // example, "1" gives true, while "2", "true" or unparsable text leaves tmp
                        // at 0 and gives false.
                        int.TryParse(strValue, out tmp);
                        m_bLargeFFT = tmp == 1;
                        break;
                    case 1:
                        // Parsing straight into the field means a failed parse sets it to 0
                        // instead of keeping the previous value. For example, "abc" gives
                        // m_nValueType = 0.
                        int.TryParse(strValue, out m_nValueType);
                        break;
                    case 2:
                        // A failed parse here sets m_fltValue to 0. Both this parse and the
                        // ToString in Save use the current culture's number format.
                        double.TryParse(strValue, out m_fltValue);
                        break;
                    case 3:
                        // Unparsable text sets the block size to 0, not the 1024 default.
                        int.TryParse(strValue, out m_nAnalysisBlockSize);
                        break;
                    case 4:
                        int.TryParse(strValue, out tmp);
                        m_bAverage = tmp == 1;
                        break;
                    case 5:
                        int.TryParse(strValue, out tmp);
                        m_bAmp = tmp == 1;
                        break;
                    case 6:
                        int.TryParse(strValue, out tmp);
                        m_bComplex = tmp == 1;
                        break;
                    case 7:
                        int.TryParse(strValue, out tmp);
                        m_bReal = tmp == 1;
                        break;
                    case 8:
                        int.TryParse(strValue, out tmp);
                        m_bImg = tmp == 1;
                        break;
                    case 9:
                        int.TryParse(strValue, out tmp);
                        m_bPhase = tmp == 1;
                        break;
                    case 10:
                        // The key index is reused as the parse target because the case has already
                        // been chosen. The effect matches the other flags: only 1 means true.
                        int.TryParse(strValue, out ishavenode);
                        m_IsZoomFFT = ishavenode == 1;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Save parameters
        /// </summary>
        /// <param name="node">FFT Node</param>
        public void Save(XmlElement node)
        {
            // Save only appends and never clears the element first, so saving twice into the same
            // element duplicates every child, and Load then takes the later copies. The node must
            // belong to a document, because each element is created through OwnerDocument. The
            // write order differs from the lookup table's order, which is harmless because Load
            // matches elements by name.
            XmlElement item = node.OwnerDocument.CreateElement(ANALYSISBLOCKSIZE);
            item.InnerText = m_nAnalysisBlockSize.ToString();
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(AVERAGE);
            // Flags are written as "1" or "0", which is the form SetValue's "== 1" test reads
            // back.
            if (m_bAverage)
                item.InnerText = "1";
            else
                item.InnerText = "0";
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(AMP);
            if (m_bAmp)
                item.InnerText = "1";
            else
                item.InnerText = "0";
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(COMPLEX);
            if (m_bComplex)
                item.InnerText = "1";
            else
                item.InnerText = "0";
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(REAL);
            if (m_bReal)
                item.InnerText = "1";
            else
                item.InnerText = "0";
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(PHASE);
            if (m_bPhase)
                item.InnerText = "1";
            else
                item.InnerText = "0";
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(IMG);
            if (m_bImg)
                item.InnerText = "1";
            else
                item.InnerText = "0";
            node.AppendChild(item);

            item = node.OwnerDocument.CreateElement(LARGEFFT);
            if (m_bLargeFFT)
                item.InnerText = "1";
            else
                item.InnerText = "0";
            node.AppendChild(item);

            // The value type and value are written as plain numbers, the form SetValue parses with
            // int.TryParse and double.TryParse.
            item = node.OwnerDocument.CreateElement(VALUETYPE);
            item.InnerText = m_nValueType.ToString();
            node.AppendChild(item);
            item = node.OwnerDocument.CreateElement(VALUE);
            item.InnerText = m_fltValue.ToString();
            node.AppendChild(item);

            // The zoom flag is written last. Files without this element load with the flag left at
            // its current value.
            item = node.OwnerDocument.CreateElement(ISZOOMFFT);
            if (m_IsZoomFFT)
                item.InnerText = "1";
            else
                item.InnerText = "0";
            node.AppendChild(item);
        }

        #endregion

    }
}
