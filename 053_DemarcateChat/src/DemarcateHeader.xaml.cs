/*
 * Drives a three-step calibration header in a WPF user control: parameter setup, value capture and
 * result calculation, with m_UIStatus choosing the step and ReSetUI redrawing the buttons and
 * raising BtnClick whenever it changes. During capture, SetSampleStatus toggles sampling on and
 * off, SetDemarcating walks the points in a ring to find the next one in the NoDemarcate state,
 * and GetValue marks the current point done and moves on. The point rows come from
 * CalibrateControlManager and are re-read into the shared fields infos and DemarcateInfoes by
 * GetDemarcatItem before most point operations. btnCalClick turns the captured values into
 * per-signal linear or polynomial coefficients with one Algorithm.Calibration instance and passes
 * them to CalibrateParamManager. SetParam must run before the other methods, because most paths
 * dereference the managers and the parameter it stores.
 */
using Channel;
using CommonInterface;
using ObdeVio;
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using Common;
using Algorithm;

namespace DemarcateChat
{
    /// <summary>
    /// DemarcateHeader.xaml 的交互逻辑
    /// </summary>
    public partial class DemarcateHeader : UserControl
    {

        #region 事件
        /// <summary>
        /// Raised by ReSetUI with the current step on every UI reset; subscribers get the status
        /// after the buttons are updated but before results are recalculated.
        /// </summary>
        public event Action<UIStatus> BtnClick;

        #endregion

        /// <summary>
        /// Polynomial ranks offered in comBoRank; RefreshFucTypeRank may replace them with a
        /// shorter prefix. Items are bytes, so selections must be matched as boxed bytes.
        /// </summary>
        private byte[] rankList={2,3,4,5,6};
        /// <summary>
        /// One calibration engine serves every signal in btnCalClick; it is configured and run once
        /// per signal, and its coefficient array is copied out before the next signal is processed.
        /// </summary>
        private Algorithm.Calibration calibration = new Algorithm.Calibration();

        /// <summary>
        /// 标校参数信息
        /// </summary>
        private WPFDemarcateParam m_WPFDemarcateParam;
        /// <summary>
        /// Current wizard step; only btnPreClick, btnNextClick and ReStart change it, and each
        /// change is followed by ReSetUI.
        /// </summary>
        private UIStatus m_UIStatus;
        private IMainController mainController;
        private GroupChannelManage m_GroupChannelManage;
        private IHardWareCtrl m_IHardWareCtrl;

        /// <summary>
        /// 是否开始标校
        /// </summary>
        private bool isStart = false;
        private CalibrateParamManager m_CalibrateParamManager;
        private CalibrateControlManager m_CalibrateControlManager;
        /// <summary>
        /// The rows of infos whose BuChangeOrShiZhi equals WPFDemarcateParam.ShiZhi; these points
        /// are captured one at a time, Demarcating indexes into this list and Demarcated counts the
        /// points marked done.
        /// </summary>
        private List<WPFDemarcateParam> DemarcateInfoes=null;
        /// <summary>
        /// Every point row last read from CalibrateControlManager; GetDemarcatItem refreshes this
        /// and DemarcateInfoes together, and the value grid is redrawn from this full list.
        /// </summary>
        private List<WPFDemarcateParam> infos=null;
        /// <summary>
        /// Warning shown when navigation or restart is attempted while sampling is running.
        /// </summary>
        string tipStr = ObdeVio.MultiLanguage.GetText(1005);

