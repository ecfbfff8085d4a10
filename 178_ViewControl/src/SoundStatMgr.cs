/*
 * Drives the two-step sound-statistics wizard. It owns the shared OctaveParam and result
 * collection, keeps the current step and its view, and builds a new view whenever the step
 * changes. Entering the calculation step first runs the octave calculation under a progress tip.
 * It then groups the checked signals' statistics by centre frequency for a CalView bound to the
 * same result collection. Init must be called before any step change because it supplies the tip
 * delegates. The step, the parameters and the results are written to and read back from XML.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    class SoundStatMgr
    {
        #region XML字段
        private const string XML_RESULTS = "Results";
        private const string XML_STEPTYPE = "StepType";
        #endregion

        #region 字段

        /// <summary>
        /// Kept so views created later get the same style; it stays null until SetStyleParam is
        /// called.
        /// </summary>
        private Display.StyleParamter m_StyleParamter;
        private BaseView m_CurrentView;
        private StepType m_CurrentStepType;

        /// <summary>
        /// Created once and shared with every AlgorithmSetView, so edits made on the setup step
        /// survive navigation and feed the calculation.
        /// </summary>
        private OctaveParam m_OctaveParm;
        /// <summary>
        /// Created once and passed to every CalView, which clears and refills it; SaveLayOut writes
        /// this same collection.
        /// </summary>
        private ObservableCollection<WpfResult> m_WpfResults;

        private Action<string, bool> ShowTip;
        private Action HideTip;

        #endregion

        #region 属性

        public StepType CurrentStepType
        {
            get { return m_CurrentStepType; }
        }

        #endregion

        #region 构造函数

        public SoundStatMgr()
        {
            this.m_CurrentView = null;
            // Non differs from both real steps, so the first ChangeStepType always builds a view.
            m_CurrentStepType = StepType.Non;

            m_OctaveParm = new OctaveParam();
            m_WpfResults = new ObservableCollection<WpfResult>();
        }
        #endregion

        private BaseView CreateBaseView(StepType stepType)
        {
            BaseView view = null;
            switch (stepType)
            {
                case StepType.AlgorithmSet:
                    view = new AlgorithmSetView(m_OctaveParm);
                    break;
                // Exceptions from the calculation are discarded so the view is still created, and
                // HideTip runs in finally whether or not the calculation failed.
                case StepType.Cal:

                    try
                    {
                        ShowTip(MultiLanguage.GetText(36119), false);
                        m_OctaveParm.CalResult();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        HideTip();
                    }

                    view = new CalView(GetDicFreqSignals(), m_WpfResults);
                    break;
            }

            // Applies the last style, if one was set, so a new view matches the previous one.
            if (m_StyleParamter != null && view != null)
            {
                view.SetStyleParamter(m_StyleParamter);
            }
            return view;
        }

        /// <summary>
        /// A new view is built only when the step differs, after the old one is disposed, while
        /// Init runs on the current view either way. A step with no case in CreateBaseView gives a
        /// null view, which the panel shows as an empty border.
        /// </summary>
        private void ChangeStepType(StepType stepType)
        {
            if (m_CurrentStepType != stepType)
            {
                DisposeCurrentView();
                m_CurrentStepType = stepType;
                m_CurrentView = CreateBaseView(stepType);
            }

            if (m_CurrentView != null)
            {
                m_CurrentView.Init();
            }
        }

        /// <summary>
        /// Merges the statistics signals of all checked signals into lists keyed by centre
        /// frequency. For example, two checked signals that each yield statistics at 500 and 1000
        /// give two keys with two entries each, in signal order.
        /// </summary>
        private Dictionary<double, List<Algorithm.Signal>> GetDicFreqSignals()
        {
            Dictionary<double, List<Signal>> dicFreqSignals = new Dictionary<double, List<Signal>>();

            List<WpfSignal> lstSignals = m_OctaveParm.GetSelectWpfSignals();

            foreach (WpfSignal wSignal in lstSignals)
            {
                List<StatSignal> lstSatSignal = wSignal.GetStatSignals();

                foreach (StatSignal statSignal in lstSatSignal)
                {
                    double f = statSignal.GetCenterFreq();
                    if (dicFreqSignals.ContainsKey(f))
                    {
                        dicFreqSignals[f].Add(statSignal);
                    }
                    else
                    {
                        List<Signal> lstSignal = new List<Signal> { statSignal };
                        dicFreqSignals.Add(f, lstSignal);
                    }
                }

            }

            return dicFreqSignals;
        }

        #region 公共方法

        public BaseView GetShowView()
        {
            return m_CurrentView;
        }

        #region 状态转换

        public void Init(List<Algorithm.Signal> lstTimeSignal, double startTime, double endTime, Action<string, bool> showTip, Action hideTip)
        {
            ShowTip = showTip;
            HideTip = hideTip;

            m_OctaveParm.Init(lstTimeSignal, startTime, endTime);
            ChangeStepType(StepType.AlgorithmSet);
        }

        public void Pre()
        {
            // Relies on StepType values being consecutive, so from Cal (1) this gives AlgorithmSet
            // (0). The panel enables Previous only above AlgorithmSet and Next only below Cal.
            ChangeStepType(m_CurrentStepType - 1);
        }

        public void Next()
        {
            ChangeStepType(m_CurrentStepType + 1);
        }

        /// <summary>
        /// Does nothing unless the current view is a CalView.
        /// </summary>
        public void Cal()
        {
            BaseView baseView = m_CurrentView;

            if (baseView != null)
            {
                if (baseView is CalView)
                {
                    (baseView as CalView).CalResult();
                }
            }
        }

        #endregion
        public bool IsPreEnable()
        {
            return m_CurrentStepType > StepType.AlgorithmSet;
        }

        public bool IsNextEnable()
        {
            return m_CurrentStepType < StepType.Cal;
        }

        public bool IsCalEnable()
        {
            return m_CurrentStepType == StepType.Cal;
        }

        /// <summary>
        /// The new span is stored on the shared parameters whatever the step, but only an
        /// AlgorithmSetView is told to update. A CalView keeps its results until the calculation
        /// step is built again.
        /// </summary>
        public void ChangeTimeArea(double startTime, double endTime)
        {
            m_OctaveParm.m_StartTime = startTime;
            m_OctaveParm.m_EndTime = endTime;

            BaseView baseView = m_CurrentView;
            if (baseView != null)
            {
                if (baseView is AlgorithmSetView)
                {
                    (baseView as AlgorithmSetView).ChangeTimeArea();
                }
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// m_CurrentView is not cleared here; ChangeStepType replaces it straight after, but
        /// Dispose leaves it set.
        /// </summary>
        private void DisposeCurrentView()
        {
            if (m_CurrentView != null)
            {
                m_CurrentView.Dispose();
            }
        }
        #endregion
        #region ViewChat公共方法


        public void SetStyleParam(Display.StyleParamter styleParamter)
        {
            m_StyleParamter = styleParamter;
            if (m_CurrentView != null)
            {
                m_CurrentView.SetStyleParamter(styleParamter);
            }
        }
        public void Dispose()
        {
            DisposeCurrentView();
            m_OctaveParm.Dispose();
        }
        public void SaveLayOut(System.Xml.XmlElement element)
        {
            // The step is stored as its integer value, so 1 reads back as Cal.
            ObdeVio.ExtFun.AddChild(element, XML_STEPTYPE, (int)m_CurrentStepType);
            XmlElement octaveElement = element.OwnerDocument.CreateElement(OctaveParam.XML_OCTAVEPARAM);
            m_OctaveParm.SaveLayOut(octaveElement);
            element.AppendChild(octaveElement);

            if (m_WpfResults.Count > 0)
            {
                XmlElement wpfResultElement = element.OwnerDocument.CreateElement(XML_RESULTS);

                foreach (WpfResult result in m_WpfResults)
                {
                    XmlElement resultElement = element.OwnerDocument.CreateElement("WpfResult");
                    result.SaveLayOut(resultElement);

                    wpfResultElement.AppendChild(resultElement);
                }

                element.AppendChild(wpfResultElement);
            }

        }


        /// <summary>
        /// Parameters load first, and results are appended to the existing collection before the
        /// step change, so a restored Cal step creates its CalView over the loaded rows. Entering
        /// Cal still reruns the octave calculation, which needs Init to have set the tip delegates.
        /// </summary>
        public void LoadLayOut(System.Xml.XmlNode node)
        {
            XmlNode octaveNode = node.SelectSingleNode(OctaveParam.XML_OCTAVEPARAM);
            if (octaveNode != null)
            {
                m_OctaveParm.LoadLayOut(octaveNode);
            }

            XmlNode wpfResultNodes = node.SelectSingleNode(XML_RESULTS);
            if (wpfResultNodes != null)
            {
                var xmlResult = wpfResultNodes.SelectNodes("WpfResult");
                for (int i = 0; i < xmlResult.Count; i++)
                {
                    WpfResult result = WpfResult.LoadLayOut(xmlResult[i]);
                    m_WpfResults.Add(result);
                }
            }

            // Starts at 0, which is AlgorithmSet.
            int valueId = 0;
            ObdeVio.ExtFun.GetValue(node, XML_STEPTYPE, ref valueId);
            ChangeStepType((StepType)valueId);
        }
        #endregion

    }
}
