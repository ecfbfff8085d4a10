/*
 * Holds the tune settings for a group of tune algorithms and manages the tune window. Every setter
 * updates the group's TuneParam and forwards the value to each algorithm, whose own copy was
 * cloned at creation. Menu and module switches open or close the window. The algorithms report
 * scores, the current frequency, results and sampling state back through the Show methods and
 * SetControlStatus, which marshal onto the UI thread.
 */
using Algorithm;
using Common;
using PelviFen;
using MilaRix;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows;
using Channel;
using ParamCommonControl;

namespace Algorithm
{
    public class TuneGroup : Group
    {
        public TuneGroup()
        {
            this.m_GroupType = AlgorithmDefine.TuneGroupType;
            this.m_TuneParam = new TuneParam();
            // The flag stays false until a menu or module switch enters the measure UI, so
            // ShowInfo and ShowCurrentFreq do nothing before that.
            this.m_IsInMeasureUI = false;
            this.m_IsStoringData = false;
        }

        #region  普通接口
        /// <summary>
        /// The algorithm gets its own clone of the group's settings, so later changes reach it only
        /// through the forwarding setters.
        /// </summary>
        public TuneAlgorithm CreateTuneAlgorithm()
        {
            TuneAlgorithm algm = new TuneAlgorithm();
            algm.m_TuneParam = this.m_TuneParam.Clone();
            this.InitialAlgorithm(algm);
            this.AddAlgorithm(algm);
            return algm;
        }

        /// <summary>
        /// Type 0 builds a tune algorithm; any other type returns null.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            if (type == AlgorithmDefine.TuneAlgorithmType)
            {
                return CreateTuneAlgorithm();
            }
            return null;
        }

