namespace Algorithm
{
    using System.Xml;

    public class FreqDomainIntegralParam
    {
        public const string FREQDOMAININTEGRALPARAM = "FreqDomainIntegralParam";
        protected const string XML_BLOCKSIZE = "BlockSize";
        protected const string XML_TYPE = "IntergralType";
        protected const string XML_FLTDOWNFREQ = "DownFreq";
        protected const string XML_FLTCOIEF = "Coief";
        protected const string XML_ISLOWFREQCUTOFF = "IsLowFreqCutoff";
        /// <summary>
        /// Not compared by IsSameParam and not read or written by LoadAlgParam or SaveAlgParam, so
        /// it is set up apart from the other four settings.
        /// </summary>
        public WindowParam m_WindowParam;
        public int m_nIntergralType;
        public float m_fltDownFreq;
        public float m_fltCoief;
        public bool m_LowFreqCutoff;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FreqDomainIntegralParam()
        {
            this.m_WindowParam = new WindowParam();
            // Starting values until LoadAlgParam overwrites them: integral type 1, no
            // low-frequency cutoff, down frequency 0.3 and coefficient 1.
            this.m_nIntergralType = 1;
            this.m_LowFreqCutoff = false;
            this.m_fltDownFreq = 0.3f;
            this.m_fltCoief = 1f;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsSameParam(FreqDomainIntegralParam param)
        {
            if (param.m_nIntergralType != this.m_nIntergralType)
            {
                return false;
            }
            if (param.m_LowFreqCutoff != this.m_LowFreqCutoff)
            {
                return false;
            }
            if (!SignalAttri.IsValueEqual(param.m_fltDownFreq, this.m_fltDownFreq))
            {
                return false;
            }
            if (!SignalAttri.IsValueEqual(param.m_fltCoief, this.m_fltCoief))
            {
                return false;
            }
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FreqDomainIntegralParam Clone()
        {
            // MemberwiseClone copies the value fields, but the clone and the original keep
            // pointing at the same WindowParam object, so a change made to its contents through
            // one is seen through the other.
            return (FreqDomainIntegralParam) this.MemberwiseClone();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LoadAlgParam(XmlNode node)
        {
            // These element names are literals that match the XML_* constants. A block written by
            // SaveAlgParam can only be read back while both methods use the same names.
            ObdeVio.ExtFun.GetValue(node, "IntergralType", ref this.m_nIntergralType);
            ObdeVio.ExtFun.GetValue(node, "DownFreq", ref this.m_fltDownFreq);
            ObdeVio.ExtFun.GetValue(node, "Coief", ref this.m_fltCoief);
            ObdeVio.ExtFun.GetValue(node, "IsLowFreqCutoff", ref this.m_LowFreqCutoff);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SaveAlgParam(XmlElement node)
        {
            // Writes the same four settings that LoadAlgParam reads, one child element per value.
            ObdeVio.ExtFun.AddChild(node, "Coief", this.m_fltCoief);
            ObdeVio.ExtFun.AddChild(node, "DownFreq", this.m_fltDownFreq);
            ObdeVio.ExtFun.AddChild(node, "IsLowFreqCutoff", this.m_LowFreqCutoff);
            ObdeVio.ExtFun.AddChild(node, "IntergralType", this.m_nIntergralType);
        }
    }
}
