/*
 * Lets the user pair computed load results with reference frequency-response signals for a chosen
 * target and operating condition, then runs the path-response calculation over every pairing of
 * every target and condition. SetParam binds the combo boxes and lists to collections held here or
 * shared with the TPAManagerParam. Restoring the saved selections fires the selection handlers,
 * which fill the dependent lists in turn. btnMatch_Click appends pairings to the manager's
 * m_lstWpfAnalysisParam, btnCompute_Click turns them into AnalysisResulst entries through
 * DradaVia.tpa_GetPathResponse, and a selected grid row is highlighted in a hosted WinForms chart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using CommonInterface;
using ObdeVio;
using DisplayCommon;
using PreviewControl;

namespace MilaRix
{
    /// <summary>
    /// AnalysisView.xaml 的交互逻辑
    /// </summary>
    public partial class AnalysisView : UserControl,ITPAView
    {
        const string ViewName = "ADDANALISISVIEW";
        /// <summary>
        /// Targets with their conditions, frames and load results, taken from the manager in
        /// SetParam and indexed by the positions of the target and condition combo boxes.
        /// </summary>
        private List<Headparam> m_Headparam;
        private TPAManagerParam m_TPAManagerParam;
        /// <summary>
        /// Load names shown in ListReferrnceInput; refilled when the condition changes and cleared
        /// when the target changes.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<string> m_lstLoadComputeName;
        private System.Collections.ObjectModel.ObservableCollection<string> m_lstTargetNames;
        /// <summary>
        /// Condition names for cmbGongKuang, rebuilt from the selected target in
        /// cmbTarget_SelectionChanged.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<string> m_lstGongKuangs;
        /// <summary>
        /// After InitView this is the same collection object as
        /// m_TPAManagerParam.m_listPinXiangSignals, so entries added through InputPinXiangSignal
        /// reach both the manager and ListPingXiangInput.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<WpfAddTargetParam> m_listPinXiangSignals;
        /// <summary>
        /// Grid rows: the manager's pairings for the current target and condition, rebuilt by
        /// cmbGongKuang_SelectionChanged.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<WpfAnalysisParam> m_MatchSignals;
        private CommonPreview m_Chart;
        public AnalysisView()
        {
            // Collections are created here so InitView has objects to bind; m_listPinXiangSignals
            // stays null until InitView assigns it.
            InitializeComponent();
            m_Headparam=new List<Headparam>();
            m_MatchSignals=new System.Collections.ObjectModel.ObservableCollection<WpfAnalysisParam>();
            m_lstGongKuangs=new System.Collections.ObjectModel.ObservableCollection<string>();
            m_lstTargetNames=new System.Collections.ObjectModel.ObservableCollection<string>();
            m_lstLoadComputeName=new System.Collections.ObjectModel.ObservableCollection<string>();
            InitChart();
        }

        private void InitChart()
        {
            // The chart is a WinForms control filling m_Panel; it stays alive until Dispose closes
            // it.
            m_Chart=new CommonPreview();
            m_Chart.Dock = System.Windows.Forms.DockStyle.Fill;
            m_Chart.InitChat(null);
            m_Panel.Controls.Add(m_Chart);
        }

        /// <summary>
        /// 设置显示参数
        /// </summary>
        public void SetParam(TPAManagerParam _TPAManagerParam)
        {
            // Must run before InputPinXiangSignal or any handler, since they all read
            // m_TPAManagerParam.
            m_TPAManagerParam = _TPAManagerParam;
            m_Headparam = m_TPAManagerParam.m_Headparam;
            InitView();
            // The target index is restored before the condition index because setting it raises
            // cmbTarget_SelectionChanged, which fills the condition list that the second index
            // points into; setting the condition index then fills the load list and grid.
            if(cmbTarget.Items!=null)
                cmbTarget.SelectedIndex=m_TPAManagerParam.m_SelectIndex.TargetSelect;
            if(cmbGongKuang.Items!=null)
                cmbGongKuang.SelectedIndex=m_TPAManagerParam.m_SelectIndex.GongKuangSelect;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitView()
        {
            // Filled in m_Headparam order so each combo position equals the m_Headparam index that
            // the selection handlers use.
            m_lstTargetNames.Clear();
            foreach (var headparam in m_Headparam)
            {
                m_lstTargetNames.Add(headparam.m_targetHeadName);
            }
            m_listPinXiangSignals = m_TPAManagerParam.m_listPinXiangSignals;

            cmbGongKuang.ItemsSource = m_lstGongKuangs;
            cmbTarget.ItemsSource = m_lstTargetNames;
            ListReferrnceInput.ItemsSource = m_lstLoadComputeName;
            ListPingXiangInput.ItemsSource =m_listPinXiangSignals;

           
            dataGrid.ItemsSource = m_MatchSignals;
        }

        /// <summary>
        /// 用来传递参考频响
        /// </summary>
        public void InputPinXiangSignal(List<Signal> listsignal)
        {
            // Each signal is wrapped with its display name and appended to the shared list, so it
            // shows in ListPingXiangInput at once.
            foreach (var signal in listsignal)
            {
                WpfAddTargetParam param = new WpfAddTargetParam();
                param.Signal = signal;
                param.ChannelName = m_TPAManagerParam.ShowSignalName(signal, false);
                m_listPinXiangSignals.Add(param);
            }
        }

        /// <summary>
        /// 进行匹配
        /// </summary>
        private void btnMatch_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless a load name, a reference response, a target and a condition
            // are all selected.
            if (ListReferrnceInput.SelectedItem != null && ListPingXiangInput.SelectedItem != null
                && cmbTarget.SelectedItem != null && cmbGongKuang.SelectedItem != null)
            {
                string targetname = cmbTarget.SelectedItem.ToString();
                string gongkuang = cmbGongKuang.SelectedItem.ToString();
                string loadcompute = ListReferrnceInput.SelectedItem.ToString();

                List<LoadComputeResulst> loadcomputeResult = m_TPAManagerParam.GetLoadComputeResult(targetname, gongkuang,
                                                                                               loadcompute);
                // No load results for this target, condition and load name: report and stop.
                if (loadcomputeResult.Count == 0)
                {
                    MessageBox.Show(MultiLanguage.GetText(50062));
                    return;
                }
                // The load result's line count must equal the reference response's block size /
                // 2.56 + 1, truncated; a block of 1024 gives 1024 / 2.56 = 400, so 401 lines are
                // required.
                if (loadcomputeResult[0].GetnSpecLines() != (int)(
                    (m_listPinXiangSignals[ListPingXiangInput.SelectedIndex].Signal.GetAnalysisBlockSize() / 2.56) +
                    1))
                {
                    MessageBox.Show(MultiLanguage.GetText(50063));
                    return;
                }
                // Rejects a pairing whose load name and response channel name already appear
                // together in the manager's list, so each pair is stored once.
                foreach (var param in m_TPAManagerParam.m_lstWpfAnalysisParam)
                {
                    WpfAddTargetParam wpf = ListPingXiangInput.SelectedItem as WpfAddTargetParam;
                    if (param.LoadComputeName == loadcompute && wpf.ChannelName == param.PingXiang)
                    {
                        MessageBox.Show(MultiLanguage.GetText(50064));
                        return;
                    }
                }
                // One row is added per load result returned, all sharing the selected response;
                // RouteName is set to the load name, which MenuDelItem_Click later matches against
                // computed results.
                foreach (var resulst in loadcomputeResult)
                {
                    WpfAnalysisParam datagridParam = new WpfAnalysisParam();
                    datagridParam.LoadComputeName = resulst.GetLoadName();
                    datagridParam.RouteName = datagridParam.LoadComputeName;
                    datagridParam.LoadComputeResulst = resulst;
                    datagridParam.LoadComputeData = resulst.GetpdLoadForce();
                    datagridParam.PingXiangSignal = m_listPinXiangSignals[ListPingXiangInput.SelectedIndex].Signal;
                    datagridParam.PingXiang =
                        m_TPAManagerParam.ShowSignalName(m_listPinXiangSignals[ListPingXiangInput.SelectedIndex].Signal,
                                                         false);
                    datagridParam.SelectTarget = targetname;
                    datagridParam.SelectGongKuang = gongkuang;
                    datagridParam.SelectFrame = loadcompute;
                    // Builds a displayable spectrum from the load force data so
                    // dataGrid_SelectionChanged can highlight it in the chart.
                    datagridParam.LoadComputeSignal = CreateSignal(resulst.GetFrequency(), resulst.GetLoadName(),
                                                                     resulst.GetnSpecLines(), "", resulst.GetpdLoadForce());
                    m_TPAManagerParam.m_lstWpfAnalysisParam.Add(datagridParam);
                }
                // Called with null arguments only to reload the manager's pairings for this target
                // and condition into the grid.
                cmbGongKuang_SelectionChanged(null, null);
            }
        }

        /// <summary>
        /// 路径分析计算
        /// </summary>
        private void btnCompute_Click(object sender, RoutedEventArgs e)
        {
            // datacompleteFlag marks any condition whose loads are not all paired; calcFlag
            // records whether every native call so far succeeded.
            bool calcFlag = true;
            bool datacompleteFlag = true;
                   var ListAnalysResult = new List<AnalysisResulst>();
                   foreach (var headparam in m_TPAManagerParam.m_Headparam)
                   {
                       var target = headparam.m_targetHeadName;
                       foreach (var gongKuang in headparam.m_ListHeadGongKuangs)
                       {
                           var gongkuangname = gongKuang.m_HeadGongKuangName;
                           //一个目标对工况
                           var listroutename=new List<string >();
                           // allroute counts the loads of this condition and listroutename the
                           // distinct paired load names; the two are compared after the loop.
                           int allroute = 0;
                           foreach (var guanxiresult in gongKuang.m_GuanXiResult)
                           {
                               var loadName = guanxiresult.LoadName;
                               var listloadcompute = m_TPAManagerParam.GetLoadComputeResult(target, gongkuangname, loadName);
                               // routecount is the number of load results (routes) for this load
                               // name.
                               var routecount = listloadcompute.Count;
                               var listAnalys = m_TPAManagerParam.GetWpfAnalysisParam(target, gongkuangname, loadName);
                               foreach (var anaparam in listAnalys)
                               {
                                   if(!listroutename.Contains(anaparam.LoadComputeName))
                                       listroutename.Add(anaparam.LoadComputeName);
                               }
                               allroute++;
                               var analysiscount = listAnalys.Count;
                               // A load with no pairing is skipped here but still counted in
                               // allroute.
                               if (analysiscount > 0)
                               {
                                   // nspline comes from the first pairing's load data; every array
                                   // below assumes all routes and responses have this many lines.
                                   int nspline = listAnalys[0].LoadComputeData.Length;
                                   // Row layout: pdpLoadTransFunc has routecount rows,
                                   // pdpPingXiang has analysiscount × routecount rows in
                                   // pairing-major order, and pathResult has analysiscount rows,
                                   // each row nspline complex values.
                                   fcomplex[] pdpLoadTransFunc = new fcomplex[routecount * nspline];
                                   fcomplex[] pdpPingXiang = new fcomplex[analysiscount * routecount * nspline];
                                   fcomplex[] pathResult = new fcomplex[analysiscount * nspline];
                                   for (int i = 0; i < listloadcompute.Count; i++)
                                   {
                                       Array.Copy(listloadcompute[i].GetpdLoadForce(),
                                                  0, pdpLoadTransFunc, i * nspline, nspline);
                                   }
                                   // Zero row used wherever a pairing and a route name differ.
                                   fcomplex[] zero = new fcomplex[nspline];
                                   for (int i = 0; i < nspline; i++)
                                   {
                                       zero[i].im = 0;
                                       zero[i].re = 0;
                                   }
                                   List<fcomplex> ddddd = new List<fcomplex>();
                                   // With 2 pairings and 3 routes, pdpPingXiang gets 6 rows;
                                   // pairing 0 fills rows 0 to 2 and its response lands only in
                                   // the row whose route name equals its LoadComputeName, the
                                   // others being zero.
                                   for (int i = 0; i < analysiscount; i++)
                                   {
                                       for (int j = 0; j < routecount; j++)
                                       {
                                           var complexs = new fcomplex[(int) ((listAnalys[i].PingXiangSignal
                                                                                               .
                                                                                               GetAnalysisBlockSize()/
                                                                               2.56) + 1)];
                                           if (listAnalys[i].LoadComputeName == listloadcompute[j].GetLoadName())
                                           {
                                              complexs = m_TPAManagerParam.GetComplexData(listAnalys[i].PingXiangSignal); 
                                           }
                                           else
                                           {
                                               complexs = zero;
                                           }
                                           ddddd.AddRange(complexs.ToArray());
                                       }
                                   }
                                   // The gathered rows are flattened into pdpPingXiang in the
                                   // order they were added.
                                   Array.Copy(ddddd.ToArray(), pdpPingXiang, ddddd.Count);
                                   // The native routine takes interleaved re/im floats, so each
                                   // array doubles in length; pdPathResponse is the output buffer.
                                   float[] pdLoadTransFunc = FComplexToFloat(pdpLoadTransFunc);
                                   float[] pdPingXiang = FComplexToFloat(pdpPingXiang);
                                   float[] pdPathResponse = FComplexToFloat(pathResult);
                                   // Because of &&, once calcFlag is false this call is skipped
                                   // for every later load and no further results are collected.
                                   calcFlag = calcFlag && DradaVia.tpa_GetPathResponse(analysiscount, routecount, nspline, pdLoadTransFunc, pdPingXiang,
                                                                       pdPathResponse);
                                   if (calcFlag)
                                   {
                                       // allhangshu is the output row, advancing in the same order
                                       // as listAnalys.
                                       int allhangshu = 0;
                                       foreach (var wpfparam in listAnalys)
                                       {
                                           fcomplex[] complexs = new fcomplex[nspline];
                                           // Each row's slice is taken from pdPathResponse at
                                           // offset row × nspline.
                                           for (int k = 0; k < nspline; k++)
                                           {
                                               // With nspline 401, row 1 starts at complex index
                                               // 401, float index 802.
                                               complexs[k].re = pdPathResponse[2 * (allhangshu * nspline + k)];
                                               complexs[k].im = pdPathResponse[2 * (allhangshu * nspline + k) + 1];
                                           }
                                           // Each result keeps the pairing's frequency and load
                                           // data alongside the computed path response.
                                           var analysiresult = new AnalysisResulst(target, gongkuangname,wpfparam.SelectFrame,
                                                 wpfparam.LoadComputeName, wpfparam.RouteName,
                                                                                   nspline,wpfparam.LoadComputeResulst.GetFrequency(),
                                                                                   wpfparam.LoadComputeData,
                                                                                   complexs);
                                           ListAnalysResult.Add(analysiresult);
                                           allhangshu++;
                                       }
                                   }
                               }
                           }
                           // 3 loads with pairings for only 2 names gives 2 ≠ 3, so the data set
                           // is marked incomplete.
                           if (listroutename.Count != allroute)
                           {
                               datacompleteFlag = false;
                           }
                       }
                   }
            // For incomplete data the user may cancel, which discards this run and leaves the
            // stored results untouched.
            if (!datacompleteFlag)
            {
                if (MessageBox.Show(MultiLanguage.GetText(50065), MultiLanguage.GetText(50032),MessageBoxButton.OKCancel)==MessageBoxResult.Cancel)
                {
                    ListAnalysResult.Clear();
                    return;
                }
            }
            // Stored results are replaced as a whole only on success; after a failure the previous
            // list is kept.
            if (calcFlag)
            {
                m_TPAManagerParam.m_lstAnalysisResulst.Clear();
                foreach (var analysisResulst in ListAnalysResult)
                {
                    m_TPAManagerParam.m_lstAnalysisResulst.Add(analysisResulst);
                }
                MessageBox.Show(MultiLanguage.GetText(50034));
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText(50035));
            }
        }

        private float[] FComplexToFloat(fcomplex[] fcdata)
        {
            // Interleaves re and im: n complex values become 2n floats, real parts at even
            // indexes.
            float[] fd = new float[fcdata.Length * 2];
            for (int i = 0; i < fcdata.Length; i++)
            {
                fd[2 * i] = fcdata[i].re;
                fd[2 * i + 1] = fcdata[i].im;
            }
            return fd;
        }

        /// <summary>
        /// 删除行
        /// </summary>
        private void MenuDelItem_Click(object sender, RoutedEventArgs e)
        {
            // Removes the selected pairing from the manager and the grid, plus at most one
            // computed result.
            WpfAnalysisParam param = dataGrid.SelectedItem as WpfAnalysisParam;
            if (param != null)
            {
                m_TPAManagerParam.m_lstWpfAnalysisParam.Remove(param);
                AnalysisResulst resulst = null;
                // The loop keeps overwriting resulst, so the last result matching target,
                // condition and route name is the one removed.
                foreach (var analysisResulst in m_TPAManagerParam.m_lstAnalysisResulst)
                {
                    if (analysisResulst.GetTargetName() == param.SelectTarget && analysisResulst.GetGongKuangName() == param.SelectGongKuang && analysisResulst.GetRouteName() == param.RouteName)
                    {
                        resulst = analysisResulst;
                    }
                }
                if (resulst != null)
                {
                    m_TPAManagerParam.m_lstAnalysisResulst.Remove(resulst);
                }
                m_MatchSignals.Remove(param);
            }
        }

        /// <summary>
        /// 初始化工况名称
        /// </summary>
        private void cmbTarget_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This indexes m_Headparam by SelectedIndex, so an index of -1, as happens when the
            // selection is cleared, only empties the condition list.
            if (cmbTarget.SelectedIndex < 0)
            {
                m_lstGongKuangs.Clear();
                return;
            }
            // Indexes m_Headparam by combo position, which matches because InitView filled the
            // list in m_Headparam order.
            var list = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs;
            m_lstGongKuangs.Clear();
            foreach (var headlist in list)
            {
                m_lstGongKuangs.Add(headlist.m_HeadGongKuangName);
            }
            // A new target empties the load list and grid until a condition is chosen, and the
            // index is stored for SetParam to restore.
            m_lstLoadComputeName.Clear();
            m_MatchSignals.Clear();
            m_TPAManagerParam.m_SelectIndex.TargetSelect = cmbTarget.SelectedIndex;
        }

        /// <summary>
        /// 初始化工况框架名称
        /// </summary>
        private void cmbGongKuang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Also called from btnMatch_Click with null arguments; the checks skip the case where
            // either combo has no selection.
            if (cmbTarget.SelectedItem != null && cmbGongKuang.SelectedItem != null)
            {
                var guanxilist =
                    m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex].m_GuanXiResult;
                // Without load results the old load list and grid are left as they were.
                if (guanxilist == null)
                {
                    return;
                }
                m_lstLoadComputeName.Clear();
                // Load names come first from the condition's results, then from the data rows of
                // frames that have a direction frame name; empty names are skipped, duplicates are
                // not.
                foreach (var guanxiresult in guanxilist)
                {
                    m_lstLoadComputeName.Add(guanxiresult.LoadName);
                }
                var list =
                    m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs[cmbGongKuang.SelectedIndex].
                        m_ListHeadFrame;
                foreach (var headListFrame in list)
                {
                    if (!string.IsNullOrEmpty(headListFrame.m_DirectionHeadFrameName))
                    {
                        foreach (var wpfparam in headListFrame.m_datagridParam)
                        {
                            if (!string.IsNullOrEmpty(wpfparam.LoadName))
                            {
                                m_lstLoadComputeName.Add(wpfparam.LoadName);
                            }
                        }
                    }
                }
                //刷新已经匹配的参数
                string target = cmbTarget.SelectedItem.ToString();
                string computename = cmbGongKuang.SelectedItem.ToString();
                System.Collections.Generic.List<WpfAnalysisParam> list2 =
                    m_TPAManagerParam.GetWpfAnalysisParam(target, computename);
                m_MatchSignals.Clear();
                foreach (var param in list2)
                {
                    m_MatchSignals.Add(param);
                }
                // Stored so SetParam can restore the condition selection.
                m_TPAManagerParam.m_SelectIndex.GongKuangSelect = cmbGongKuang.SelectedIndex;

            }
        }

        /// <summary>
        /// Hands this control to whatever hosts the view through ITPAView.
        /// </summary>
        public System.Windows.Controls.UserControl GetUserControl()
        {
            return this;
        }

        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting a grid row highlights that row's load spectrum in the chart.
            WpfAnalysisParam param = dataGrid.SelectedItem as WpfAnalysisParam;
            if ( param!= null)
            {
                m_Chart.ChangeSelectLine(param.LoadComputeSignal, true);
            }
        }

        #region 根据复数数组创建频响的信号用来进行显示
        /// <summary>
        /// 创建一个信号
        /// </summary>
        protected Signal CreateSignal(float sampleFreq, string signalName, int blockCount, string yUnit,
                                             fcomplex[] data)
        {
            // Wraps a complex spectrum in an FFTSignal so the chart can draw it.
            Signal sgn = new FFTSignal();

            sgn.GetAttri().m_StateValid = 0;
            (sgn.GetAttri() as FFTAttri).m_nType = 5;
            sgn.SetColor(System.Drawing.Color.Red.ToArgb());
            sgn.SetUnit(yUnit);
            sgn.SetSampleFreq(sampleFreq, 1);
            sgn.ChangeSignalName(signalName);
            sgn.SetMaxMinCoordValue(10000, -10000);
            // Inverse of the line-count formula used elsewhere: 401 lines gives 400 × 2.56 = 1024.
            sgn.SetAnalysisBlockSize((int)((blockCount - 1) * 2.56));
            sgn.SetDataBuffer(new DataBuffer(1));
            Guid id = new Guid();
            sgn.SetSerialNumber(id.ToString());
            sgn.SetOnLineStatus(false);
            sgn.ChangeReadType(true);
            sgn.Reset();
            FillData(sgn, blockCount, data);
            return sgn;
        }

  
        /// <summary>
        /// 填充数据
        /// </summary>
        public void FillData(Signal m_Signal, int blockCount, fcomplex[] data)
        {
            // The buffer is cleared first, so null or empty data leaves the signal blank.
            m_Signal.ResetBuffer();
            if (data == null || data.Length <= 0)
            {
                return;
            }

            int i = 0;
            int analysisBlockSize = (int)((blockCount - 1) * 2.56);
            float[] xCoord = new float[blockCount];
            // X spacing is sample frequency over block size; at 2560 Hz with a block of 1024 lines
            // sit 2.5 Hz apart, so 401 lines span 0 to 1000 Hz.
            float step = m_Signal.GetSampleFreq() / analysisBlockSize;
            for (i = 0; i < blockCount; i++)
            {
                xCoord[i] = i * step;
            }

            // The change event is raised after the data is stored so listeners see the new values.
            m_Signal.SaveBlockDataToBuffer(0, blockCount, ConvertComplexToFloat(data, blockCount), xCoord, false,
                                           false);
            m_Signal.FireDataChangedEvent(false);
        }

        /// <summary>
        /// Returns 2 × count floats; if complexData is null or its length differs from the count,
        /// every entry stays 0.
        /// </summary>
        private float[] ConvertComplexToFloat(fcomplex[] complexData, int analysisBlockSize)
        {
            float[] dataY = new float[0];
            if (dataY == null || dataY.Length != analysisBlockSize * 2)
            {
                dataY = new float[analysisBlockSize * 2];
            }

            if (complexData != null && complexData.Length == analysisBlockSize)
            {
                for (int j = 0; j < analysisBlockSize; j++)
                {
                    fcomplex fc = complexData[j];
                    dataY[j * 2] = fc.re;
                    dataY[j * 2 + 1] = fc.im;
                }
            }

            return dataY;
        }
        #endregion

        public void Dispose()
        {
            
            // Closes the chart and drops the reference, so a second call does nothing.
            if (m_Chart != null)
            {
                m_Chart.CloseChat();
                m_Chart = null;
            }
        }
    }
}
