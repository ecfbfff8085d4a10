/*
 * Hosts a flow-designer diagram in a WPF user control and keeps it in step with a math analysis
 * and that analysis's MathLink. SetInterface binds the analysis, signal lookup and project,
 * attaches this control's handlers to the link's events, fills the toolbox and queues the link's
 * stored designer XML. The queued XML is imported once the designer is loaded, and SynchLink then
 * makes the diagram's activities and connectors match the analysis groups and link lines. Designer
 * events flow the other way: new connectors are validated by the link, and removals delete link
 * lines or groups. On unload the diagram is exported to the link and the handlers are detached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DHCompute;
using AnalysisInterface;
using DHDouble = System.Double;
using DHInt = System.Int32;
using DHAlterableString = System.String;
using DHAlterableReal = System.Double;
using DHReal = System.Double;
using DHAlterableInt = System.Int32;
using DHStringArray = System.String;
using DHAlterableArr = System.Double[];
using DHRealArray = System.Double[];
using DHIntArray = System.Int32[];
using DHStringMatrix = System.String;
using DHRealMatrix = System.Double[][];
using DHIntMatrix = System.Int32[][];
using DHSignal = System.Double;
using DHLVar = System.Int32;
using DHUInt32 = System.UInt32;
using System.Windows.Forms;
using FenbeVel;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using PreviewControl;
using System.Windows.Forms.Integration;
using FlowDesigner;
using System.Collections.ObjectModel;

namespace Algorithm
{
    public class DesignerComponent : System.Windows.Controls.UserControl, AnalysisMainForm, AnalysisChildPlugin
    {
        /// <summary>
        /// Diagram control that owns the activities and connectors; it becomes this control's
        /// Content in GetUserControl.
        /// </summary>
        private FlowDesigner.DHFlowDesigner m_designer;
        /// <summary>
        /// Assigned in SetInterface; its Groups are the set that algorithm activities mirror, one
        /// activity per group serial number.
        /// </summary>
        private AnalysisMath m_analysis = null;
        private ILookupSignal m_lookupSignal;	//信号查询，用来查找一个参数所对应的信号列表
        private IProject m_project;
        /// <summary>
        /// Taken from m_analysis.LinkController; it holds the lines and designer XML and raises the
        /// save, add, delete, clone and load events handled below.
        /// </summary>
        private MathLink m_link = null;
        /// <summary>
        /// Pending designer XML. Link_LoadFromContent sets it and SyncLinkFromContent consumes it,
        /// either at once if the designer is loaded or on the next Loaded event; null means nothing
        /// is pending.
        /// </summary>
        private string m_loadXml = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DesignerComponent(string moduleName)
        {
            m_designer = new FlowDesigner.DHFlowDesigner();
            m_designer.ConnectorCreated += new Func<FlowDesigner.Connector, bool>(Designer_ConnectorCreated);
            m_designer.ConnectorRemoved += new Action<FlowDesigner.Connector>(Designer_ConnectorRemoved);
            m_designer.ActivityRemoved += new Action<FlowDesigner.Activity>(Designer_ActivityRemoved);
            m_designer.ActivityDoubleClicked += new Action<FlowDesigner.Activity>(Designer_ActivityDoubleClicked);
            m_designer.CopyParamToAllTestClicked += m_designer_CopyParamToAllTestClicked;
            // Creation is routed to the double-click handler, so a newly created activity also
            // opens the group editor and gets its name set.
            m_designer.ActivityCreated += new Action<FlowDesigner.Activity>(Designer_ActivityDoubleClicked);
            //根据传入模块类型控制ToolBox是否显示
            m_designer.ToolBoxVisibility = (moduleName == "MathSelfDefinePartModuleAnalysis") ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            // Unloaded saves the diagram to the link, and Loaded replays any XML queued while the
            // control was not loaded.
            this.Unloaded += DesignerComponent_Unloaded;
            this.Loaded += DesignerComponent_Loaded;
        }

        #region CopyParamToAllTestClicked//批量复制灵敏度计算参数到所有工况

        [MethodImpl(MethodImplOptions.NoInlining)]
        void m_designer_CopyParamToAllTestClicked()
        {
            // Asks for confirmation with message 30008; declining leaves every run unchanged.
            if (!WpfUtil.WinMsgBox(30008, DHMsgBoxIcon.Question))
                return;

            IRun run = m_project.GetActiveIRun();
            if (run == null) return;

            if (m_analysis == null) return;

            // Copies the current analysis to all runs, passing the active run's serial number.
            m_project.CloneAnalysisToAllRun(run.GetRunSerialNumber(), m_analysis);
        }

        #endregion CopyParamToAllTestClicked//批量复制灵敏度计算参数到所有工况
        #region AnalysisMainForm成员

        /// <summary>
        /// The designer is made the Content on each call, so it appears only once a host asks for
        /// the control.
        /// </summary>
        public System.Windows.Controls.UserControl GetUserControl()
        {
            this.Content = m_designer;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetInterface(Analysis analysis, ILookupSignal lookupSignal, IProject project)
        {
            m_analysis = analysis as AnalysisMath;
            m_lookupSignal = lookupSignal;
            m_project = project;
            // Every later link operation goes through m_link, and InitializeCustomLink subscribes
            // to it immediately afterwards.
            m_link = m_analysis.LinkController as MathLink;

            // The copy-to-all-runs button is hidden for online analyses.
            m_designer.CopyParamVisibility = analysis.IsOnLine ? Visibility.Collapsed : Visibility.Visible;
            //设置toolbox

            InitializeCustomLink();

            // The toolbox is rebuilt from factories for this analysis. FindActivityFactory
            // searches these same groups, so ShowChildPlugin can only succeed after SetInterface
            // has run.
            m_designer.ToolBoxItems = new ObservableCollection<ActivityFactoryGroup>(
                new ActivityFactoryProvider().GetFactories(m_analysis));

            // Calls the load handler directly with the link's stored XML; if the designer is not
            // loaded yet, the XML waits in m_loadXml.
            Link_LoadFromContent(m_link, m_link.DesignerXml);
        }

        public void InitializeCustomLink()
        {
            // Each handler is removed before it is added, so calling this again for the same link
            // leaves one subscription per event; removing a delegate that was never added has no
            // effect.
            if (m_link != null)
            {
                m_link.SaveLink -= new Func<string>(Link_SaveLink);
                m_link.AddLink -= new Func<string, string, bool>(Line_AddLink);
                m_link.DeleteLink -= new Func<string, string, bool>(Line_DeleteLink);
                m_link.CloneLink -= new Action<MathLink, Func<string, string>>(Line_CloneLink);
                m_link.LoadFromContent -= new Action<MathLink, string>(Link_LoadFromContent);

                m_link.SaveLink += new Func<string>(Link_SaveLink);
                m_link.AddLink += new Func<string, string, bool>(Line_AddLink);
                m_link.DeleteLink += new Func<string, string, bool>(Line_DeleteLink);
                m_link.CloneLink += new Action<MathLink, Func<string, string>>(Line_CloneLink);
                m_link.LoadFromContent += new Action<MathLink, string>(Link_LoadFromContent);
            }
        }

        #region Custom Line

        [MethodImpl(MethodImplOptions.NoInlining)]
        void DesignerComponent_Loaded(object sender, RoutedEventArgs e)
        {
            // Applies XML queued while the control was unloaded, then clears it so a later Loaded
            // event does not import it a second time.
            SyncLinkFromContent();
            m_loadXml = null;
            if (m_designer != null)
            {
                // Init runs after the import, on the designer as rebuilt from the XML.
                m_designer.Init();
            }
        }

        /// <summary>
        /// 通过设计文件直接创建自定义连线
        /// </summary>
        /// <param name="link"></param>
        /// <param name="xml"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Link_LoadFromContent(MathLink link, string xml)
        {
            // Stored first, so a load requested before the designer is loaded is kept for
            // DesignerComponent_Loaded.
            m_loadXml = xml;
            if (!m_designer.IsLoaded)
                return;
            SyncLinkFromContent();
            // Cleared only after a successful replay here; when loading was deferred, the pending
            // XML is applied once by the next Loaded event and then cleared.
            m_loadXml = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SyncLinkFromContent()
        {
            try
            {
                // With nothing pending, neither the import nor the reconciliation runs.
                if (m_loadXml != null)
                {
                    // Import receives the factory type so that activities serialized in the XML
                    // can be re-created.
                    Type[] types = new Type[1];
                    //xml中写入的类型信息是视图控件
                    types[0] = typeof(AlgorithmActivityFactory);

                    Type[] t = types;
                    m_designer.Import(m_loadXml, t);
                    // After import, the diagram is reconciled with the current groups and link
                    // lines, so it matches the model even where the XML differs.
                    SynchLink(m_link);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 生成设计文件
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        string Link_SaveLink()
        {
            try
            {
                // Exports the current diagram as XML; any exception makes the method return null
                // instead.
                string xml = m_designer.Export();
                return xml;
            }
            catch
            {
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool Line_AddLink(string srcSerial, string destSerial)
        {
            // Connector creation is delegated to the designer, which reports success as a bool to
            // the link.
            return m_designer.AddConnector(srcSerial, destSerial);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool Line_DeleteLink(string srcSerial, string destSerial)
        {
            return m_designer.DeleteConnector(srcSerial, destSerial);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Line_CloneLink(MathLink link, Func<string, string> func)
        {
            // Both the link and the serial-mapping function are required; otherwise no IDs change.
            if (link == null || func == null) return;
            //复制粘贴
            if (m_designer.Activities != null)
            {
                string newSerial;
                foreach (Activity act in m_designer.Activities)
                {
                    // The function maps each old activity ID to a new serial. A null result keeps
                    // the old ID, so if the mapping turns "A1" into "B1" and returns null for
                    // "A2", only the first activity is renamed.
                    newSerial = func(act.ActivityID);
                    if (newSerial != null)
                    {
                        act.ActivityID = newSerial;
                    }
                }
            }
        }

        #endregion Custom Line

        /// <summary>
        /// 连线之前检查。true可连线 false不可
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool Designer_ConnectorCreated(FlowDesigner.Connector c)
        {
            // Any missing endpoint or endpoint activity rejects the connector before the link is
            // consulted.
            if (c == null) return false;
            if (c.End == null) return false;
            if (c.End.Activity == null) return false;
            if (c.Start == null) return false;
            if (c.Start.Activity == null) return false;
            //创建连线之前需检查连线的合法性

            if (m_link == null) return false;
            // The link decides whether the connection is allowed, using the two activity IDs.
            int ret = m_link.Link(c.Start.Activity.ActivityID, c.End.Activity.ActivityID); ;
            // Only result 1 accepts the connector. Results 0, -1 and 2 show messages 5631, 5632
            // and 5633, and any other value is rejected without a message.
            switch (ret)
            {
                case 1:
                    {
                        return true;
                    }
                case 0:
                    {
                        DHMsgBox.ShowDialog(5631, DHMsgBoxIcon.Information, false);
                        break;
                    }
                case -1:
                    {
                        DHMsgBox.ShowDialog(5632, DHMsgBoxIcon.Information, false);
                        break;
                    }
                case 2:
                    {
                        DHMsgBox.ShowDialog(5633, DHMsgBoxIcon.Information, false);
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// 删除连线之后更新数据
        /// </summary>
        /// <param name="c"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Designer_ConnectorRemoved(FlowDesigner.Connector c)
        {
            // If any endpoint is missing, or there is no link, the link is left unchanged.
            if (c == null) return;
            if (m_link == null) return;
            if (c.Start == null) return;
            if (c.Start.Activity == null) return;
            if (c.End == null) return;
            if (c.End.Activity == null) return;

            //删除连线
            m_link.DelLink(c.Start.Activity.ActivityID, c.End.Activity.ActivityID);
        }

        /// <summary>
        /// 删除图元之后，删除分组
        /// </summary>
        /// <param name="a"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Designer_ActivityRemoved(FlowDesigner.Activity a)
        {
            // Only algorithm activities have groups. The group found by the activity ID is passed
            // to DelGroup so that the model drops it together with the diagram element.
            if (m_link != null)
            {
                if (a is AlgorithmActivity)
                {
                    AlgorithmActivity algAct = a as AlgorithmActivity;
                    Group group = m_analysis.FindGroup(algAct.ActivityID);
                    m_analysis.DelGroup(group);
                }
            }
        }

        /// <summary>
        /// 双击图元或者创建图元，弹出编辑框
        /// </summary>
        /// <param name="a"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Designer_ActivityDoubleClicked(FlowDesigner.Activity a)
        {
            // Activities of other types have no group editor and are ignored.
            if (!(a is AlgorithmActivity)) return;

            AlgorithmActivity algAct = a as AlgorithmActivity;
            Group group = m_analysis.FindGroup(algAct.ActivityID);
            if (group == null) return;

            // The setup window is opened for the activity's group before the first output signal
            // detail is read for the name.
            ShowMathSetupWindow.ShowChildWindow(group, m_lookupSignal, m_project, null, true);

            String firstSignalDetail = AnalysisMath.GetFirstOutputSignalDetail(group);//获得公式的第一输出信号详情

            String preActivityName, analysisName, baseName;

            preActivityName = a.ActivityName;

            analysisName = "";
            // Naming example: an empty name becomes the detail alone. "Sum(x)" with detail "y"
            // becomes "Sum(y)", and "Sum" with an empty detail stays "Sum".
            if (string.IsNullOrEmpty(preActivityName))
            {
                analysisName = firstSignalDetail;
            }
            else
            {
                if (!preActivityName.Contains('('))
                {
                    baseName = preActivityName;
                }
                else
                {
                    // The base name is the text before the first '(', which drops any earlier
                    // signal suffix.
                    baseName = preActivityName.Substring(0, preActivityName.IndexOf('('));
                }
                analysisName = baseName;
                if (!string.IsNullOrEmpty(firstSignalDetail))
                {
                    analysisName = analysisName + "(" + firstSignalDetail + ")";
                }
            }
            a.ActivityName = analysisName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SynchLink(MathLink link)
        {
            // Without an activity collection nothing is reconciled, connectors included.
            if (m_designer.Activities == null) return;

            // IDs and connectors are snapshotted before any deletion or addition, so the loops
            // below compare against the diagram as it was on entry.
            List<string> lstActSerial = m_designer.Activities.Where(r => r is AlgorithmActivity).Select(r => r.ActivityID).ToList();
            List<ArrowConnector> arrowConnectors = m_designer.Connectors.Where(r => r is ArrowConnector).Select(r => r as ArrowConnector).ToList();


            #region 移除多余的图元 根据实体里的代数方程增加图元


            // Deletes every activity whose ID has no group with that serial number in the
            // analysis.
            foreach (string item in lstActSerial)
            {
                if (!m_analysis.Groups.Exists(d => d.SerialNumber == item))
                    m_designer.DeleteActivity(item);
            }

            Activity activity;
            AlgorithmActivityFactory factory;
            foreach (Group p in m_analysis.Groups)
            {
                // Creates an activity with a fresh factory for each group that had no activity on
                // entry.
                if (!lstActSerial.Exists(o => o == p.SerialNumber))
                {
                    factory = new AlgorithmActivityFactory();
                    factory.Analysis = m_analysis;
                    activity = factory.CreateActivity(m_designer, p);
                    m_designer.AddActivity(activity);
                }
            }
            #endregion 移除多余的图元 根据实体里的公式增加图元

            #region 移除多余的线 根据实体里的公式增加线


            var lstLines = new List<Tuple<string, string>>();
            // Each arrow connector becomes a (start ID, end ID) pair; a missing endpoint leaves
            // that side null.
            foreach (ArrowConnector line in arrowConnectors)
            {
                string startSerial = null;
                string endSerial = null;
                if (line.Start != null)
                {
                    startSerial = line.Start.Activity.ActivityID;
                }
                if (line.End != null)
                {
                    endSerial = line.End.Activity.ActivityID;
                }

                lstLines.Add(new Tuple<string, string>(startSerial, endSerial));
            }

            foreach (var item in lstLines)
            {
                // Connectors with no link line of the same source and destination are deleted.
                if (!m_link.Lines.Exists(c => c.SourceSerial == item.Item1 && c.DestSerial == item.Item2))
                    m_designer.DeleteConnector(item.Item1, item.Item2);
            }

            foreach (var line in m_link.Lines)
            {
                // Link lines with no matching connector on entry are added, so afterwards the
                // connectors match m_link.Lines.
                if (!lstLines.Exists(c => c.Item1 == line.SourceSerial && c.Item2 == line.DestSerial))
                    m_designer.AddConnector(line.SourceSerial, line.DestSerial);
            }
            #endregion 移除多余的线 根据实体里的计算关系增加线

        }

        /// <summary>
        /// 当路由切换时需要生成当前路由的文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DesignerComponent_Unloaded(object sender, RoutedEventArgs e)
        {
            if (m_link != null)
            {
                // The exported XML is saved in the link, which supplies it as DesignerXml on the
                // next SetInterface.
                string designerXml = m_designer.Export();
                m_link.SaveDesigner(designerXml);

                // Detaches all five handlers, and InitializeCustomLink attaches them again.
                m_link.LoadFromContent -= new Action<MathLink, string>(Link_LoadFromContent);
                m_link.SaveLink -= new Func<string>(Link_SaveLink);
                m_link.AddLink -= new Func<string, string, bool>(Line_AddLink);
                m_link.DeleteLink -= new Func<string, string, bool>(Line_DeleteLink);
                m_link.CloneLink -= new Action<MathLink, Func<string, string>>(Line_CloneLink);
            }
        }

        #endregion AnalysisMainForm成员

        #region AnalysisChildPlugin

        /// <summary>
        /// Returns whether a toolbox factory matches the GUID; no window is opened here.
        /// </summary>
        public bool ShowChildPlugin(string childGuid)
        {
            bool bSucc = false;

            ActivityFactory factory = null;
            //查找创建Activity指定的factory对象
            factory = FindActivityFactory(childGuid);

            if (factory != null)
            {
                bSucc = true;
            }

            return bSucc;
        }

        /// <summary>
        /// Scans the toolbox groups in order and skips entries that are not
        /// AlgorithmActivityFactory. The first factory whose MathGuid equals pluginGuid is
        /// returned, or null if none matches.
        /// </summary>
        private ActivityFactory FindActivityFactory(string pluginGuid)
        {
            ActivityFactory factory = null;
            ActivityFactory result = null;

            {
                foreach (ActivityFactoryGroup group in m_designer.ToolBoxItems)
                {
                    foreach (ActivityFactory tmp in group.ActivityFactories)
                    {
                        factory = tmp as AlgorithmActivityFactory;
                        if (factory == null) continue;

                        //由guid来判断查找那个对象
                        if (((AlgorithmActivityFactory)factory).MathGuid == pluginGuid)
                        {
                            result = factory;
                            break;
                        }
                        // A non-matching entry clears result, so after the inner loop result is
                        // non-null only when a match caused the break.
                        result = null;
                    }
                    if (result != null)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        #endregion AnalysisChildPlugin

        /// <summary>
        /// Handles no commands and always returns false.
        /// </summary>
        public bool ProcessToolButton(string cmdId)
        {
            bool bresult = false;
            return bresult;
        }
    }
}
