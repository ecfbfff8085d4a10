/*
 * Holds four integer envelope settings with their defaults, copies and compares them, and reads
 * and writes each one as a named child of an XML element.
 */
using System.Xml;
using System.Runtime.CompilerServices;
namespace Algorithm
{
    public class EnvelopeParam
    {
        /// <summary>
        /// Element name the group uses when saving and loading these parameters.
        /// </summary>
        public const string XML_ENVELOPEPARAM = "EnvelopeParam";
        protected const string XML_FREWWIDTH = "FreqWidth";
        protected const string XML_LINECOUNT = "LineCount";
        protected const string XML_UPFREQ = "UpFreq";
        protected const string XML_DOWNFREQ = "DownFreq";
        public int m_FreqWidth;
        public int m_LineCount;
        public int m_UpFreq;
        public int m_DownFreq;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnvelopeParam()
        {
            // These defaults stay in effect whenever no saved values are loaded over them.
            m_FreqWidth = 1000;
            m_LineCount = 800;
            m_UpFreq = 30000;
            m_DownFreq = 18000;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnvelopeParam Clone()
        {
            // A shallow copy is a full copy here because every field is an int.
            EnvelopeParam memberwiseClone = (EnvelopeParam)MemberwiseClone();
            return memberwiseClone;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSameParam(EnvelopeParam param)
        {
            // Compares all four fields and returns false at the first difference. param must not
            // be null.
            if (m_FreqWidth != param.m_FreqWidth)
                return false;
            if (m_LineCount != param.m_LineCount)
                return false;
            if (m_UpFreq != param.m_UpFreq)
                return false;
            if (m_DownFreq != param.m_DownFreq)
                return false;
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadParam(XmlNode node)
        {
            // Each value is read from the child named by the same constant SaveParam writes, so a
            // save followed by a load round-trips.
            ObdeVio.ExtFun.GetValue(node, XML_FREWWIDTH, ref m_FreqWidth);
            ObdeVio.ExtFun.GetValue(node, XML_LINECOUNT, ref m_LineCount);
            ObdeVio.ExtFun.GetValue(node, XML_UPFREQ, ref m_UpFreq);
            ObdeVio.ExtFun.GetValue(node, XML_DOWNFREQ, ref m_DownFreq);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveParam(XmlElement node)
        {
            // Writes the same four child names that LoadParam reads.
            ObdeVio.ExtFun.AddChild(node, XML_FREWWIDTH, m_FreqWidth);
            ObdeVio.ExtFun.AddChild(node, XML_LINECOUNT, m_LineCount);
            ObdeVio.ExtFun.AddChild(node, XML_UPFREQ, m_UpFreq);
            ObdeVio.ExtFun.AddChild(node, XML_DOWNFREQ, m_DownFreq);
        }
    }
}
