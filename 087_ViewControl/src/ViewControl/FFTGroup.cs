/*
 * Holds the FFT selection settings and a group that owns FFT algorithms, keeping one copy of the
 * parameters and pushing each change down to its members. New groups start from optional static
 * defaults. Each algorithm created by the group gets its own clones of the group's FFT_SEL and
 * FFTAlgParam, so later setter calls must go through the group to reach every algorithm. The group
 * can also compare itself with another group, clone itself, and produce a readable parameter
 * summary. An embeddable control at the end draws a chart and loads its layout from XML, then
 * writes the layout back through a menu handler.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters;
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using ViewControl;
using Algorithm;
using ObdeVio;
using System.Runtime.InteropServices;
using Display;
using CommonInterface;

namespace ViewControl
{
    public class FFT_SEL
    {
        /// <summary>
        /// String keys naming each selection setting; they are constants, so they are not
        /// per-instance state and are not touched by Clone.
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

        public int m_nAnalysisBlockSize;
        public bool m_bAverage;
        public bool m_bAmp;
        public bool m_bLargeFFT;
        public int m_nValueType;
        public double m_fltValue;

        /// <summary>
        /// Defaults: block size 1024, averaging off, amplitude on, large FFT off, value type 1 and
        /// value 1024.
        /// </summary>
        public FFT_SEL()
        {
            m_nAnalysisBlockSize = 1024;
            m_bAverage = false;           
            m_bAmp = true;
            m_bLargeFFT = false;

            m_nValueType = 1;
            m_fltValue = 1024;
        }

        /// <summary>
        /// Compares all six instance fields; the double is compared through
        /// SignalAttri.IsValueEqual, and every other field is compared exactly. A null argument
        /// throws NullReferenceException.
        /// </summary>
        public bool IsSameParam(FFT_SEL fft)
        {
            if (m_nAnalysisBlockSize != fft.m_nAnalysisBlockSize)
                return false;

            if (m_bAverage != fft.m_bAverage)
                return false;

            if (m_bAmp != fft.m_bAmp)
                return false;

            if (m_bLargeFFT != fft.m_bLargeFFT)
                return false;

            if (m_nValueType != fft.m_nValueType)
                return false;
            if (!SignalAttri.IsValueEqual(m_fltValue, fft.m_fltValue))
                return false;
            return true;         
        }

        /// <summary>
        /// A memberwise copy is a full copy here because every instance field is an int, bool or
        /// double.
        /// </summary>
        public FFT_SEL Clone()
        {
            return (FFT_SEL)this.MemberwiseClone();
        }
    }

    public class FFTGroup : Algorithm.Group
    {
        public const int FFT_ALGORITHM = 4;

        public FFT_SEL m_FFTSel;
        public FFTAlgParam m_FFTAlgParam;

        /// <summary>
        /// Process-wide defaults. When they are set, each new group clones them, so later changes
        /// to the statics do not reach groups that already exist.
        /// </summary>
        public static FFT_SEL m_StaticSelParam;
        public static FFTAlgParam m_StaticAlgParam;
        /// <summary>
        /// Fresh objects are built first and replaced by clones of the statics only when those are
        /// non-null, so both fields are never null after construction.
        /// </summary>
        public FFTGroup()
        {
            m_FFTAlgParam = new FFTAlgParam();
            m_FFTSel = new FFT_SEL();

            if (m_StaticSelParam != null)
            {
                m_FFTSel = m_StaticSelParam.Clone();
            }
            if (m_StaticAlgParam != null)
            {
                m_FFTAlgParam = m_StaticAlgParam.Clone();
            }

            m_GroupName = "FFT";
        }

        /// <summary>
        /// The group's parameters are cloned into the new algorithm, so the algorithm does not
        /// share them with the group. The algorithm is initialized before it is added to the
        /// group's list.
        /// </summary>
        public FFTAlgorithm CreateFFTAlogrithm()
        {
            FFTAlgorithm fft = new FFTAlgorithm();        
            fft.m_FFTAlgParam = m_FFTAlgParam.Clone();        
            fft.m_FFTSel = m_FFTSel.Clone();
            base.InitialAlgorithm(fft);
            base.AddAlgorithm(fft);
            return fft;
        }

        //传递ExpValue.赋值到每个算法
        public float GetExpValue()
        {
            return m_FFTAlgParam.m_expValue;
        }
        /// <summary>
        /// Stores the value in the group and forwards it to each member that is an FFTAlgorithm,
        /// skipping any other algorithm type; the other setters below follow the same pattern.
        /// </summary>
        public void SetExpValue(float expValue)
        {
            m_FFTAlgParam.m_expValue = expValue;
            for (int i = 0;i<Algorithms.Count;i++)
            {
                FFTAlgorithm fft = Algorithms[i] as FFTAlgorithm;
                if (fft == null)
                    continue;
                fft.SetExpValue(expValue);
            }
        }

        public void SetSignalHead()
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                FFTAlgorithm fft = Algorithms[i] as FFTAlgorithm;
                if (fft == null)
                    continue;
                fft.SetSignalHead();
            }
        }

        /// <summary>
        /// Only FFT_ALGORITHM (4) creates anything; any other id returns null.
        /// </summary>
        public override Algorithm.DHAlgorithm CreateDHAlgorithm(int algorithmId)
        {
            Algorithm.DHAlgorithm a = null;
            switch (algorithmId)
            {
                case FFT_ALGORITHM:
                    a = CreateFFTAlogrithm();
                    break;
            }

            return a;
        }

        /// <summary>
        /// The base clone must return an FFTGroup, or the as-cast yields null and the next line
        /// throws. Both parameter objects are cloned so the copy does not share them with this
        /// group.
        /// </summary>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            FFTGroup newGroup = group as FFTGroup;
            newGroup.m_FFTAlgParam = this.m_FFTAlgParam.Clone();
            newGroup.m_FFTSel = m_FFTSel.Clone();
            return newGroup;
        }
        ///////////////////////////////About FFT////////////////////////////
        public int GetSpectrumType()
        {
            return m_FFTAlgParam.m_nSpectrumType;
        }
        public void SetSpectrumType(int nSpectrumType)
        {
            m_FFTAlgParam.m_nSpectrumType = nSpectrumType;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                FFTAlgorithm fft = m_Algorithms[i] as FFTAlgorithm;
                if (fft == null)
                    continue;
                fft.SetSpectrumType(nSpectrumType);
            }
        }

        public WIN_TYPE GetWindowType()
        {
            return m_FFTAlgParam.m_WindowParam.m_nWinType;
        }

        public void SetWindowType(WIN_TYPE winType)
        {
            m_FFTAlgParam.m_WindowParam.m_nWinType = winType;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                FFTAlgorithm fft = m_Algorithms[i] as FFTAlgorithm;
                if (fft == null)
                    continue;
                fft.SetWindowType(winType);
            }
        }
        public int GetAnalysisBlockSize()
        {
            return m_FFTSel.m_nAnalysisBlockSize;
        }

        /// <summary>
        /// The size is kept in the selection object, not in FFTAlgParam, and is pushed to each
        /// member through SetFFTSize.
        /// </summary>
        public void SetAnalysisBlockSize(int nBlockSize)
        {
            m_FFTSel.m_nAnalysisBlockSize = nBlockSize;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                FFTAlgorithm fft = m_Algorithms[i] as FFTAlgorithm;
                if (fft == null)
                    continue;
                fft.SetFFTSize(nBlockSize);
            }
        }
        public int GetOverlap()
        {
            return m_FFTAlgParam.m_nOverlap;
        }
        public void SetOverlap(int nOverlap)
        {
            m_FFTAlgParam.m_nOverlap = nOverlap;
            foreach (Algorithm.DHAlgorithm algo in m_Algorithms)
            {
                FFTAlgorithm fft = algo as FFTAlgorithm;
                if (fft == null)
                    continue;
                fft.SetOverlap(nOverlap);
            }
        }
        public float GetGeZhi()
        {
            return m_FFTAlgParam.m_fltGeZhi;
        }

        public void SetGeZhi(float fltGeZhi)
        {
            m_FFTAlgParam.m_fltGeZhi = fltGeZhi;
            foreach (Algorithm.DHAlgorithm algo in m_Algorithms)
            {
                FFTAlgorithm fft = algo as FFTAlgorithm;
                if (fft == null)
                    continue;
                fft.SetGeZhi(fltGeZhi);
            }
        }
        public AVERAGE_TYPE GetAverageType()
        {
            return m_FFTAlgParam.m_nAverageType;
        }

        public void SetAverageType(AVERAGE_TYPE nAverageType)
        {
            m_FFTAlgParam.m_nAverageType = nAverageType;
            foreach (Algorithm.DHAlgorithm algo in m_Algorithms)
            {
                FFTAlgorithm fft = algo as FFTAlgorithm;
                if (fft == null)
                    continue;
                fft.SetAverageType(nAverageType);
            }
        }

        public void SetFFTWeight(int nFFTWeight)
        {
            this.m_FFTAlgParam.m_nFFTWeight = nFFTWeight;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                FFTAlgorithm fft = this.Algorithms[i] as FFTAlgorithm;
                if (fft == null)
                    continue;
                fft.SetFFTWeight(nFFTWeight);
            }
        }

        public int GetFFTWeight()
        {
            return m_FFTAlgParam.m_nFFTWeight;
        }

        public int GetAverageCount()
        {
            return m_FFTAlgParam.m_nAverageCount;
        }
        public void SetAverageCount(int averageCount)
        {
            m_FFTAlgParam.m_nAverageCount = averageCount;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                FFTAlgorithm fft = this.Algorithms[i] as FFTAlgorithm;
                if (fft == null)
                    continue;
                fft.SetAverageCount(averageCount);
            }
        }

        public bool CalAverage()
        {
            return m_FFTSel.m_bAverage;
        }
        /// <summary>
        /// The averaging flag and the amplitude flag (SetCalAmp) live in m_FFTSel; the other
        /// settings live in m_FFTAlgParam.
        /// </summary>
        public void SetCalAverage(bool bCalAverage)
        {
            m_FFTSel.m_bAverage = bCalAverage;
            foreach (Algorithm.DHAlgorithm algo in m_Algorithms)
            {
                FFTAlgorithm fft = algo as FFTAlgorithm;
                if (fft == null)
                    continue;
                fft.SetCalAverage(bCalAverage);
            }
        }

        public void SetCalAmp(bool bCalAmp)
        {
            m_FFTSel.m_bAmp = bCalAmp;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                FFTAlgorithm fft = m_Algorithms[i] as FFTAlgorithm;
                if (fft == null)
                    continue;
                fft.SetCalAmp(bCalAmp);
            }            
        }

        /// <summary>
        /// Checks the base parameters first, then requires the other group to be an FFTGroup, then
        /// compares the selection settings and finally the FFT parameters.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
                return false;
            FFTGroup fftgroup = group as FFTGroup;
            if (fftgroup == null)
                return false;
            if (!fftgroup.m_FFTSel.IsSameParam(this.m_FFTSel))
                return false;
            return fftgroup.m_FFTAlgParam.IsSameParam(m_FFTAlgParam);
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }
        /// <summary>
        /// Builds a multi-line summary with localized labels: group name, averaging state, spectrum
        /// type, window, block size and the threshold value. Overlap, average count and average
        /// type are added only when averaging is on.
        /// </summary>
        public override string GetAlgParamDetail()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            ObdeVio.ExtFun.AddParamValue(sb, ObdeVio.MultiLanguage.GetText(4100), GetMathShowGroupName(0));

            string strText = "";
            if (CalAverage())
                strText = ObdeVio.MultiLanguage.GetText(5264);
            else
                strText = ObdeVio.MultiLanguage.GetText(5265); ;
            ObdeVio.ExtFun.AddParamValue(sb, ObdeVio.MultiLanguage.GetText(173), strText);

            // The text id is offset by the spectrum type value; the window text below uses the
            // same scheme with the window type.
            strText = ObdeVio.MultiLanguage.GetText(5267 + this.GetSpectrumType());
            ObdeVio.ExtFun.AddParamValue(sb, ObdeVio.MultiLanguage.GetText(5266), strText);

            strText = ObdeVio.MultiLanguage.GetText(5274 + (int)GetWindowType());
            ObdeVio.ExtFun.AddParamValue(sb, ObdeVio.MultiLanguage.GetText(5291), strText);

            ObdeVio.ExtFun.AddParamValue(sb, ObdeVio.MultiLanguage.GetText(5281), this.GetAnalysisBlockSize().ToString());

            ObdeVio.ExtFun.AddParamValue(sb, ObdeVio.MultiLanguage.GetText(5283), this.GetGeZhi().ToString());

            if (CalAverage())
            {
                ObdeVio.ExtFun.AddParamValue(sb, ObdeVio.MultiLanguage.GetText(5282), GetOverlap().ToString());
                ObdeVio.ExtFun.AddParamValue(sb, ObdeVio.MultiLanguage.GetText(5738), GetAverageCount().ToString());

                // Average types other than max hold, min hold and exponential smoothing leave this
                // text empty, so the label is written with an empty value.
                strText = "";
                if (GetAverageType() == AVERAGE_TYPE.MAX_HOLD)
                    strText = ObdeVio.MultiLanguage.GetText(5285);
                else if (GetAverageType() == AVERAGE_TYPE.MIN_HOLD)
                    strText = ObdeVio.MultiLanguage.GetText(5287);
                else if (GetAverageType() == AVERAGE_TYPE.EXP_SMOOTH)
                    strText = ObdeVio.MultiLanguage.GetText(5286);
                ObdeVio.ExtFun.AddParamValue(sb, ObdeVio.MultiLanguage.GetText(5284), strText);

                // The smoothing value is listed only for exponential smoothing, the only averaging
                // type shown here that uses it.
                if (GetAverageType() == AVERAGE_TYPE.EXP_SMOOTH)
                {
                    ObdeVio.ExtFun.AddParamValue(sb, ObdeVio.MultiLanguage.GetText(2202), GetExpValue().ToString());
                }
            }

            if (Algorithms.Count > 0)
            {
                sb.Append(ObdeVio.MultiLanguage.GetText(4101));
                sb.Append(":\r\n");
            }                           

            // Adds one "source: targets" line per algorithm, using only its first source signal.
            // Algorithms with no sources or no destinations add nothing. Targets are comma-joined
            // with no trailing comma; for example, A, B and C give "A,B,C".
            foreach (DHAlgorithm algo in this.Algorithms)
            {
                List<Signal> lstSourceSignal = algo.SourceSignals;
                if (lstSourceSignal == null || lstSourceSignal.Count==0)
                    continue;

                Signal signal = lstSourceSignal[0];
                string strSouce = signal.GetName();

                if (algo.DesSignals != null && algo.DesSignals.Count != 0)
                {

                    string strTarget = "";
                    for (int i = 0; i < algo.DesSignals.Count; i++)
                    {
                        Signal desSrc = algo.DesSignals[i];
                        strTarget += desSrc.GetName();

                        if (i != algo.DesSignals.Count - 1)
                            strTarget += ",";
                    }

                    ObdeVio.ExtFun.AddParamValue(sb, strSouce, strTarget);
                }
            }

            sb.Append("\r\n");

            return sb.ToString();
        }

        /// <summary>
        /// AddRange copies the supported types into a new list, so callers can change the result
        /// without touching FFTAlgorithm.SupportSignalType.
        /// </summary>
        protected override List<int> GetAllDesSignalID()
        {
            List<int> lst = new List<int>();
            lst.AddRange(FFTAlgorithm.SupportSignalType);
            return lst;
        }

        protected override List<Algorithm.Signal> CreateAutoLinkAlgo(List<Algorithm.Signal> notlinkSignals)
        {
            // Passes CreateFFTAlogrithm as the factory, so auto-linked algorithms get the same
            // cloned parameters as ones created by hand.
            return base.CreateAutoLinkAlgoCommon(notlinkSignals, new Algorithm.Group.AutoCreateAlg(CreateFFTAlogrithm)); 
        }
    }

    /// <summary>
    /// Exposed to COM with a dispatch interface and a fixed class id. It draws the chart created
    /// during Load and keeps that chart's layout in XmlData.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch),
    System.Runtime.InteropServices.Guid("4A4714EA-BBCF-4C46-8C9A-59D220294415")]
    public class FFTAlgorithmControlAx : AxCtrl
    {
        private Chat chat;
        /// <summary>
        /// The chart exists only after a successful Load; until then, painting and resizing do
        /// nothing.
        /// </summary>
        protected override void AxCtrl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (chat != null)
            {
                chat.DrawAllLine(e.Graphics);               
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (chat != null)
            {
                // Passes the new client rectangle to the chart so that it follows the control's
                // size.
                ExtFun.SendCmd(chat, 0, this.ClientRectangle, null);
            }
        }

        protected override void AxCtrl_Load(object sender, System.EventArgs e)
        {
            // With no layout XML the method returns before the chart is created, so it stays null
            // for the control's lifetime.
            if (string.IsNullOrEmpty(XmlData))
                return;

            string strFileName = "";

            // Only big-data layouts load from a file, located under the DHWordData folder at
            // AxUtil.GetPath(); otherwise the file name stays empty.
            if (IsBigData)
            {
                string strPath = System.IO.Path.Combine(AxUtil.GetPath(), "DHWordData");
                strFileName = System.IO.Path.Combine(strPath, DataFileName);
            }
            FFTAlgorithmControl ctrl = new FFTAlgorithmControl();
            DisplayFacade facade = new DisplayFacade();
            // The chart is bound to this control's window handle and client area, so the handle
            // must already exist when Load runs.
            chat = facade.CreateCommonChat(this.Handle, this.ClientRectangle);
            facade = null;

            ctrl.Parent = this;

            ctrl.SetupForWord(this.Width, this.Height, XmlData, "FFT", chat, strFileName, this.IsBigData, null, 2200);

            ctrl.AddMenuOfSaveLayout(new System.EventHandler(this.SaveLayout_Click));
        }

        void SaveLayout_Click(object sender, System.EventArgs e)
        {
            // Replaces XmlData with the chart's current layout; IsBigData is passed inverted as
            // the third argument.
            this.XmlData = BaseControl.SaveLayout(this.XmlData, chat, !this.IsBigData);
        }
    }
}
