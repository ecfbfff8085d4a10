/*
 * Hosts a signal tree, a recorder view and two bottom tables, all sharing one WaveSpeedTestModel
 * created in the constructor. Init stores the parameter file manager on the model, rewires the
 * tree and recorder events, and passes the model to the children. A tree click looks up the Signal
 * for the clicked SignalInfo through HFGlobal.m_IFindSignal, updates the recorder, and rebuilds
 * the model's m_lstSignal from the whole current tree selection. When the recorder requests the
 * next signal, the request is forwarded to BottomLeftTable, which advances its signal combo box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ObdeVio;
using Algorithm;
using Display;
using FenbeVel;
using GalnoDor;
using Common;
using OperatorRespond;
using DisplayCommon;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// WaveSpeedTestView.xaml 的交互逻辑
    /// </summary>
    public partial class WaveSpeedTestView : UserControl
    {
        private WaveSpeedTestModel m_WaveSpeedTestModel;

        public WaveSpeedTestView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(WaveSpeedTestView_Loaded);
            m_WaveSpeedTestModel = new WaveSpeedTestModel();
        }

        void WaveSpeedTestView_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focus();
        }

        /// <summary>
        /// 初始化,重新分析MDI下来之后,需要重新构造控件
        /// </summary>
        public void Init(HeatFlowParamFileMgr mgr)
        {
            // The manager is stored on the model before InitUI, so the children receive a model
            // that already holds it.
            m_WaveSpeedTestModel.m_HeatFlowParamFileMgr = mgr;
            // Removing before adding keeps repeated Init calls from stacking handlers. With
            // standard event accessors, a new delegate over the same method compares equal to the
            // existing one, and removing one that was never added does nothing.
            RemoveEvent();
            InitUI();
            AddEvent();
        }

        private void AddEvent()
        {
            galnoDor1.ClickNode +=new System.Action<TreeItemData>(galnoDor1_ClickNode);
            galnoDor1.ClickNodes += new Action<System.Collections.Generic.List<TreeItemData>, bool>(galnoDor1_ClickNodes);
            m_RecorderView.SwitchNextSignal += new Action(m_RecorderView_SwitchNextSignal);
          
        }

        private void RemoveEvent()
        {
            galnoDor1.ClickNode-= new System.Action<TreeItemData>(galnoDor1_ClickNode);
            galnoDor1.ClickNodes -= new Action<System.Collections.Generic.List<TreeItemData>, bool>(galnoDor1_ClickNodes);
            m_RecorderView.SwitchNextSignal -= new Action(m_RecorderView_SwitchNextSignal);
        }

        private void InitUI() {

            // The recorder gets the tree as well as the model.
            m_RecorderView.SetParam(galnoDor1, m_WaveSpeedTestModel);

            m_BottomLeftTable.SetParam(m_WaveSpeedTestModel);
            m_BottomRightTable.SetParam(m_WaveSpeedTestModel);
        }

        private void m_RecorderView_SwitchNextSignal()
        {
            // The left table owns the signal combo box, so advancing there also updates the
            // model's current signal.
            m_BottomLeftTable.SwitchNextSignal();
        }
      

        void galnoDor1_ClickNodes(List<TreeItemData> arg1, bool arg2)
        {
            // Each node goes through the single-click path, and each pass rebuilds m_lstSignal, so
            // the state after the last node is what remains.
            foreach (TreeItemData node in arg1)
            {
                galnoDor1_ClickNode(node);
            }
        }

        /// <summary>
        /// 树控件的点击事件
        /// </summary>
        /// <param name="obj"></param>
        void galnoDor1_ClickNode(TreeItemData obj)
        {
            if (obj==null)
            {
                return;
            }
            SignalInfo signalInfo = obj.NodeValue as SignalInfo;
            if (signalInfo == null)
            {
                return;
            }
            Signal signal = HFGlobal.m_IFindSignal.FindSignal(signalInfo.RunSerialNumber, signalInfo.SignalType, signalInfo.SerialNumber);
            if (signal == null)
            {
                return;
            }

            List<Signal> selectSignal = GetTreeSelectSignals();
            // The plot is cleared only when the clicked node was unchecked and no selection is
            // left. For example, unchecking A while B stays checked still shows A's signal.
            if (!obj.IsChecked && (selectSignal == null || selectSignal.Count == 0))
            {
                //清空画图窗口
                m_RecorderView.SetSignal(null, null);
            }
            else
            {
                m_RecorderView.SetSignal(signal, signalInfo);
            }

            // The list is rebuilt from every selected tree entry, not only from the clicked node.
            m_WaveSpeedTestModel.m_lstSignal = GetTreeSelectRunSignals();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        private void Dispose()
        {
            // Only the tree is null-checked here. The other children and the model are disposed
            // directly.
            if (galnoDor1 != null)
            {
                galnoDor1.Dispose();
            }

            m_RecorderView.Dispose();
           
            m_BottomRightTable.Dispose();

            m_WaveSpeedTestModel.Dispose();
        }

        public void SetChartStyle(ChartStyleParamSet style)
        {
            m_RecorderView.SetChartStyle(style);
        }

        /// <summary>
        /// 获取已选择的信号链表
        /// </summary>
        /// <returns></returns>
        private List<Signal> GetTreeSelectSignals()
        {
            List<SignalInfo> list = galnoDor1.GetSelectSignals();
            // The result has one entry per selected SignalInfo, in the same order, and it keeps
            // nulls for entries FindSignal does not resolve.
            List<Signal> result = list.Select(info =>
            {
                return HFGlobal.m_IFindSignal.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
            }).ToList();
            return result;
        }

        /// <summary>
        /// 根据界面的选择情况生成对应的RunSignal对象
        /// </summary>
        /// <returns></returns>
        private List<RunSignal> GetTreeSelectRunSignals()
        {
            List<RunSignal> result = new List<RunSignal>() { };
            List<SignalInfo> list = galnoDor1.GetSelectSignals();
            RunSignal runSignal;
            foreach (SignalInfo info in list)
            {
                runSignal = new RunSignal();
                // The RunSignal is added even when FindSignal returns null, so each selected entry
                // gets one element.
                runSignal.Signal = HFGlobal.m_IFindSignal.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                runSignal.SignalInfo = info;
                result.Add(runSignal);
            }
            return result;
        }

        /// <summary>
        /// Groups every resolvable tree signal by its run name after trimming. Null entries, empty
        /// names and signals that cannot be found are skipped. The emptiness check runs before
        /// Trim, so "Run1 " and "Run1" share the key "Run1", and a name of spaces only becomes the
        /// key "".
        /// </summary>
        private Dictionary<string, List<Signal>> GetTreeAllSignals()
        {
            List<SignalInfo> list = galnoDor1.GetAllSignals();
            Dictionary<string, List<Signal>> result = new Dictionary<string, List<Signal>>();
            string key;
            Signal value;
            foreach (SignalInfo info in list)
            {
                if (info!=null)
                {
                    key = info.RunName;
                    value= HFGlobal.m_IFindSignal.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                    if (!string.IsNullOrEmpty(key) && value != null)
                    {
                        key = key.Trim();
                        if (result.ContainsKey(key))
                        {
                            result[key].Add(value);
                        }
                        else
                        {
                            List<Signal> list2 = new List<Signal>() { value };
                            result.Add(key, list2);
                        }
                    }
                    
                }
            }
            return result;
        }
    }
}
