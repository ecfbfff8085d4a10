/*
 * Keeps one group-level set of FFT selection and algorithm parameters and hands each FFTAlgorithm
 * it creates its own cloned copy of both. Each Set method writes the new value into the group copy
 * and also pushes it to every member that is an FFTAlgorithm, so the group copy and its algorithms
 * stay in step. The two static fields act as templates that the constructor clones for new groups.
 * Save and load write and read the two parameter objects as child XML elements before handing the
 * node to the base class. The group can also compare parameters with another group and build a
 * readable parameter summary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows;
using System.Windows.Controls;

using TalveDor;
using DHCompute;
using AnalysisInterface;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// Algorithm group whose members are FFTAlgorithm instances; group type 4 is the only type that
    /// CreateDHAlgorithm accepts.
    /// </summary>
    public class FFTGroup : Group
    {
        /// <summary>
        /// 频谱分析参数
        /// </summary>
        public FFT_SEL m_FFTSel;

        /// <summary>
        /// Group copy of the numeric FFT settings: spectrum type, window, overlap, averaging mode
        /// and count, exponent value, zoom range and weight. It is saved as the "FFTAlgParam"
        /// element.
        /// </summary>
        public FFTAlgParam m_FFTAlgParam;

        /// <summary>
        /// 用到的静态参数
        /// </summary>
        public static FFT_SEL m_StaticSelParam;

        /// <summary>
        /// Template for m_FFTAlgParam, cloned in the same way as m_StaticSelParam.
        /// </summary>
        public static FFTAlgParam m_StaticAlgParam;

        public FFTGroup()
        {
            // Must match the value that CreateDHAlgorithm checks for, or this group would never
            // create algorithms through that path.
            this.m_GroupType = 4;

            if ( null != m_StaticSelParam )
            {
                // A clone, not a reference, so that changing this group's settings does not alter
                // the shared template or other groups built from it.
                m_FFTSel = m_StaticSelParam.Clone();
            }
            else
            {
                m_FFTSel = new FFT_SEL();
            }

            if ( null != m_StaticAlgParam )
            {
                m_FFTAlgParam = m_StaticAlgParam.Clone();
            }
            else
            {
                m_FFTAlgParam = new FFTAlgParam();
            }

            this.m_GroupName = "FFT";
        }

        /// <summary>
        /// Builds an algorithm that starts from the group's current settings. Each algorithm gets
        /// its own clones, so later per-algorithm changes do not touch the group copy. Group-wide
        /// changes reach it only through the Set methods below, which walk the group's algorithms.
        /// </summary>
        public FFTAlgorithm CreateFFTAlogrithm()
        {
            FFTAlgorithm pFFT = new FFTAlgorithm();

            pFFT.m_FFTSel = this.m_FFTSel.Clone();
            pFFT.m_FFTAlgParam = this.m_FFTAlgParam.Clone();

            // The algorithm is passed to InitialAlgorithm before AddAlgorithm, and both run before
            // it is returned.
            this.InitialAlgorithm( pFFT );
            this.AddAlgorithm( pFFT );

            return pFFT;
        }

        public float GetExpValue()
        {
            return this.m_FFTAlgParam.m_expValue;
        }

        /// <summary>
        /// The group copy is updated first, then each member. Members that are not FFTAlgorithm
        /// fail the as-cast and are skipped. The same pattern repeats in every setter below.
        /// </summary>
        public void SetExpValue(float expValue)
        {
            this.m_FFTAlgParam.m_expValue = expValue;

            for ( int n = 0; n < this.Algorithms.Count;n++ )
            {
                FFTAlgorithm pAlg = this.Algorithms[n] as FFTAlgorithm;
                if ( null != pAlg )
                {
                    pAlg.SetExpValue( expValue );
                }       
            }
        }

        /// <summary>
        /// 设置对应的算法信号头
        /// </summary>
        public void SetSignalHead()
        {
            for ( int n = 0; n < this.Algorithms.Count; n++ )
            {
                FFTAlgorithm pAlg = this.Algorithms[n] as FFTAlgorithm;
                if ( null != pAlg )
                {
                    pAlg.SetSignalHead();
                }
            }
        }

        /// <summary>
        /// 创建算法
        /// </summary>
        /// <param name="t">信号类型</param>
        /// <returns></returns>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm pAlg = null;

            int type = t;
            if (type == 4)
            {
                pAlg = CreateFFTAlogrithm();
            }

            return pAlg;
        }
        
        /// <summary>
        /// Writes "FFTSel" and then "FFTAlgParam" as children of node, then lets the base class add
        /// its own content to the same node. LoadGroup looks these elements up by the same names.
        /// </summary>
        public override void SaveGroup(XmlElement node)
        {
            XmlElement childNode;

            childNode = node.OwnerDocument.CreateElement("FFTSel");
            m_FFTSel.Save(childNode);

            node.AppendChild(childNode);

            childNode = node.OwnerDocument.CreateElement("FFTAlgParam");
            m_FFTAlgParam.SaveAlgParam( childNode );

            node.AppendChild(childNode);

            base.SaveGroup(node);
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // A missing element is not an error. The current values, which are constructor
            // defaults or a clone of a static template, are kept as they are.
            XmlNode childNode = node.SelectSingleNode("FFTSel");
            if (childNode != null)
            {
                m_FFTSel.Load(childNode);
            }

            childNode = node.SelectSingleNode("FFTAlgParam");
            if (childNode != null)
            {
                m_FFTAlgParam.ReadAlgParam(childNode);
            }

            // The base load runs after the FFT parameters are read, so the group's parameters are
            // already set when the base class handles the rest of the node.
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        /// <summary>
        /// 复制组
        /// </summary>
        /// <param name="cloneParentAnalysis"></param>
        /// <returns></returns>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // base.Clone must return an FFTGroup here, because fft is used without a null check.
            // The clone then gets its own copies of both parameter objects instead of sharing this
            // group's copies.
            Group grp = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            FFTGroup fft = grp as FFTGroup;

            fft.m_FFTSel = this.m_FFTSel.Clone();
            fft.m_FFTAlgParam = this.m_FFTAlgParam.Clone();

            return fft;
        }
         
        /// <summary>
        /// 获取谱线形式
        /// </summary>
        /// <returns></returns>
        public int GetSpectrumType()
        {
            return this.m_FFTAlgParam.m_nSpectrumType;
        }

        /// <summary>
        /// 改变谱线形式
        /// </summary>
        /// <param name="nSpectrumType"></param>
        public void SetSpectrumType( int nSpectrumType )
        {
            this.m_FFTAlgParam.m_nSpectrumType = nSpectrumType;

            for ( int n = 0; n < this.Algorithms.Count;n++ )
            {
                FFTAlgorithm pAlgorithm = this.Algorithms[n] as FFTAlgorithm;
                if ( null != pAlgorithm )
                {
                    pAlgorithm.SetSpectrumType( nSpectrumType );
                }
            }
        }

        /// <summary>
        /// 获取加窗类型
        /// </summary>
        /// <returns></returns>
        public WIN_TYPE GetWindowType()
        {
            return this.m_FFTAlgParam.m_WindowParam.m_nWinType;
        }


        /// <summary>
        ///  设置算法窗函数
        /// </summary>
        /// <param name="winType"></param>
        public void SetWindowType( WIN_TYPE winType )
        {
            for (int n = 0; n < this.Algorithms.Count;n++ )
            {
                FFTAlgorithm pAlgorithm = this.Algorithms[n] as FFTAlgorithm;
                if ( null != pAlgorithm)
                {
                    pAlgorithm.SetWindowType( winType );
                }
            }
            this.m_FFTAlgParam.m_WindowParam.m_nWinType = winType;
        }

        /// <summary>
        /// 获得FFT分析块大小
        /// </summary>
        /// <returns></returns>
        public int GetAnalysisBlockSize()
        {
            return this.m_FFTSel.m_nAnalysisBlockSize;
        }

        /// <summary>
        /// 设置算法频谱分辨率
        /// </summary>
        /// <param name="nBlockSize"></param>
        public void SetAnalysisBlockSize( int nBlockSize )
        {
            for ( int n = 0; n < m_Algorithms.Count; n++ )
            {
                FFTAlgorithm pAlg = this.m_Algorithms[ n ] as FFTAlgorithm;
                if ( null != pAlg )
                {
                    pAlg.SetFFTSize( nBlockSize );
                }
            }

            this.m_FFTSel.m_nAnalysisBlockSize = nBlockSize;
        }

        public int GetOverlap()
        {
            return m_FFTAlgParam.m_nOverlap;
        }

        /// <summary>
        /// FFT分析块重叠比
        /// </summary>
        /// <param name="nOverlap"></param>
        public void SetOverlap( int nOverlap )
        {
            foreach ( DHAlgorithm alg in this.Algorithms )
            {
                FFTAlgorithm pAlgorithm = alg as FFTAlgorithm;
                if ( null != pAlgorithm )
                {
                    pAlgorithm.SetOverlap( nOverlap );
                }
            }

            this.m_FFTAlgParam.m_nOverlap = nOverlap;
        }

        /// <summary>
        /// Returns the group copy only. GetAlgParamDetail prints this value with ToString.
        /// </summary>
        public float GetGeZhi()
        {
            return this.m_FFTAlgParam.m_fltGeZhi;
        }

        public void SetGeZhi( float fltGeZhi )
        {
            this.m_FFTAlgParam.m_fltGeZhi = fltGeZhi;

            foreach ( DHAlgorithm alg in this.Algorithms )
            {
                FFTAlgorithm pAlgorithm = alg as FFTAlgorithm;
                if ( null != pAlgorithm )
                {
                    pAlgorithm.SetGeZhi( fltGeZhi );
                }
            }
        }
        
        /// <summary>
        /// 获得平均方式
        /// </summary>
        /// <returns></returns>
        public AVERAGE_TYPE GetAverageType()
        {
            return this.m_FFTAlgParam.m_nAverageType;
        }

        /// <summary>
        /// 设置平均方式
        /// </summary>
        /// <param name="nAverageType"></param>
        public void SetAverageType( AVERAGE_TYPE nAverageType )
        {
            this.m_FFTAlgParam.m_nAverageType = nAverageType;

            foreach ( DHAlgorithm alg in this.Algorithms )
            {
                FFTAlgorithm pAlgorithm = alg as FFTAlgorithm;
                if ( null != pAlgorithm )
                {
                    pAlgorithm.SetAverageType( nAverageType );
                }
            }
        }

        /// <summary>
        /// 细化分析需要的参数
        /// </summary>
        /// <param name="zoomFFTStartFreq"></param>
        public void SetZoomFFTStartFreq( float zoomFFTStartFreq )
        {
            for ( int n = 0; n < this.Algorithms.Count;n++ )
            {
                FFTAlgorithm pAlgorithm = this.Algorithms[n] as FFTAlgorithm;
                if ( null != pAlgorithm )
                {
                    pAlgorithm.SetZoomFFTStartFreq( zoomFFTStartFreq );
                }
            }
            this.m_FFTAlgParam.m_ZoomFFTStartFreq = zoomFFTStartFreq;
        }

        public float GetZoomFFTStartFreq()
        {
            return this.m_FFTAlgParam.m_ZoomFFTStartFreq;
        }

        public void SetZoomFFTEndFreq( float zoomFFTEndFreq )
        {
            for ( int n = 0; n < this.Algorithms.Count;n++ )
            {
                FFTAlgorithm pAlgorithm = this.Algorithms[ n ] as FFTAlgorithm;
                if ( null != pAlgorithm )
                {
                    pAlgorithm.SetZoomFFTEndFreq( zoomFFTEndFreq );
                }
            }
            this.m_FFTAlgParam.m_ZoomFFTEndFreq = zoomFFTEndFreq;
        }
        
        public float GetZoomFFTEndFreq()
        {
            return this.m_FFTAlgParam.m_ZoomFFTEndFreq;
        }
        
        public void SetZoomFFTZoomInNum( int zoomFFTZoomInNum )
        {
            for ( int n = 0; n < this.Algorithms.Count; n++ )
            {
                FFTAlgorithm pAlgorithm = this.Algorithms[n] as FFTAlgorithm;
                if ( null != pAlgorithm )
                {
                    pAlgorithm.SetZoomFFTZoomInNum( zoomFFTZoomInNum );
                }
            }
            this.m_FFTAlgParam.m_ZoomFFTZoomInNum = zoomFFTZoomInNum;
        }

        public int GetZoomFFTZoomInNum()
        {
            return this.m_FFTAlgParam.m_ZoomFFTZoomInNum;
        }

        public void SetFFTWeight( int nFFTWeight )
        {
            for ( var n =0;n< this.Algorithms.Count;n++ )
            {
                FFTAlgorithm pAlgorithm = this.Algorithms[n] as FFTAlgorithm;
                if ( null != pAlgorithm )
                {
                    pAlgorithm.SetFFTWeight( nFFTWeight );
                }
            }
            this.m_FFTAlgParam.m_nFFTWeight = nFFTWeight;
        }

        public int GetFFTWeight()
        {
            return this.m_FFTAlgParam.m_nFFTWeight;
        }

        public int GetAverageCount()
        {
            return this.m_FFTAlgParam.m_nAverageCount;
        }

        /// <summary>
        /// The average count only appears in GetAlgParamDetail when CalAverage returns true. The
        /// value is still stored and pushed to members either way.
        /// </summary>
        public void SetAverageCount( int averageCount )
        {
            this.m_FFTAlgParam.m_nAverageCount = averageCount;
            for ( int n = 0;n < this.Algorithms.Count;n++ )
            {
                FFTAlgorithm pAlgorithm = this.Algorithms[n] as FFTAlgorithm;
                if ( null != pAlgorithm )
                {
                    pAlgorithm.SetAverageCount( averageCount );
                }
            }
        }

        /// <summary>
        /// Only toggles zoom. The zoom start, end and count keep whatever values were last set.
        /// </summary>
        public void SetIsZoomFFT( bool isZoomFFT )
        {
            this.m_FFTSel.m_IsZoomFFT = isZoomFFT;
            for ( int n = 0; n < this.Algorithms.Count;n++ )
            {
                FFTAlgorithm pAlgorithm = this.Algorithms[n] as FFTAlgorithm;
                if ( null != pAlgorithm )
                {
                    pAlgorithm.SetZoomFFT( isZoomFFT );
                }
            }
        }

        public bool GetIsZoomFFT()
        {
            return this.m_FFTSel.m_IsZoomFFT;
        }

        /// <summary>
        /// Despite the verb-like name, this only reads the averaging flag and computes nothing.
        /// GetAlgParamDetail uses it to decide whether the averaging lines are shown.
        /// </summary>
        public bool CalAverage()
        {
            return this.m_FFTSel.m_bAverage;
        }

        public void SetCalAverage( bool bCalAverage )
        {
            this.m_FFTSel.m_bAverage = bCalAverage;

            foreach ( DHAlgorithm alg in this.Algorithms )
            {
                FFTAlgorithm pAlgorithm = alg as FFTAlgorithm;
                if ( null != pAlgorithm )
                {
                    pAlgorithm.SetCalAverage( bCalAverage );
                }
            }
        }

        /// <summary>
        /// The amplitude, complex, real, imaginary and phase flags are each separate booleans in
        /// m_FFTSel, and each is pushed to members with its own call.
        /// </summary>
        public void SetCalAmp( bool bCalAmp )
        {
            this.m_FFTSel.m_bAmp = bCalAmp;

            for ( int n = 0;n < this.m_Algorithms.Count;n++ )
            {
                FFTAlgorithm pAlgorithm = this.m_Algorithms[n] as FFTAlgorithm;
                if (null != pAlgorithm)
                {
                    pAlgorithm.SetCalAmp( bCalAmp );
                }
            }
        }

        public void SetCalComplex(bool bCalComplex)
        {
            this.m_FFTSel.m_bComplex = bCalComplex;

            for (int n = 0; n < this.m_Algorithms.Count; n++)
            {
                FFTAlgorithm pAlgorithm = this.m_Algorithms[n] as FFTAlgorithm;
                if (null != pAlgorithm)
                {
                    pAlgorithm.SetCalComplex(bCalComplex);
                }
            }
        }

        public void SetCalReal(bool bCalReal)
        {
            this.m_FFTSel.m_bReal = bCalReal;

            for (int n = 0; n < this.m_Algorithms.Count; n++)
            {
                FFTAlgorithm pAlgorithm = this.m_Algorithms[n] as FFTAlgorithm;
                if (null != pAlgorithm)
                {
                    pAlgorithm.SetCalReal(bCalReal);
                }
            }
        }

        public void SetCalImg(bool bCalImg)
        {
            this.m_FFTSel.m_bImg = bCalImg;

            for (int n = 0; n < this.m_Algorithms.Count; n++)
            {
                FFTAlgorithm pAlgorithm = this.m_Algorithms[n] as FFTAlgorithm;
                if (null != pAlgorithm)
                {
                    pAlgorithm.SetCalImg( bCalImg );
                }
            }
        }

        public void SetCalPhase(bool bCalPhase)
        {
            this.m_FFTSel.m_bPhase = bCalPhase;

            for (int n = 0; n < this.m_Algorithms.Count; n++)
            {
                FFTAlgorithm pAlgorithm = this.m_Algorithms[n] as FFTAlgorithm;
                if (null != pAlgorithm)
                {
                    pAlgorithm.SetCalPhase(bCalPhase);
                }
            }
        }

        /// <summary>
        /// Members receive the value type through SetValueType, and the group copy is written last.
        /// </summary>
        public void ChangeValueType( int nValueType )
        {
            for ( int n = 0;n < this.m_Algorithms.Count;n++ )
            {
                FFTAlgorithm pAlgorithm = this.m_Algorithms[n] as FFTAlgorithm;
                if ( null != pAlgorithm )
                {
                    pAlgorithm.SetValueType( nValueType );
                }
            }
            this.m_FFTSel.m_nValueType = nValueType;
        }

        /// <summary>
        /// The double is stored into m_FFTSel.m_fltValue after all members have received it.
        /// </summary>
        public void ChangeValue( double dbValue )
        {
            for ( int n = 0;n < this.m_Algorithms.Count;n++ )
            {
                FFTAlgorithm pAlgorithm = this.m_Algorithms[n] as FFTAlgorithm;
                if ( null != pAlgorithm )
                {
                    pAlgorithm.SetValue( dbValue );
                }         
            }
            this.m_FFTSel.m_fltValue = dbValue;
        }

        /// <summary>
        /// 判断传进来的组的参数是否和当前组的参数一致（类型，个数，以及顺序）,子类重载
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
                return false;

            FFTGroup FFTGrp = group as FFTGroup;
            if (FFTGrp == null)
                return false;

            if ( !FFTGrp.m_FFTSel.IsSameParam(this.m_FFTSel) )
            {
                return false;
            }

            return FFTGrp.m_FFTAlgParam.IsSameParam( this.m_FFTAlgParam );
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }

        /// <summary>
        /// Builds a multi-line summary from localized labels and the group's stored values, not
        /// from member algorithms, and then lists each algorithm's source-to-destination signal
        /// names.
        /// </summary>
        public override string GetAlgParamDetail()
        {
            StringBuilder attributeValue = new StringBuilder();

            ExtFun.AddParamValue(attributeValue, MultiLanguage.GetText(4100), GetMathShowGroupName(0));

            string strAveragingType = "";
            if (this.CalAverage())
            {
                strAveragingType = MultiLanguage.GetText(5264);
            }
            else
            {
                strAveragingType = MultiLanguage.GetText(5265);
            }
            ExtFun.AddParamValue(attributeValue, MultiLanguage.GetText(173), strAveragingType);

            // The text id is the base 5267 plus the spectrum type. For example, spectrum type 2
            // looks up id 5269.
            string strAveragingMode = MultiLanguage.GetText(5267 + GetSpectrumType());
            ExtFun.AddParamValue(attributeValue, MultiLanguage.GetText(5266), strAveragingMode);

            // The window enum's integer value is added to 5274. For example, a window whose value
            // is 3 looks up id 5277.
            string strWindowType = MultiLanguage.GetText(5274 + (int)GetWindowType());
            ExtFun.AddParamValue(attributeValue, MultiLanguage.GetText(5291), strWindowType);

            ExtFun.AddParamValue(attributeValue, MultiLanguage.GetText(5281), GetAnalysisBlockSize().ToString());

            ExtFun.AddParamValue(attributeValue, MultiLanguage.GetText(5283), GetGeZhi().ToString());

            // Overlap, average count, averaging mode and the exponent value are listed only when
            // averaging is enabled.
            if (this.CalAverage())
            {
                int nOverlap = GetOverlap();
                ExtFun.AddParamValue(attributeValue, MultiLanguage.GetText(5282), nOverlap.ToString());

                ExtFun.AddParamValue(attributeValue, MultiLanguage.GetText(5738), GetAverageCount().ToString());

                // An average type other than ENERGY, MAX or EXP leaves this empty, so that mode
                // line is written with an empty value.
                string tempStr = "";
                if (GetAverageType() == AVERAGE_TYPE.ENERGY)
                {
                    tempStr = MultiLanguage.GetText(5285);
                }
                else if (GetAverageType() == AVERAGE_TYPE.MAX)
                {
                    tempStr = MultiLanguage.GetText(5287);
                }
                else if (GetAverageType() == AVERAGE_TYPE.EXP)
                {
                    tempStr = MultiLanguage.GetText(5286);
                }
                ExtFun.AddParamValue(attributeValue, MultiLanguage.GetText(5284), tempStr);

                // The exponent value matters only for EXP averaging, so it is listed only in that
                // mode.
                if (GetAverageType() == AVERAGE_TYPE.EXP)
                {
                    ExtFun.AddParamValue(attributeValue, MultiLanguage.GetText(2202), GetExpValue().ToString());
                }
            }

            // The header is added whenever the group has any algorithms, even if every one is
            // skipped below for lacking signals.
            if (this.Algorithms.Count > 0)
            {
                attributeValue.Append(MultiLanguage.GetText(4101));
                attributeValue.Append(":\r\n");
            }

            foreach (DHAlgorithm alg in this.Algorithms)
            {
                List<Signal> src = alg.SourceSignals;
                // Algorithms with no source or no destination signals add no line. Only the first
                // source signal is named.
                if (src == null)
                    continue;
                if (src.Count == 0)
                    continue;
                string sour = null;
                Signal srcifo = src[0];
                sour = srcifo.GetName();

                if (alg.DesSignals == null)
                    continue;
                if (alg.DesSignals.Count == 0)
                    continue;

                string dest = "";
                // Destination names are joined with commas and no trailing comma. For example,
                // destinations B and C with source A give the pair A and "B,C".
                for (int i = 0; i < alg.DesSignals.Count; ++i)
                {
                    Signal sigifo = alg.DesSignals[i];
                    dest += sigifo.GetName();
                    if (i != alg.DesSignals.Count - 1)
                        dest += ",";
                }
                ExtFun.AddParamValue(attributeValue, sour, dest);
            }
            // The closing line break is always added, even when the group has no algorithms.
            attributeValue.Append("\r\n");

            return attributeValue.ToString();
        }

        /// <summary>
        /// 算法组所有支持的目的信号类型，由子类实现。用于判断信号是否可链接
        /// </summary>
        /// <returns></returns>
        protected override List<int> GetAllDesSignalID()
        {
            var desList = new List<int>();
            desList.AddRange(FFTAlgorithm.SupportSignalType);

            return desList;
        }

        /// <summary>
        /// 根据传入的信号，创建算法，组内自动连接，返回不可链接的信号列表，用于提示用户。由子类实现
        /// </summary>
        /// <param name="notlinkSignals"></param>
        /// <returns></returns>
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // Passes CreateFFTAlogrithm as the factory, so each algorithm built during
            // auto-linking gets the group's current parameters and goes through the same
            // InitialAlgorithm and AddAlgorithm steps.
            return CreateAutoLinkAlgoCommon(notlinkSignals, CreateFFTAlogrithm);
        }
    }
}