        /// <summary>
        /// 标校进行中
        /// </summary>
        private int Demarcating = 0;
        /// <summary>
        /// 已完成标校点数
        /// </summary>
        private int Demarcated = 0;
        /// <summary>
        /// Starts with the full rank list until RefreshFucTypeRank narrows it.
        /// </summary>
        public DemarcateHeader()
        {
            InitializeComponent();
            comBoRank.ItemsSource = rankList;
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="_WPFDemarcateParam"></param>
        /// <param name="_CalibrateControlManager"></param>
        public void SetParam(WPFDemarcateParam _WPFDemarcateParam, CalibrateControlManager _CalibrateControlManager, IMainController _MainController, IHardWareCtrl _IHardWareCtrl, CalibrateParamManager _CalibrateParamManager)
        {
            // The parameter must be stored before RefreshFucTypeRank, which returns at once while
            // it is null; ReSetUI then applies whatever step m_UIStatus currently holds.
            this.m_WPFDemarcateParam = _WPFDemarcateParam;
            this.m_CalibrateControlManager = _CalibrateControlManager;
            this.mainController = _MainController;
            // The online group channel manager is taken once here and later passed to the result
            // window in btnOutPutClick.
            this.m_GroupChannelManage = this.mainController.GetOnLineGroupChannelManage();
            this.m_IHardWareCtrl = _IHardWareCtrl;
            this.m_CalibrateParamManager = _CalibrateParamManager;
            RefreshFucTypeRank();
            ReSetUI();

        }
        /// <summary>
        /// 刷新函数类型显示
        /// </summary>
        public void RefreshFucTypeRank()
        {
            // Handlers are detached while the combos are set from the stored parameter, so these
            // programmatic changes neither write back nor recalculate; they are attached again
            // before the fallback selections below, which do fire them.
            if (m_WPFDemarcateParam == null) return;
            DelEvent();
            // Index 0 of the function type combo means linear, index 1 polynomial.
            this.fucTypeCombo.SelectedIndex = this.m_WPFDemarcateParam.IsLine ? 0 : 1;
            HidePolynomialAndRank();
            if (m_WPFDemarcateParam.JourneyType != 1)
            {
                if (m_WPFDemarcateParam.StandardPointCount > 2)
                {
                    // More than seven points offers every rank; otherwise the list is the first
                    // StandardPointCount - 2 ranks, e.g. 5 points gives GetRank(0, 3) = {2, 3, 4}
                    // and 3 points gives {2}. With two or fewer points, or JourneyType 1, the list
                    // is left unchanged and the rank controls are hidden.
                    if (m_WPFDemarcateParam.StandardPointCount > 7)
                        this.comBoRank.ItemsSource = rankList;
                    else
                        this.comBoRank.ItemsSource = GetRank(0, m_WPFDemarcateParam.StandardPointCount - 2);
                    // The cast to byte is needed because the items are boxed bytes and a boxed int
                    // would match none of them, leaving SelectedIndex at -1.
                    this.comBoRank.SelectedItem = (byte)this.m_WPFDemarcateParam.Rank;
                }

            }
            AddEvent();
            // If the stored rank is not in the list, the first rank is selected; with handlers
            // attached again, this writes that rank to the parameter and recalculates for a
            // polynomial fit.
            if (this.comBoRank.SelectedIndex == -1) this.comBoRank.SelectedIndex = 0;
            if (this.fucTypeCombo.SelectedIndex == -1)
            {
                this.fucTypeCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Jumps capture to the given point, which must be one of the DemarcateInfoes rows by
        /// reference, or nothing happens. Sampling is switched on first if it is off, and points
        /// still in NoDemarcate have their captured values cleared afterwards.
        /// </summary>
        public void DemarcateCurrent(WPFDemarcateParam param)
        {
            GetDemarcatItem();
            // Demarcating is moved straight to the chosen point, so the next GetValue marks it
            // done and SetDemarcating searches onward from here.
            int index = DemarcateInfoes.IndexOf(param);
            if (index == -1) return;
            Demarcating = index;
            // SetSampleStatus toggles, so it is called only while sampling is off; it can still
            // leave sampling off when there are no signals or hardware channels.
            if (!isStart)
                SetSampleStatus();         
            param.DemarcateState = DemarcateState.Demarcating;
            m_CalibrateControlManager.SetDemarcateValueDemarcatingItem(param);
            SetNoDemarcatedItemMeasureValueToNullAndStatusToNoDemarcate();
        }

        /// <summary>
        /// 未标校点的返回值全部设置为null
        /// </summary>
        private void SetNoDemarcatedItemMeasureValueToNullAndStatusToNoDemarcate()
        {
            // Only points still in NoDemarcate lose their values and their state is kept, unlike
            // SetNotDemarcatedItemMeasureValueToNullAndStatusToNoDemarcate, which also resets a
            // point left in Demarcating. The whole list infos is pushed back to the grid, not just
            // the filtered points.
            GetDemarcatItem();
            if (DemarcateInfoes != null && DemarcateInfoes.Count > 0)
            {
                List<WPFDemarcateParam> ItemList = DemarcateInfoes.Where(s => s.DemarcateState == DemarcateState.NoDemarcate).ToList<WPFDemarcateParam>();
                foreach (WPFDemarcateParam param in ItemList)
                {
                    if (param.fltResult != null)
                    {
                        for (int i = 0; i < param.fltResult.Length; i++)
                        {
                            param.fltResult[i] = null;
                        }
                    }
                }
            }
            m_CalibrateControlManager.SetDemarcateValueDataGridItems(infos);
        }

        /// <summary>
        /// 获取等级列表
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        List<byte> GetRank(int index,int count)
        {
            // Returns count ranks starting at index, or an empty list when the range would run
            // past rankList; e.g. GetRank(0, 6) returns nothing because rankList holds five ranks.
            List<byte> bList = new List<byte>();
            if (rankList != null && rankList.Length >= index + count)
            {
                for (int i = 0; i < count; i++)
                {
                    bList.Add(rankList[index + i]);
                }
            }
            return bList;
        }
        public void HideDemarcateFucRank(bool isHide)
        {
            // Hidden rather than Collapsed keeps the grid's layout space while it is hidden.
            this.demarcateFucRankGrid.Visibility = (isHide ? Visibility.Hidden : Visibility.Visible);
        }

        /// <summary>
        /// 隐藏多项式项
        /// </summary>
        public void HidePolynomialAndRank()
        {
            // Both checks read m_WPFDemarcateParam directly, so this must only run after SetParam
            // has stored a parameter.
            this.IsHidePolynomial();
            IsHideRank();
        }

        private void IsHidePolynomial()
        {
            bool isHide = false;
            // polynomialitem is collapsed for JourneyType 1 or with two or fewer standard points.
            if (m_WPFDemarcateParam.JourneyType == 1)
                isHide = true;
            else if (m_WPFDemarcateParam.StandardPointCount <= 2)
                isHide = true;

            this.polynomialitem.Visibility =isHide? Visibility.Collapsed : Visibility.Visible;
        }

        private void IsHideRank()
        {
            bool isHide = false;
            if (m_WPFDemarcateParam.JourneyType == 1)
                isHide = true;
            else if (m_WPFDemarcateParam.StandardPointCount <= 2)
                isHide = true;

            // The rank controls show only for a polynomial fit that the same rules as the
            // polynomial item do not hide; they use Hidden, so their space stays reserved.
            System.Windows.Visibility v = Visibility.Hidden;
            if (!m_WPFDemarcateParam.IsLine)
            {
                if (!isHide)
                    v = Visibility.Visible;
            }
            this.tbRank.Visibility = this.comBoRank.Visibility = v;
        }

        private void AddEvent()
        {
            // AddEvent and DelEvent are used only as a pair in RefreshFucTypeRank; removing an
            // unattached handler is harmless, while two AddEvent calls without DelEvent would run
            // each handler twice.
            this.comBoRank.SelectionChanged += comBoRank_SelectionChanged;
            this.fucTypeCombo.SelectionChanged += fucTypeCombo_SelectionChanged;
        }

        private void DelEvent()
        {
            this.comBoRank.SelectionChanged -= comBoRank_SelectionChanged;
            this.fucTypeCombo.SelectionChanged -= fucTypeCombo_SelectionChanged;
        }

        void comBoRank_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only byte items are accepted, matching rankList. For a linear fit the rank is stored
            // but nothing is recalculated, since the linear path in btnCalClick does not use Rank.
            if (this.comBoRank.SelectedItem != null)
            {
                if (this.comBoRank.SelectedItem is byte)
                {
                    this.m_WPFDemarcateParam.Rank = (byte)this.comBoRank.SelectedItem;
                    if (!m_WPFDemarcateParam.IsLine)
                    {
                        // The result grid is cleared before btnCalClick refills it with
                        // coefficients for the new rank.
                        m_CalibrateControlManager.InitDemarcateResultDataGrid();
                        btnCalClick(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// 函数类型选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void fucTypeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Switching function type always clears and recalculates results, then rank visibility
            // is checked again because rank applies only to polynomial fits.
            this.m_WPFDemarcateParam.IsLine = this.fucTypeCombo.SelectedIndex == 0;
            m_CalibrateControlManager.InitDemarcateResultDataGrid();
            btnCalClick(null, null);
            //按线性显示时多项式项是否能自动隐藏
            IsHideRank();
        }
         private void btnStartSampleClick(object sender, RoutedEventArgs e)
        {
            // The button toggles sampling; a point is selected only when this click turned
            // sampling on.
            SetSampleStatus();         
            if (isStart)
                SetDemarcatingItem();         
        }

        private void btnGetValueClick(object sender, RoutedEventArgs e)
        {
            GetValue();
        }

        /// <summary>
        /// 重新标校
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReDemarcateClick(object sender, RoutedEventArgs e)
        {
            // After confirmation every captured point is reset. SetSampleStatus toggles, so
            // sampling that was off is started and the first unfinished point selected, while
            // sampling that was running is stopped.
            if (DHMsgBox.ShowDialog(ObdeVio.MultiLanguage.GetText(17742), ObdeVio.MultiLanguage.GetText(17701), DHMsgBoxIcon.Question) == true)
            {
                GetDemarcatItem();
                ResetDemarcateInfo();
                SetSampleStatus();
                if(isStart)
                SetDemarcatingItem();   
                m_CalibrateControlManager.SetDemarcateValueDataGridItems(infos);
            }
        }
        /// <summary>
        /// 重置标校点的标校信息
        /// </summary>
        public void ResetDemarcateInfo()
        {
            // Works on DemarcateInfoes as last read, so callers refresh it first with
            // GetDemarcatItem, as btnReDemarcateClick does. Every point returns to NoDemarcate
            // with all values cleared, both counters restart at zero and start is enabled again.
            m_CalibrateParamManager.ReDemarcete();
            //重置标校点
            if (DemarcateInfoes != null && DemarcateInfoes.Count > 0)
            {
                foreach (WPFDemarcateParam info in DemarcateInfoes)
                {
                    info.DemarcateState = DemarcateState.NoDemarcate;
                    for (int i = 0; i < info.fltResult.Length; i++)
                    {
                        info.fltResult[i] = null;
                    }
                }
            }
            Demarcating = 0;
            Demarcated = 0;
            btnStartSample.IsEnabled = true;

        }

       
        /// <summary>
        /// 计算标校系数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCalClick(object sender, RoutedEventArgs e)
        {
            // Also called with null arguments from the combo handlers and ReSetUI; nothing happens
            // without point rows, signals or hardware channels.
            if(infos==null||infos.Count==0)
                return;
            List<Signal> signalList;
            List<HardChannel> hardChennalList;
            m_CalibrateControlManager.GetDemarcateValueDemarcateSignal(out signalList, out hardChennalList);
            if (signalList == null || signalList.Count == 0 || hardChennalList == null || hardChennalList.Count == 0)
                return;

            // One CalResult per signal: column i of each row's fltResult belongs to signal i.
            // ShiZhi rows supply measured values and a captured flag, all other rows supply
            // standard values. For example 2 signals and 6 rows, 3 of them ShiZhi, give two
            // results with three measured and three standard values each.
            List<CalResult> calResultList = new List<CalResult>();
            for (int i = 0; i <signalList.Count ; i++)
            {
                Signal sign = signalList[i];
                CalResult callresult = new CalResult();
                callresult.ChannelName = sign.GetName();
                callresult.m_Signal = sign;
                callresult.UserResult = false;
                callresult.UseBCoief = true;
                List<float> measvalueList = new List<float>();
                List<float> stdvalueList = new List<float>();
                List<bool> isDemarcateStatusList = new List<bool>();
                foreach (WPFDemarcateParam item in infos)
                {
                    // A missing value counts as 0; for ShiZhi rows the DemarcateStatus flag
                    // records false for it.
                    float value = item.fltResult[i]==null?0:(float)item.fltResult[i];
                    if (item.BuChangeOrShiZhi == WPFDemarcateParam.ShiZhi)
                    {
                        measvalueList.Add(value);
                        isDemarcateStatusList.Add(item.fltResult[i] == null ?  false : true);
                    }
                    else
                    {
                        stdvalueList.Add(value);
                    }
                  
                }
                callresult.MeasureValue = measvalueList.ToArray();
                callresult.StandardValue = stdvalueList.ToArray();
                callresult.DemarcateStatus = isDemarcateStatusList.ToArray();
                calResultList.Add(callresult);
            }
            if (calResultList.Count == 0)
                return;
            // The point count passed to the fit comes from the first result; every result is built
            // from the same rows, so all share this length.
            int size = calResultList[0].MeasureValue.Length;       
            this.mainController.ShowTip(ObdeVio.MultiLanguage.GetText(17743), false);
            foreach (CalResult calResult in calResultList)
            {
                // Linear fits call CalCalibrationInfo with 0 and order 1, using one cycle for
                // JourneyType 0 and CycleCount otherwise; polynomial fits use 1, the chosen Rank
                // and one cycle.
                if (m_WPFDemarcateParam.IsLine)
                {
                    if (m_WPFDemarcateParam.JourneyType == 0)
                    {
                        //线性单程处理，按两个点计算，拟合方式按线性计算
                        calibration.SetParam(m_WPFDemarcateParam.JourneyType, 1);
                        calibration.CalCalibrationInfo(0, 1, size, calResult.MeasureValue, calResult.StandardValue);
                    }
                    else
                    {
                        calibration.SetParam(m_WPFDemarcateParam.JourneyType, m_WPFDemarcateParam.CycleCount);
                        calibration.CalCalibrationInfo(0, 1, size, calResult.MeasureValue, calResult.StandardValue);
                    }
                    // K takes coefficient 1 and B coefficient 0, and the quality figures are
                    // copied from the engine; the polynomial path sets none of these.
                    calResult.fltK = calibration.m_fCoefficient[1];
                    calResult.fltB = calibration.m_fCoefficient[0];

                    calResult.fltnonLinear = calibration.m_fltnonLinear;
                    calResult.fltRecycle = calibration.m_fltRecycle;
                    calResult.fltSluggish = calibration.m_fltSluggish;
                    calResult.fltPrecision = calibration.m_fltPrecision;
                }
                else
                {
                    calibration.SetParam(m_WPFDemarcateParam.JourneyType, 1);
                    calibration.CalCalibrationInfo(1, m_WPFDemarcateParam.Rank, size, calResult.MeasureValue, calResult.StandardValue);
                }
                // The coefficients are copied into a new array so each result keeps its own values
                // apart from the engine's array; the byte count is 4 per float, e.g. 3
                // coefficients copy 12 bytes.
                float[] coeifs = new float[calibration.m_fCoefficient.Length];
                Buffer.BlockCopy(calibration.m_fCoefficient, 0, coeifs, 0, 4 * calibration.m_fCoefficient.Length);
                calResult.lstCoief = coeifs;
                // The same copy is stored on the result and handed to CalibrateParamManager for
                // this signal.
                m_CalibrateParamManager.SetDemarcateCoief(calResult.m_Signal, coeifs);
            }
            m_CalibrateControlManager.SetDemarcateResultData(calResultList);         
            this.mainController.HideTip();
           
        }

        /// <summary>
        /// 输出标校系数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOutPutClick(object sender, RoutedEventArgs e)
        {
            // The result window is created by reflection from AnalogSetup.dll in the imports
            // directory, and its public ShowResultWindow is invoked with the controller, hardware
            // control, channel manager and false; if creation fails nothing is shown.
            if (this.mainController == null || this.m_IHardWareCtrl == null || this.m_GroupChannelManage == null)
                return;

            string file = System.IO.Path.Combine(ObdeVio.Utility.ImportsDir, "AnalogSetup.dll");
            object obj = ObdeVio.Utility.CreateInstance(file, "ParamSetup.DemarcateResultWindow");
            if (obj != null)
            {
                Type t = obj.GetType();
                if (t != null)
                {
                    object[] ps = new object[] { this.mainController, this.m_IHardWareCtrl, this.m_GroupChannelManage,false };
                    t.InvokeMember("ShowResultWindow", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, obj, ps);
                }
                t = null;
            }
            obj = null;
        }


        /// <summary>
        /// 前一步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPreClick(object sender, RoutedEventArgs e)
        {
            // Navigation is refused while sampling. Steps go back one at a time: results to value
            // capture, value capture to parameters, and parameters stay put.
            if (isStart)
            {
                FenbeVel.WpfUtil.WinMsgBox(tipStr, DHMsgBoxIcon.Warning);
                return;
            }
            if (this.m_UIStatus == UIStatus.SetParam)
            {
                this.m_UIStatus = UIStatus.SetParam;
            }
            else if (this.m_UIStatus == UIStatus.DemarcateGetValue)
            {
                this.m_UIStatus = UIStatus.SetParam;
            }
            else if (this.m_UIStatus == UIStatus.DemarcateResult)
            {
                this.m_UIStatus = UIStatus.DemarcateGetValue;
            }
            ReSetUI();
        }

        /// <summary>
        /// 下一步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNextClick(object sender, RoutedEventArgs e)
        {
            // Leaving parameter setup first has CalibrateParamManager set the coefficient type of
            // the selected hardware channels to calibrate; value capture moves on to results.
            if (isStart)
            {
                FenbeVel.WpfUtil.WinMsgBox(tipStr, DHMsgBoxIcon.Warning);
                return;
            }
            if (m_UIStatus == UIStatus.SetParam)
            {
                WPFDemarcateParam param;
                List<Signal> signalList;
                List<HardChannel> hardChannelList;
                // Only the hardware channel list is used; the parameter and signals returned with
                // it are ignored.
                m_CalibrateControlManager.GetDemarcateParamInfo(out param, out signalList, out hardChannelList);
                m_CalibrateParamManager.SetCoiefTypeToCalibrate(hardChannelList);
                m_UIStatus = UIStatus.DemarcateGetValue;
            }
            else if (this.m_UIStatus == UIStatus.DemarcateGetValue||this.m_UIStatus==UIStatus.DemarcateResult)
            {
                m_UIStatus = UIStatus.DemarcateResult;
            }
            ReSetUI();
        }

        /// <summary>
        /// 重置UI
        /// </summary>
        private void ReSetUI()
        {
            // Buttons are reset first, then BtnClick is raised. On the result step coefficients
            // are recalculated and calculate and output are enabled only if the control manager
            // then reports results; on the capture step start is enabled only when signals are
            // selected.
            ResetBtnStatus();
            if (BtnClick != null)
            {
                BtnClick(this.m_UIStatus);
            }
            if (m_UIStatus == UIStatus.DemarcateResult)
            {
                btnCalClick(null, null);
                List<CalResult> calResultList = m_CalibrateControlManager.GetDemarcateResultCalResult();
                bool isEnabled = false;
                if (calResultList != null && calResultList.Count > 0)
                {
                    isEnabled = true;
                }
                btnCal.IsEnabled = btnOutPut.IsEnabled = isEnabled;
            }
            else if (m_UIStatus==UIStatus.DemarcateGetValue)
            {
                WPFDemarcateParam param;
                List<Signal> signalList;
                List<HardChannel> hardChannelList;
                m_CalibrateControlManager.GetDemarcateParamInfo(out param, out signalList, out hardChannelList);
                btnStartSample.IsEnabled = signalList.Count>0;
            }
        }

        /// <summary>
        /// 重置按钮状态
        /// </summary>
        private void ResetBtnStatus()
        {
            // Every action button is collapsed and every navigation control disabled first, then
            // the current step enables its own set. The step radio buttons stay disabled in every
            // step and are only checked, so they show progress without allowing jumps.
            btnStartSample.Visibility = btnGetValue.Visibility = btnReDemarcate.Visibility =
                btnCal.Visibility = btnOutPut.Visibility = Visibility.Collapsed;
            btnPre.IsEnabled = btnNext.IsEnabled = false;
            rbSetParm.IsEnabled = rbDemarcateGetValue.IsEnabled = rbDemarcateResult.IsEnabled = false;
            if (m_UIStatus == UIStatus.SetParam)
            {
                btnNext.IsEnabled = true;
                rbSetParm.IsChecked = true;
            }
            else if (m_UIStatus == UIStatus.DemarcateGetValue)
            {
                btnStartSample.Visibility = btnGetValue.Visibility = btnReDemarcate.Visibility = Visibility.Visible;
                btnPre.IsEnabled = btnNext.IsEnabled = true;
                rbDemarcateGetValue.IsChecked = true;
            }
            else if (m_UIStatus == UIStatus.DemarcateResult)
            {
                btnCal.Visibility = btnOutPut.Visibility = Visibility.Visible;
                btnPre.IsEnabled = true;
                rbDemarcateResult.IsChecked = true;
            }
        }

        /// <summary>
        /// 开始采样
        /// </summary>
        public void SetSampleStatus()
        {
            // Toggles sampling, but returns without changing isStart when there is no controller,
            // signal or hardware channel, which is why callers test isStart afterwards.
            if (this.mainController == null)
                return;
            List<Signal> signalList;
            List<HardChannel> hardChannelList;
            m_CalibrateControlManager.GetDemarcateValueDemarcateSignal(out signalList, out hardChannelList);
            if (signalList == null || signalList.Count == 0 || hardChannelList == null || hardChannelList.Count == 0)
                return;
            isStart = !isStart;
            // Restart is available only while sampling is off.
            btnReStart.IsEnabled = !isStart;
            if (isStart)
            {
                // Starting locks the main view and lets CalibrateParamManager prepare the signals
                // before capture.
                this.mainController.ChangeLockViewStatus(true);
                //开始采样处理
                m_CalibrateParamManager.ActionBeforeStartDemarcate(signalList);
                btnStartSample.Content = ObdeVio.MultiLanguage.GetText(17719);               
                btnStartSample.IsEnabled = true;
            }
            else
            {
                // Stopping clears the current point; restoring the original channel parameters,
                // resetting points and unlocking the view happen only when DemarcateInfoes holds
                // points.
                m_CalibrateControlManager.SetDemarcateValueDemarcatingItem(null);
                if (DemarcateInfoes != null && DemarcateInfoes.Count > 0)
                {
                    m_CalibrateParamManager.SetOrigionParamToHardChannel(signalList);                    
                    btnGetValue.IsEnabled = false;
                    btnStartSample.Content = ObdeVio.MultiLanguage.GetText(17711);
                    SetNotDemarcatedItemMeasureValueToNullAndStatusToNoDemarcate();
                    // Start stays disabled once every point has been marked done.
                    if (Demarcated >= DemarcateInfoes.Count)
                        btnStartSample.IsEnabled = false;
                    this.mainController.ChangeLockViewStatus(false);
                }
            }         
        }

        /// <summary>
        /// 还原尚未标校的项的值和采集状态
        /// </summary>
        private void SetNotDemarcatedItemMeasureValueToNullAndStatusToNoDemarcate()
        {
            // Every point not yet Demarcated is reset to NoDemarcate as well as cleared, so a
            // point interrupted while in Demarcating is captured again later.
            GetDemarcatItem();
            if (DemarcateInfoes != null && DemarcateInfoes.Count > 0)
            {
                List<WPFDemarcateParam> ItemList = DemarcateInfoes.Where(s=>s.DemarcateState!=DemarcateState.Demarcated).ToList<WPFDemarcateParam>();
                foreach (WPFDemarcateParam param in ItemList)
                {
                    param.DemarcateState = DemarcateState.NoDemarcate;
                    if (param.fltResult != null)
                    {
                        for (int i = 0; i < param.fltResult.Length; i++)
                        {
                            param.fltResult[i] = null;
                        }
                    }
                }
            }
            m_CalibrateControlManager.SetDemarcateValueDataGridItems(infos);
        }
        
        /// <summary>
        /// 让取值按钮可用
        /// </summary>
        public void LetCalButtonEnable()
        {
            // Acts only while the controller reports sampling; the change goes through the
            // button's Dispatcher.Invoke, so it may be requested from another thread and waits
            // until the UI thread applies it.
            if (mainController.IsSampling())
            {
                btnGetValue.Dispatcher.Invoke(() =>
                {
                    if (btnGetValue.IsEnabled == false)
                        btnGetValue.IsEnabled = true;
                });
                
            }
        }
        /// <summary>
        /// 设置当前标校通道
        /// </summary>
        private void SetDemarcatingItem()
        {
            // Refreshes the point lists, moves Demarcating to the next unfinished point and marks
            // it in progress; with no points the control manager receives null as the current
            // point.
            WPFDemarcateParam param=null;
            GetDemarcatItem();
            if (DemarcateInfoes != null && DemarcateInfoes.Count > 0)
            {
                SetDemarcating();
                DemarcateInfoes[Demarcating].DemarcateState = DemarcateState.Demarcating;
                param = DemarcateInfoes[Demarcating];
            }
            m_CalibrateControlManager.SetDemarcateValueDemarcatingItem(param);
        }

        private void GetDemarcatItem()
        {
            // DemarcateInfoes keeps its previous contents when the manager returns null.
            infos = m_CalibrateControlManager.GetDemarcateValueDemarcateItems();
            if (infos != null && infos.Count >= 0)
            {
                DemarcateInfoes = infos.Where(s => s.BuChangeOrShiZhi == WPFDemarcateParam.ShiZhi).ToList<WPFDemarcateParam>();
            }
        }

        /// <summary>
        /// 获取下一个需要标校的点位
        /// </summary>
        /// <returns></returns>
        private bool SetDemarcating()
        {
            //当前要标校的点数
            int index = DemarcateInfoes.Count(F => F.DemarcateState == DemarcateState.NoDemarcate);
            // Searches forward from Demarcating for a NoDemarcate point, wrapping to 0 after the
            // last, and leaves Demarcating on it; the count check guarantees such a point exists,
            // so the recursion ends. Example: states Demarcated, NoDemarcate, Demarcated with
            // Demarcating 2 steps to 3, wraps to 0, recurses, steps to 1 and returns true. With
            // none left it resets to 0 and returns false.
            if (index == 0)
            {
                //已经没有未标校的点
                Demarcating = 0;
                return false;
            }
            if (DemarcateInfoes[Demarcating].DemarcateState == DemarcateState.NoDemarcate)
            {
                //当前未标校
                return true;
            }
            ++Demarcating;
            if (Demarcating < DemarcateInfoes.Count)
            {
                if (DemarcateInfoes[Demarcating].DemarcateState == DemarcateState.NoDemarcate)
                {
                    return true;
                }
                else
                {
                    return SetDemarcating();
                }
            }
            else
            {
                Demarcating = 0;
                if (DemarcateInfoes[Demarcating].DemarcateState == DemarcateState.NoDemarcate)
                {
                    return true;
                }
                else
                {
                    return SetDemarcating();
                }
            }
        }

        public void ReDemarceteButtonEnableStatus(bool isEnable)
        {
            // Sets the re-calibrate button's enabled state; ResetBtnStatus only changes its
            // visibility.
            btnReDemarcate.IsEnabled = isEnable;
        }

      
        /// <summary>
        /// 获取值
        /// </summary>
        private void GetValue()
        {
            // Marks the current point done and counts it; the count is capped at the number of
            // points, which the start button check in SetSampleStatus compares against.
            if (DemarcateInfoes == null || DemarcateInfoes.Count == 0)
                return;
            if (Demarcating < DemarcateInfoes.Count)
            {
                DemarcateInfoes[Demarcating].DemarcateState = DemarcateState.Demarcated;
                Demarcated++;
                if (Demarcated > DemarcateInfoes.Count)
                    Demarcated = DemarcateInfoes.Count;
            }


            // If another unfinished point exists it becomes current; otherwise sampling is
            // toggled, which stops it when running, and a point is selected only if the toggle
            // left sampling on.
            if (SetDemarcating())
            {
                //未标校完
                DemarcateInfoes[Demarcating].DemarcateState = DemarcateState.Demarcating;
                m_CalibrateControlManager.SetDemarcateValueDemarcatingItem(DemarcateInfoes[Demarcating]);
            }
            else
            {
                //标校结束
                SetSampleStatus();
                if(isStart)
                    SetDemarcatingItem();
            }
        }

    

        private void btnReStart_Click(object sender, RoutedEventArgs e)
        {
            // Refused while sampling; otherwise ReStart runs only after confirmation.
            if (isStart)
            {
                DHMsgBox.Show(tipStr, DHMsgBoxIcon.Information);
                return;
            }
            bool isResult = DHMsgBox.Show(ObdeVio.MultiLanguage.GetText(17703), DHMsgBoxIcon.Question);
            if (!isResult)
            {
                return;
            }
            ReStart();
        }

        /// <summary>
        /// 重新设置参数，回初始状态
        /// </summary>
        public void ReStart()
        {
            //重新设置参数
            if (isStart)
            {
                // Sampling is stopped first so SetSampleStatus can restore original channel
                // parameters and unlock the view before the managers are reset.
                SetSampleStatus();
            }
            // After clearing, the counters restart, the combos are refreshed from the stored
            // parameter and the wizard returns to parameter setup.
            ReSetParam();
            Demarcating = 0;
            Demarcated = 0;
            RefreshFucTypeRank();
            m_UIStatus = UIStatus.SetParam;
         
            ReSetUI();
        }

        private void ReSetParam()
        {
            if (m_CalibrateParamManager != null)
            {
                // The control manager is then given empty channel and point lists for the
                // parameter list and the value grid.
                m_CalibrateParamManager.Reset();
            }
            m_CalibrateControlManager.InitDemarcateParamList(new List<WPFChannel>());
            m_CalibrateControlManager.SetDemarcateValueDataGridItems(new List<WPFDemarcateParam>());
        }
        public void SetOrigionDataToHardChannel()
        {
            // Restores original channel parameters for the current signals only while sampling
            // runs, without stopping sampling or changing isStart.
            if (isStart)
            {
                List<Signal> signalList = null;
                List<HardChannel> hardChannelList = null;
                m_CalibrateControlManager.GetDemarcateValueDemarcateSignal(out signalList, out hardChannelList);
                if (m_CalibrateParamManager != null && signalList != null && signalList.Count > 0)
                {
                    m_CalibrateParamManager.SetOrigionParamToHardChannel(signalList);
                }
            }
        }
    }
}