        public override void SaveGroup(XmlElement node)
        {
            base.SaveGroup(node);
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);

        }

        #endregion

        #region 需要的属性
        private TuneInfoWindow m_Window;
        private TuneParam m_TuneParam;
        private bool m_IsInMeasureUI;
        private bool m_IsStoringData;


        #endregion

        #region 重写函数

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // The clone gets its own copy of the settings, and the method returns null when the
            // base clone is not a TuneGroup.
            TuneGroup newGroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as TuneGroup;
            if (newGroup != null)
            {
                newGroup.m_TuneParam = this.m_TuneParam.Clone();
            }
            return newGroup;
        }

        /// <summary>
        /// Passes when the base check passes and the other group is a TuneGroup.
        /// TuneParam.IsSameParam returns true for any argument, so the settings never decide the
        /// result.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }


            TuneGroup objGroup = group as TuneGroup;
            if (objGroup == null)
            {
                return false;
            }



            return objGroup.m_TuneParam.IsSameParam(this.m_TuneParam);

        }

        //开始测试函数
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);
            // Tracks whether the current run saves data; StopSample clears it.
            this.m_IsStoringData = sampleInfo.m_IsSaveData;
        }
        public override void StopSample()
        {
            base.StopSample();
            m_IsStoringData = false;
        }

        public void InitSignalItem()
        {
            // The foreach casts each algorithm to TuneAlgorithm, here and in every forwarding
            // loop, so every member of Algorithms must be one or the loop throws.
            foreach (TuneAlgorithm item in Algorithms)
            {
                item.InitSignalItem();
            }
        }

        /// <summary>
        /// All algorithms receive the same list instance.
        /// </summary>
        public void SetSignalSourceParam(List<NewSignalSourceParam> lstNewSignalSourceParam)
        {
            foreach (TuneAlgorithm item in Algorithms)
            {
                item.SetSignalSourceParam(lstNewSignalSourceParam);
            }
        }

        /// <summary>
        /// In each setter and getter pair, the group keeps its own value for the getter and pushes
        /// every new value to each algorithm's copy.
        /// </summary>
        public void SetShowValue(float value)
        {
            m_TuneParam.ShowValue = value;
            foreach (TuneAlgorithm item in Algorithms)
            {
                item.SetShowValue(value);
            }
        }

        public float GetShowValue()
        {
            return m_TuneParam.ShowValue;
        }

        public void SetCenterFreq(float value)
        {
            m_TuneParam.CenterFreq = value;
            foreach (TuneAlgorithm item in Algorithms)
            {
                item.SetCenterFreq(value);
            }
        }

        public float GetCenterFreq()
        {
            return m_TuneParam.CenterFreq;
        }

        public void SetDamping(float value)
        {
            m_TuneParam.Damping = value;
            foreach (TuneAlgorithm item in Algorithms)
            {
                item.SetDamping(value);
            }
        }

        public float GetDamping()
        {
            return m_TuneParam.Damping;
        }

        public void SetStepCount(float value)
        {
            m_TuneParam.StepCount = value;
            foreach (TuneAlgorithm item in Algorithms)
            {
                item.SetStepCount(value);
            }
        }

        public float GetStepCount()
        {
            return m_TuneParam.StepCount;
        }
        public void SetStandTime(float value)
        {
            m_TuneParam.StandTime = value;
            foreach (TuneAlgorithm item in Algorithms)
            {
                item.SetStandTime(value);
            }
        }

        public float GetStandTime()
        {
            return m_TuneParam.StandTime;
        }

        public void SetStartFreq(float value)
        {
            m_TuneParam.StartFreq = value;
            foreach (TuneAlgorithm item in Algorithms)
            {
                item.SetStartFreq(value);
            }
        }

        public float GetStartFreq()
        {
            return m_TuneParam.StartFreq;
        }
        public void SetEndFreq(float value)
        {
            m_TuneParam.EndFreq = value;
            foreach (TuneAlgorithm item in Algorithms)
            {
                item.SetEndFreq(value);
            }
        }

        public float GetEndFreq()
        {
            return m_TuneParam.EndFreq;
        }

        public void SetRatio(float value)
        {
            m_TuneParam.Ratio = value;
            foreach (TuneAlgorithm item in Algorithms)
            {
                item.SetRatio(value);
            }
        }

        public float GetRatio()
        {
            return m_TuneParam.Ratio;
        }

        public void SetCurrentFreq(float value)
        {
            m_TuneParam.CurrentFreq = value;
            foreach (TuneAlgorithm item in Algorithms)
            {
                item.SetCurrentFreq(value);
            }
        }

        public float GetCurrentFreq()
        {
            return m_TuneParam.CurrentFreq;
        }

        public void SetMageValue(float value)
        {
            m_TuneParam.MageValue = value;
            foreach (TuneAlgorithm item in Algorithms)
            {
                item.SetMageValue(value);
            }
        }

        public float GetMageValue()
        {
            return m_TuneParam.MageValue;
        }



        #endregion


        /// <summary>
        /// Shows only while the measure UI is active and a window exists. Dispatcher.Invoke runs
        /// the update synchronously on the UI thread, so the calling data thread waits for it. The
        /// window is checked again inside because SwitchMenu can clear it. Exceptions are caught
        /// and dropped.
        /// </summary>
        public void ShowInfo(float maxIndicator)
        {
            if (!this.m_IsInMeasureUI)
            {
                return;
            }
            if (this.m_Window == null)
            {
                return;
            }
            try
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (m_Window != null)
                    {
                        m_Window.ShowValue(maxIndicator);
                        m_Window.ShowWindow();
                    }
                }));
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Unlike ShowInfo, this does not check the measure UI flag; its only guard is the null
        /// check inside the dispatched call.
        /// </summary>
        public void ShowResult(bool res)
        {
            try
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (m_Window != null)
                    {
                        m_Window.ShowResult(res);
                    }
                }));
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Called with true when a saving run starts and false on stop. It needs only a window, not
        /// the measure UI flag.
        /// </summary>
        public void SetControlStatus(bool IsSampling)
        {
            if (this.m_Window == null)
            {
                return;
            }
            try
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (m_Window != null)
                    {
                        m_Window.SetControlStatus(IsSampling);
                    }
                }));
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Uses the same guards and dispatch as ShowInfo to show the frequency a step is about to
        /// run.
        /// </summary>
        public void ShowCurrentFreq(float freq)
        {
            if (!this.m_IsInMeasureUI)
            {
                return;
            }
            if (this.m_Window == null)
            {
                return;
            }
            try
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (m_Window != null)
                    {
                        m_Window.ShowFreq(freq);
                        m_Window.ShowWindow();
                    }
                }));
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Leaving the measure UI closes and drops the window. Entering it with no window, for any
        /// menu except TuneAnalysisModuleAnalysis, first shows the excitation dialog modally. It
        /// then copies the dialog's main frequency into the centre frequency of the group and every
        /// algorithm, and opens the tune window bound to the first algorithm's main controller.
        /// </summary>
        public override void SwitchMenu(string menuName)
        {
            base.SwitchMenu(menuName);
            this.m_IsInMeasureUI = ModuleAnalysisDefine.IsInMeasureUI(menuName);
            if (!this.m_IsInMeasureUI)
            {
                if (this.m_Window != null)
                {
                    this.m_Window.Close();
                    this.m_Window = null;
                }
            }
            else
            {
                if (this.m_Window == null)
                {
                    if (menuName != "TuneAnalysisModuleAnalysis")
                    {
                        // The excitation set-up the window and the sweep read is chosen first.
                        new SpiritWindow(this.m_Project).ShowDialog();
                        this.SetCenterFreq(ModalSystemMgr.Instance.SpiritModuleMgr.GetMainFreq());
                        this.m_Window = new TuneInfoWindow();
                        // If the first algorithm is not a TuneAlgorithm, the window is kept but
                        // never bound or shown.
                        TuneAlgorithm item = this.Algorithms[0] as TuneAlgorithm;
                        if (item != null)
                        {
                            this.m_Window.SetParam(this, item.m_MainController);
                            this.m_Window.Owner = Application.Current.MainWindow;
                            this.m_Window.ShowWindow();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the MeasureModule type counts as the measure UI. Leaving it closes the window, and
        /// entering it opens nothing here.
        /// </summary>
        public override void SwitchModule(string moduelType)
        {
            base.SwitchModule(moduelType);
            this.m_IsInMeasureUI = moduelType == "MeasureModule";
            if (!this.m_IsInMeasureUI)
            {
                if (this.m_Window != null)
                {
                    this.m_Window.Close();
                    this.m_Window = null;
                }
            }
        }


    }


    /// <summary>
    /// Pairs a measurement node with its excitation config and the source settings that
    /// SwitchSignalSource rewrites each step from SpiritCfg.Ratio.
    /// </summary>
    public class NewSignalSourceParam
    {
        public int MeaNode { get; set; }

        public SpiritCfg SpiritCfg { get; set; }

        public string ShowText { get; set; }

        public SignalSourceParam SignalSourceParam { get; set; }
        /// <summary>
        /// 存储当前选中的ExtraSignalItems
        /// </summary>
        public WPFExtraSignal SelectExtraSignal { get; set; }

        /// <summary>
        /// 同通道额外信号集合
        /// </summary>
        public List<WPFExtraSignal> WPFExtraSignalItems { get; set; }
    }


    /// <summary>
    /// Describes one extra signal on a channel: its hardware channel, channel group, signal and
    /// display name.
    /// </summary>
    public class WPFExtraSignal
    {
        public HardChannel Channel { get; set; }
        public ChannelGroup ChnGroup { get; set; }
        public Signal Signal { get; set; }
        public string ChannelName { get; set; }
    }
}
