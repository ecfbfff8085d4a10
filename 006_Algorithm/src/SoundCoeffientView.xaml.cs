/*
 * A WPF panel that edits one analysis group of type ALGORITHM_COLOR_GROUP: it creates or deletes
 * that group, shows its parameters and writes each edit back through the group's setters. Init
 * checks the project, finds the group and calls InitControlValue, which fills the controls,
 * collects the selectable signals into static lists on SoundCoefficientParam and only then
 * attaches the change handlers. The chosen check type decides where the hc calibration arrays come
 * from: a unit response, a value computed from four selected signals (and saved to a text file),
 * or an imported file in that same layout. Once both current signals are chosen, the group's
 * algorithms are rebuilt and linked to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO;

using FenbeVel;
using CommonInterface;
using ObdeVio;
namespace Algorithm
{
    /// <summary>
    /// SoundCoeffientView.xaml 的交互逻辑
    /// </summary>
    public partial class SoundCoeffientView : UserControl
    {
        /// <summary>
        /// The group being edited; it is set by Init to the first group of this module type, and
        /// nearly every handler reads or writes its m_Param.
        /// </summary>
        private SoundCoefficientGroup m_Group = null;
        /// <summary>
        /// Holds the groups; the constructor assigns it the AnalysisAcoustics it is given, and it
        /// is used to find, create and delete the group and to query input signal types.
        /// </summary>
        private Analysis m_Analysis = null;
        /// <summary>
        /// Center-frequency tables indexed by the value of GetOctaveType: entry 0 is the octave
        /// list and entry 1 the third-octave list. Init refills it each time.
        /// </summary>
        private List<double[]> ls = new List<double[]>();

        private IProject project;
        /// <summary>
        /// InitializeComponent must run before Init because Init reads and sets the named controls.
        /// </summary>
        public SoundCoeffientView(AnalysisAcoustics analysis, ILookupSignal lookSignal, IProject project)
        {
            InitializeComponent();
            m_Analysis = analysis;
            this.project = project;
            Init();
        }

        /// <summary>
        /// Creates the group and then reruns Init, which finds the new group and fills the controls
        /// from its parameters.
        /// </summary>
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            m_Analysis.CreateGroup((int)MODULE_TYPE.ALGORITHM_COLOR_GROUP);
            Init();
        }

        /// <summary>
        /// Only the first group found is deleted, after its algorithms are removed. The panel is
        /// reset even when no group was found.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            List<Group> lst = m_Analysis.FindGroup((int)MODULE_TYPE.ALGORITHM_COLOR_GROUP);
            if (lst != null && lst.Count > 0)
            {
                Group group = lst[0];
                group.DeleteAllAlgorithm();
                m_Analysis.DelGroup(group);
            }
            scView.Visibility = Visibility.Hidden;
            btnCreate.IsEnabled = true;
            btnDelete.IsEnabled = false;
            // Detaches the control handlers, so later edits to the hidden controls no longer reach
            // the group.
            Delete();

        }

        /// <summary>
        /// Builds the panel from the current project state. It stops early, leaving
        /// ProjectValidation's message shown, when there is no open project or no runs.
        /// </summary>
        private void Init()
        {
            if (!ProjectValidation())
                return;

            // Cleared first so repeated calls do not add the two tables again and move their
            // indexes.
            ls.Clear();
            ls.Add(ConstOctaveDefine.m_dbShowOctaveCenterFreq);
            ls.Add(ConstOctaveDefine.m_dbThirdShowOctaveCenterFreq);

            // Both buttons start off and the view starts hidden; exactly one branch below turns on
            // Create (no group) or Delete plus the view (group found).
            btnCreate.IsEnabled = false;
            btnDelete.IsEnabled = false;
            scView.Visibility = Visibility.Hidden;
            List<Group> lst = m_Analysis.FindGroup((int)MODULE_TYPE.ALGORITHM_COLOR_GROUP);
            if (lst == null || lst.Count == 0)
            {
                btnCreate.IsEnabled = true;
                return;
            }
            btnDelete.IsEnabled = true;
            scView.Visibility = Visibility.Visible;
            // The 'as' cast gives null if the found group is not a SoundCoefficientGroup;
            // InitControlValue reads m_Group straight away.
            m_Group = lst[0] as SoundCoefficientGroup;

            // InitControlValue ends by calling AddEvent, so none of the assignments it makes
            // trigger the change handlers.
            InitControlValue(m_Group.m_Param);

        }

        /// <summary>
        /// Copies the parameters into the controls, sets which controls are enabled for the check
        /// type, loads the signal lists and restores the saved selections. Handlers are attached at
        /// the end so that these assignments do not write back into the group.
        /// </summary>
        private void InitControlValue(SoundCoefficientParam param)
        {
            #region        初始化界面时赋值
            //倍频程
            cbbOctType.ItemsSource = param.OctaveTypes;
            //分析块
            cbbAnalysisBlockSize.ItemsSource = param.AvaliableAnalysisCount;
            //窗函数类型
            cbbWinType.ItemsSource = param.AvaliableFFTWindows;
            //平均类型
            cbbAvgType.ItemsSource = param.AverageModes;

            tbBaseSoundPress.Text = param.m_fltBaseSoundPress.ToString();
            tbHumidity.Text = param.m_fltHumidity.ToString();
            tbEnvironmentTemperature.Text = param.m_fltEnviroTemperature.ToString();
            tbEnvironmentPressure.Text = param.m_dbEnviroPressure.ToString();
            tbMicrophonePosition.Text = param.m_MicrophonePosition.ToString();
            tbMicrophoneDistance.Text = param.m_MicrophoneDistance.ToString();
            cbbAnalysisBlockSize.SelectedValue = param.m_AnalysisBlockSize;
            // The window combo's index is taken to equal the integer value of m_WinType.
            cbbWinType.SelectedIndex = (int)param.m_WinType;
            //平均类型选线性
            cbbAvgType.SelectedIndex = 0;
            //开始频率;
            cbbStartFreq.SelectedValue = param.m_StartFreq;
            //结束频率;
            cbbEndFreq.SelectedValue = param.m_EndFreq;
            //变换类型
            switch (param.m_TransType)
            {
                // Maps the stored TRANS_TYPE to the combo index 0, 1 or 2; any other value leaves
                // the combo's selection as it is. cbTransType_SelectionChanged reads the value
                // back from the item's Tag, not from the index.
                case (int)TRANS_TYPE.SelfPowerSpectrum:
                    cbTransType.SelectedIndex = 0;
                    break;
                case (int)TRANS_TYPE.FrequencyResponse:
                    cbTransType.SelectedIndex = 1;
                    break;
                case (int)TRANS_TYPE.CrossPowerSpectrum:
                    cbTransType.SelectedIndex = 2;
                    break;
            }
            //标定方式
            cbbPreSignal1.IsEnabled = false;
            cbbPreSignal2.IsEnabled = false;
            cbbAfterSignal1.IsEnabled = false;
            cbbAfterSignal2.IsEnabled = false;

            // Check type 0 replaces hc with a unit response of block-size length; types 1 and 2
            // leave the group's hc data as stored.
            fcomplex[] hc = null;
            float[] hcFre = null;
            switch (param.m_CheckType)
            {
                case 0:
                    rbChecktype0.IsChecked = true;
                    SetUnCheckHcInfo(ref hc);
                    m_Group.SetHcInfo(hc, hcFre);
                    btnCal.IsEnabled = false;
                    btnImport.IsEnabled = false;
                    break;
                // Check type 1 turns on the four signal pickers and the Calculate button; type 2
                // turns on only Import.
                case 1:
                    rbChecktype1.IsChecked = true;
                    cbbPreSignal1.IsEnabled = true;
                    cbbPreSignal2.IsEnabled = true;
                    cbbAfterSignal1.IsEnabled = true;
                    cbbAfterSignal2.IsEnabled = true;
                    btnCal.IsEnabled = true;
                    btnImport.IsEnabled = false;
                    break;
                case 2:
                    rbChecktype2.IsChecked = true;
                    btnCal.IsEnabled = false;
                    btnImport.IsEnabled = true;
                    break;
            }

            // The lists must be rebuilt before they are bound and before the saved selections are
            // restored, since those selections are picked from these lists.
            FindAllSignals();
            cbbPreSignal1.ItemsSource = SoundCoefficientParam.InputSignals;
            cbbPreSignal2.ItemsSource = SoundCoefficientParam.InputSignals;
            cbbAfterSignal1.ItemsSource = SoundCoefficientParam.InputSignals;
            cbbAfterSignal2.ItemsSource = SoundCoefficientParam.InputSignals;
            cbbNowSignal1.ItemsSource = SoundCoefficientParam.InputActiveSignals;
            cbbNowSignal2.ItemsSource = SoundCoefficientParam.InputActiveSignals;
            // Saved signals are restored only when set, so a null value keeps the combo empty
            // instead of choosing an item.
            if (m_Group.m_Param.m_PreSignal1 != null)
            {
                cbbPreSignal1.SelectedItem = m_Group.m_Param.m_PreSignal1;
            }
            if (m_Group.m_Param.m_PreSignal2 != null)
            {
                cbbPreSignal2.SelectedItem = m_Group.m_Param.m_PreSignal2;
            }
            if (m_Group.m_Param.m_AfterSignal1 != null)
            {
                cbbAfterSignal1.SelectedItem = m_Group.m_Param.m_AfterSignal1;
            }
            if (m_Group.m_Param.m_AfterSignal2 != null)
            {
                cbbAfterSignal2.SelectedItem = m_Group.m_Param.m_AfterSignal2;
            }

            // The group's current source signals are shown in the two current-signal combos and
            // stored back into the group, element 0 in the first and element 1 in the second.
            List<Signal> lstSignal = m_Group.GetSourceList();
            if (lstSignal.Count > 0)
            {
                cbbNowSignal1.SelectedItem = lstSignal[0];
                cbbNowSignal2.SelectedItem = lstSignal[1];
                m_Group.SetNowSignal1(lstSignal[0]);
                m_Group.SetNowSignal2(lstSignal[1]);
            }
            AddEvent();
            // Run after AddEvent. ReInitOctave detaches and reattaches its own three octave
            // handlers, so the frequency lists are rebuilt without firing them.
            ReInitOctave();
            #endregion


        }

        /// <summary>
        /// 找出所有信号
        /// </summary>
        private void FindAllSignals()
        {
            // The two lists are static on SoundCoefficientParam, so each panel shares them. They
            // are created once and emptied on later calls, so earlier results do not build up.
            if (SoundCoefficientParam.InputSignals == null)
            {
                SoundCoefficientParam.InputSignals = new List<SoundRunChannel>();
            }
            else
            {
                SoundCoefficientParam.InputSignals.Clear();
            }
            if (SoundCoefficientParam.InputActiveSignals == null)
            {
                SoundCoefficientParam.InputActiveSignals = new List<Signal>();
            }
            else
            {
                SoundCoefficientParam.InputActiveSignals.Clear();
            }


            // If no run is marked active, this freshly built RunInfo stays in use for the
            // sample-rate checks and lookups below.
            RunInfo activeRunInfo = new RunInfo();

            GetActiveRunInfo(project, ref activeRunInfo);//找到当前活动实例


            List<RunInfo> allRunInfo = project.GetRunInfo();

            List<Signal> AllSignal = new List<Signal>();

            // The signal types accepted as inputs by this module's algorithms; FindSignal keeps
            // only signals of these types.
            List<int> signalTypes = m_Analysis.m_AlgorithmQuery.GetGroupInputSignalType((int)MODULE_TYPE.ALGORITHM_COLOR_GROUP, 0);
            //更新上面两个集合的一些数据
            foreach (RunInfo p in allRunInfo)
            {
                //只取与活动实例采样频率相同的实例
                if (project.GetSampleFreq(activeRunInfo.RunSerialNumber) != project.GetSampleFreq(p.RunSerialNumber))
                {
                    continue;
                }
                else
                {
                    // Only runs whose sample frequency equals the active run's get here; each adds
                    // one SoundRunChannel per matching signal.
                    AllSignal.Clear();
                    ILookupSignal lookupSignal = project.GetRunLookupSignal(p.RunSerialNumber);
                    if (lookupSignal != null)
                    {
                        //根据信号类型查出所以是方法的输入类型的信号

                        lookupSignal.FindSignal(signalTypes, ref AllSignal, true, false);
                        //将信号分为通道，显示
                        foreach (Signal q in AllSignal)
                        {
                            SoundRunChannel tempChannel = new SoundRunChannel();

                            tempChannel.CurrentSignal = q;
                            // The display text is the run name and the signal name joined by '-',
                            // for example "Run1-Mic2". GetChannelLst compares these strings and
                            // TestName to tell channels and runs apart.
                            tempChannel.DisplayName = string.Format("{0}-{1}", p.Name, q.GetName());
                            tempChannel.TestName = p.Name;

                            if (!SoundCoefficientParam.InputSignals.Contains(tempChannel))
                            {
                                SoundCoefficientParam.InputSignals.Add(tempChannel);
                            }
                        }
                    }
                }
            }


            //第二个组合控件更新数据
            {
                // The current-signal list draws only on the active run's signals, with no run name
                // attached.
                ILookupSignal lookupSignal = project.GetRunLookupSignal(activeRunInfo.RunSerialNumber);

                lookupSignal.FindSignal(signalTypes, ref AllSignal, true, false);

                foreach (Signal q in AllSignal)
                {
                    if (!SoundCoefficientParam.InputActiveSignals.Contains(q))
                    {
                        SoundCoefficientParam.InputActiveSignals.Add(q);
                    }
                }

            }


        }

        /// <summary>
        /// 得到活动实例
        /// </summary>
        private void GetActiveRunInfo(IProject project, ref RunInfo actInfo)
        {
            // Every run is checked; if several are active the last one wins, and if none is active
            // actInfo is left as the caller passed it.
            List<RunInfo> allRunInfo = project.GetRunInfo();

            foreach (RunInfo runInfo in allRunInfo)
            {
                if (runInfo.Active)
                {
                    actInfo = runInfo;
                }
            }
        }

        /// <summary>
        /// 工程验证
        /// </summary>
        private bool ProjectValidation()
        {
            // Returns true only when a project is open and has at least one run. On failure it
            // shows the localized error text and disables Calculate, Create and Delete. On success
            // it enables Create and hides the message, and Init then sets the final button states.
            bool isResult = false;
            if (!project.IsOpenProject() || project.GetRunInfo() == null || project.GetRunInfo().Count == 0)
            {
                txtMsg.Text = ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_PROJECT_ERROR);
            }
            else if (project.GetRunInfo() == null || project.GetRunInfo().Count == 0)
            {
                txtMsg.Text = ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_INSTANCE_ERROR);
            }
            else
            {
                isResult = true;
            }
            if (!isResult)
            {
                btnCal.IsEnabled = false;
                btnCreate.IsEnabled = false;
                btnDelete.IsEnabled = false;
                txtMsg.Visibility = Visibility.Visible;
            }
            else
            {

                btnCal.IsEnabled = false;
                btnCreate.IsEnabled = true;
                btnDelete.IsEnabled = false;
                txtMsg.Visibility = Visibility.Hidden;
            }
            return isResult;

        }

        /// <summary>
        /// Handler cleanup for a deleted group; the control values stay as they are.
        /// </summary>
        private void Delete()
        {
            RemoveEvent();
        }

        /// <summary>
        /// Fits the octave controls to the group's stored octave type and start and end indexes. It
        /// detaches the three octave handlers first so that rebuilding the lists and setting
        /// indexes does not re-enter the octave and frequency handlers, and reattaches them
        /// afterwards.
        /// </summary>
        private void ReInitOctave()
        {
            RemoveOctaveEvent();
            if (m_Group.m_Param.m_OctaveType != OCTAVE_TYPE.OCTAVE_INVALID_PARAM)
            {
                cbbStartFreq.IsEnabled = true;
                cbbEndFreq.IsEnabled = true;
            }
            else
            {
                cbbStartFreq.IsEnabled = false;
                cbbEndFreq.IsEnabled = false;
            }
            // Reverse of the mapping in cbbOctType_SelectionChanged: invalid is 0, octave 1 and
            // third-octave 2.
            switch (m_Group.m_Param.m_OctaveType)
            {
                case OCTAVE_TYPE.OCTAVE_INVALID_PARAM:
                    cbbOctType.SelectedIndex = 0;
                    break;
                case OCTAVE_TYPE.OCTAVE:
                    cbbOctType.SelectedIndex = 1;
                    break;
                case OCTAVE_TYPE.OCTAVE_THIRD:
                    cbbOctType.SelectedIndex = 2;
                    break;

            }
            // For example, a third-octave type that returns 1 fills both combos from ls[1]; -1
            // leaves the frequency lists as they are.
            int type = (int)m_Group.GetOctaveType();
            int low = m_Group.m_Param.m_OctaveLowIndex;
            int high = m_Group.m_Param.m_OctaveHighIndex;
            if (type != -1)
            {
                cbbStartFreq.Items.Clear();
                cbbStartFreq.Items.SetRange(ls[type], 0, ls[type].Length);
                // The stored indexes select into the newly filled list, so after a type change
                // they index the other table.
                cbbStartFreq.SelectedIndex = low;
                cbbEndFreq.Items.Clear();
                cbbEndFreq.Items.SetRange(ls[type], 0, ls[type].Length);
                cbbEndFreq.SelectedIndex = high;
            }

            AddOctaveEvent();
            // Writes the indexes back into the group after the handlers are reattached, keeping
            // the group's indexes equal to what the combos show.
            m_Group.SetStartFreqIndex(low);
            m_Group.SetEndFreqIndex(high);
        }

        /// <summary>
        /// Called only by ReInitOctave and paired with RemoveOctaveEvent; RemoveEvent also detaches
        /// these three.
        /// </summary>
        private void AddOctaveEvent()
        {
            cbbOctType.SelectionChanged += new SelectionChangedEventHandler(cbbOctType_SelectionChanged);
            cbbStartFreq.SelectionChanged += new SelectionChangedEventHandler(cbbStartFreq_SelectionChanged);
            cbbEndFreq.SelectionChanged += new SelectionChangedEventHandler(cbbEndFreq_SelectionChanged);
        }
        private void RemoveOctaveEvent()
        {
            cbbOctType.SelectionChanged -= new SelectionChangedEventHandler(cbbOctType_SelectionChanged);
            cbbStartFreq.SelectionChanged -= new SelectionChangedEventHandler(cbbStartFreq_SelectionChanged);
            cbbEndFreq.SelectionChanged -= new SelectionChangedEventHandler(cbbEndFreq_SelectionChanged);
        }


        /// <summary>
        /// Attaches the handlers for every editable control except the octave combos, which
        /// AddOctaveEvent manages. RemoveEvent undoes it.
        /// </summary>
        private void AddEvent()
        {
            tbBaseSoundPress.LostFocus += new RoutedEventHandler(tbBaseSoundPress_LostFocus);
            tbBaseSoundPress.KeyDown += new KeyEventHandler(tbBaseSoundPress_KeyDown);
            tbHumidity.LostFocus += new RoutedEventHandler(tbHumidity_LostFocus);
            tbHumidity.KeyDown += new KeyEventHandler(tbHumidity_KeyDown);
            tbEnvironmentTemperature.LostFocus += new RoutedEventHandler(tbEnvironmentTemperature_LostFocus);
            tbEnvironmentTemperature.KeyDown += new KeyEventHandler(tbEnvironmentTemperature_KeyDown);
            tbEnvironmentPressure.LostFocus += new RoutedEventHandler(tbEnvironmentPressure_LostFocus);
            tbEnvironmentPressure.KeyDown += new KeyEventHandler(tbEnvironmentPressure_KeyDown);
            tbMicrophonePosition.LostFocus += new RoutedEventHandler(tbMicrophonePosition_LostFocus);
            tbMicrophonePosition.KeyDown += new KeyEventHandler(tbMicrophonePosition_KeyDown);
            tbMicrophoneDistance.LostFocus += new RoutedEventHandler(tbMicrophoneDistance_LostFocus);
            tbMicrophoneDistance.KeyDown += new KeyEventHandler(tbMicrophoneDistance_KeyDown);
            cbbAnalysisBlockSize.SelectionChanged += new SelectionChangedEventHandler(cbbAnalysisBlockSize_SelectionChanged);
            cbbWinType.SelectionChanged += new SelectionChangedEventHandler(cbbWinType_SelectionChanged);
            cbbAvgType.SelectionChanged += new SelectionChangedEventHandler(cbbAvgType_SelectionChanged);


            cbTransType.SelectionChanged += new SelectionChangedEventHandler(cbTransType_SelectionChanged);
            rbChecktype0.Checked += new RoutedEventHandler(rbChecktype_Checked);
            rbChecktype1.Checked += new RoutedEventHandler(rbChecktype_Checked);
            rbChecktype2.Checked += new RoutedEventHandler(rbChecktype_Checked);
            cbbPreSignal1.SelectionChanged += new SelectionChangedEventHandler(cbbPreSignal1_SelectionChanged);
            cbbPreSignal2.SelectionChanged += new SelectionChangedEventHandler(cbbPreSignal2_SelectionChanged);
            cbbAfterSignal1.SelectionChanged += new SelectionChangedEventHandler(cbbAfterSignal1_SelectionChanged);
            cbbAfterSignal2.SelectionChanged += new SelectionChangedEventHandler(cbbAfterSignal2_SelectionChanged);
            btnImport.Click += new RoutedEventHandler(btnImport_Click);
            btnCal.Click += new RoutedEventHandler(btnCal_Click);
            cbbNowSignal1.SelectionChanged += new SelectionChangedEventHandler(cbbNowSignal1_SelectionChanged);
            cbbNowSignal2.SelectionChanged += new SelectionChangedEventHandler(cbbNowSignal2_SelectionChanged);


        }

        private void RemoveEvent()
        {
            tbBaseSoundPress.LostFocus -= new RoutedEventHandler(tbBaseSoundPress_LostFocus);
            tbBaseSoundPress.KeyDown -= new KeyEventHandler(tbBaseSoundPress_KeyDown);
            tbHumidity.LostFocus -= new RoutedEventHandler(tbHumidity_LostFocus);
            tbHumidity.KeyDown -= new KeyEventHandler(tbHumidity_KeyDown);
            tbEnvironmentTemperature.LostFocus -= new RoutedEventHandler(tbEnvironmentTemperature_LostFocus);
            tbEnvironmentTemperature.KeyDown -= new KeyEventHandler(tbEnvironmentTemperature_KeyDown);
            tbEnvironmentPressure.LostFocus -= new RoutedEventHandler(tbEnvironmentPressure_LostFocus);
            tbEnvironmentPressure.KeyDown -= new KeyEventHandler(tbEnvironmentPressure_KeyDown);
            tbMicrophonePosition.LostFocus -= new RoutedEventHandler(tbMicrophonePosition_LostFocus);
            tbMicrophonePosition.KeyDown -= new KeyEventHandler(tbMicrophonePosition_KeyDown);
            tbMicrophoneDistance.LostFocus -= new RoutedEventHandler(tbMicrophoneDistance_LostFocus);
            tbMicrophoneDistance.KeyDown -= new KeyEventHandler(tbMicrophoneDistance_KeyDown);
            cbbOctType.SelectionChanged -= new SelectionChangedEventHandler(cbbOctType_SelectionChanged);
            cbbAnalysisBlockSize.SelectionChanged -= new SelectionChangedEventHandler(cbbAnalysisBlockSize_SelectionChanged);
            cbbWinType.SelectionChanged -= new SelectionChangedEventHandler(cbbWinType_SelectionChanged);
            cbbAvgType.SelectionChanged -= new SelectionChangedEventHandler(cbbAvgType_SelectionChanged);
            cbbStartFreq.SelectionChanged -= new SelectionChangedEventHandler(cbbStartFreq_SelectionChanged);
            cbbEndFreq.SelectionChanged -= new SelectionChangedEventHandler(cbbEndFreq_SelectionChanged);


            cbTransType.SelectionChanged -= new SelectionChangedEventHandler(cbTransType_SelectionChanged);
            rbChecktype0.Checked -= new RoutedEventHandler(rbChecktype_Checked);
            rbChecktype1.Checked -= new RoutedEventHandler(rbChecktype_Checked);
            rbChecktype2.Checked -= new RoutedEventHandler(rbChecktype_Checked);
            cbbPreSignal1.SelectionChanged -= new SelectionChangedEventHandler(cbbPreSignal1_SelectionChanged);
            cbbPreSignal2.SelectionChanged -= new SelectionChangedEventHandler(cbbPreSignal2_SelectionChanged);
            cbbAfterSignal1.SelectionChanged -= new SelectionChangedEventHandler(cbbAfterSignal1_SelectionChanged);
            cbbAfterSignal2.SelectionChanged -= new SelectionChangedEventHandler(cbbAfterSignal2_SelectionChanged);
            btnImport.Click -= new RoutedEventHandler(btnImport_Click);
            btnCal.Click -= new RoutedEventHandler(btnCal_Click);
            cbbNowSignal1.SelectionChanged -= new SelectionChangedEventHandler(cbbNowSignal1_SelectionChanged);
            cbbNowSignal2.SelectionChanged -= new SelectionChangedEventHandler(cbbNowSignal2_SelectionChanged);
        }


        /// <summary>
        /// Enter applies the value at once by running the same code as leaving the box; other keys
        /// do nothing here.
        /// </summary>
        private void tbBaseSoundPress_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            tbBaseSoundPress_LostFocus(sender, e);
        }

        /// <summary>
        /// 基准声压
        /// </summary>
        private void tbBaseSoundPress_LostFocus(object sender, RoutedEventArgs e)
        {
            //输入的值不是数字
            if (System.Windows.Controls.Validation.GetErrors(sender as System.Windows.Controls.TextBox).Count > 0)
                return;

            // An unchanged value is not sent to the group again. The comparison is on strings in
            // the current culture's number format.
            if (tbBaseSoundPress.Text == m_Group.m_Param.m_fltBaseSoundPress.ToString())
                return;
            m_Group.SetSoundPressureValue(float.Parse(tbBaseSoundPress.Text));
        }

        private void tbHumidity_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != System.Windows.Input.Key.Return)
                return;
            tbHumidity_LostFocus(sender, e);
        }

        /// <summary>
        /// 湿度
        /// </summary>
        private void tbHumidity_LostFocus(object sender, RoutedEventArgs e)
        {
            //输入的值不是数字
            if (System.Windows.Controls.Validation.GetErrors(sender as System.Windows.Controls.TextBox).Count > 0)
                return;
            // Same guards as base sound pressure. The value is then rounded to one decimal and
            // written back to the box before it is stored, so "45.26" shows and stores 45.3.
            if (tbHumidity.Text == m_Group.m_Param.m_fltHumidity.ToString())
                return;
            tbHumidity.Text = Math.Round(float.Parse(tbHumidity.Text), 1).ToString();
            m_Group.SetHumidity(float.Parse(tbHumidity.Text));
        }

        private void tbEnvironmentTemperature_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            tbEnvironmentTemperature_LostFocus(sender, e);
        }

        /// <summary>
        /// 环境温度
        /// </summary>
        private void tbEnvironmentTemperature_LostFocus(object sender, RoutedEventArgs e)
        {
            //输入的值不是数字
            if (System.Windows.Controls.Validation.GetErrors(sender as System.Windows.Controls.TextBox).Count > 0)
                return;
            // Same guards, then rounded to one decimal: "21.04" becomes 21 and the box shows "21".
            if (tbEnvironmentTemperature.Text == m_Group.m_Param.m_fltEnviroTemperature.ToString())
                return;
            tbEnvironmentTemperature.Text = Math.Round(float.Parse(tbEnvironmentTemperature.Text), 1).ToString();
            m_Group.SetEnviroTemperature(float.Parse(tbEnvironmentTemperature.Text));
        }

        private void tbEnvironmentPressure_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            tbEnvironmentPressure_LostFocus(sender, e);
        }

        /// <summary>
        /// 环境压强
        /// </summary>
        private void tbEnvironmentPressure_LostFocus(object sender, RoutedEventArgs e)
        {
            if (System.Windows.Controls.Validation.GetErrors(sender as System.Windows.Controls.TextBox).Count > 0)
                return;
            // Same guards as the other boxes; pressure is stored as a double with no rounding.
            if (tbEnvironmentPressure.Text == m_Group.m_Param.m_dbEnviroPressure.ToString())
                return;
            m_Group.SetEnviroPressure(System.Convert.ToDouble(tbEnvironmentPressure.Text.ToString()));
        }

        private void tbMicrophonePosition_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            tbMicrophonePosition_LostFocus(sender, e);
        }

        /// <summary>
        /// 话筒位置
        /// </summary>
        private void tbMicrophonePosition_LostFocus(object sender, RoutedEventArgs e)
        {
            if (System.Windows.Controls.Validation.GetErrors(sender as System.Windows.Controls.TextBox).Count > 0)
                return;

            // Same guards, then rounded to one decimal before storing.
            if (tbMicrophonePosition.Text == m_Group.m_Param.m_MicrophonePosition.ToString())
                return;
            tbMicrophonePosition.Text = Math.Round(float.Parse(tbMicrophonePosition.Text), 1).ToString();
            m_Group.SetMicrophonePosition(float.Parse(tbMicrophonePosition.Text));
        }

        private void tbMicrophoneDistance_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            tbMicrophoneDistance_LostFocus(sender, e);
        }

        /// <summary>
        /// 话筒距离
        /// </summary>
        private void tbMicrophoneDistance_LostFocus(object sender, RoutedEventArgs e)
        {
            if (System.Windows.Controls.Validation.GetErrors(sender as System.Windows.Controls.TextBox).Count > 0)
                return;
            // Same guards, then rounded to one decimal before storing.
            if (tbMicrophoneDistance.Text == m_Group.m_Param.m_MicrophoneDistance.ToString())
                return;
            tbMicrophoneDistance.Text = Math.Round(float.Parse(tbMicrophoneDistance.Text), 1).ToString();
            m_Group.SetMicrophoneDistance(float.Parse(tbMicrophoneDistance.Text));
        }

        /// <summary>
        /// 倍频程类型;
        /// </summary>
        private void cbbOctType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index outside 0–2 falls through as the invalid type, which disables the frequency
            // range.
            OCTAVE_TYPE octaveType = OCTAVE_TYPE.OCTAVE_INVALID_PARAM;
            switch (cbbOctType.SelectedIndex)
            {
                case 0:
                    octaveType = OCTAVE_TYPE.OCTAVE_INVALID_PARAM;
                    cbbStartFreq.IsEnabled = false;
                    cbbEndFreq.IsEnabled = false;

                    break;
                case 1:
                    octaveType = OCTAVE_TYPE.OCTAVE;
                    cbbStartFreq.IsEnabled = true;
                    cbbEndFreq.IsEnabled = true;
                    break;
                case 2:
                    octaveType = OCTAVE_TYPE.OCTAVE_THIRD;
                    cbbStartFreq.IsEnabled = true;
                    cbbEndFreq.IsEnabled = true;
                    break;
            }
            m_Group.SetOctType(octaveType);
            // Rebuilds the frequency lists for the new type, keeping the stored start and end
            // indexes.
            ReInitOctave();
        }
        /// <summary>
        /// 分析块改变时清空标定信息
        /// </summary>
        private void cbbAnalysisBlockSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new block size makes existing hc arrays the wrong length, so the calibration data
            // is cleared; cbbNowSignal handlers then refuse a selection while the check type is
            // not 0.
            m_Group.SetAnalysisBlockSize((int)cbbAnalysisBlockSize.SelectedItem);
            fcomplex[] hcYdata = null;
            float[] hcFre = null;
            m_Group.SetHcInfo(hcYdata, hcFre);

        }
        /// <summary>
        /// 窗函数类型
        /// </summary>
        private void cbbWinType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Matches the localized item text; any other window name leaves the group's window
            // type unchanged.
            if (cbbWinType.SelectedValue.ToString() == ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_WINDOW_RECTANGLE))
            {
                m_Group.SetWindowType(WIN_TYPE.WINDOW_RECTANGLE);
            }
            else if (cbbWinType.SelectedValue.ToString() == ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_WINDOW_HANNING))
            {
                m_Group.SetWindowType(WIN_TYPE.WINDOW_HANNING);
            }
        }

        /// <summary>
        /// 设置平均类型;
        /// </summary>
        private void cbbAvgType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the linear average is recognized; any other item leaves the group's average
            // type as it is.
            if (cbbAvgType.SelectedItem.ToString() == ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_AVE_LINEAR))
            {
                m_Group.SetAvgType(AVERAGE_TYPE.AVERAGE_LINEAR);
            }
        }
        /// <summary>
        /// 开始频率;
        /// </summary>
        private void cbbStartFreq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rejects a start frequency above the chosen end frequency, for example start 2000
            // with end 1000. It shows a message and returns before storing, so the group keeps its
            // earlier start.
            string currentStr = cbbStartFreq.SelectedItem.ToString();
            if (cbbEndFreq.SelectedItem != null)
            {
                string endStr = cbbEndFreq.SelectedItem.ToString();
                if (float.Parse(endStr) < float.Parse(currentStr))
                {
                    MessageBox.Show(ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_START_END_FREQ_INVALID));
                    return;
                }
            }
            // Both the frequency value and its list index are stored; ReInitOctave reselects the
            // combos from the stored indexes.
            m_Group.SetStartFreq(float.Parse(currentStr));
            m_Group.SetStartFreqIndex(cbbStartFreq.SelectedIndex);
            ReInitOctave();

        }
        /// <summary>
        /// 结束频率;
        /// </summary>
        private void cbbEndFreq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Mirror of the start-frequency check: an end below the selected start is reported and
            // not stored.
            string currentStr = cbbEndFreq.SelectedItem.ToString();
            if (cbbStartFreq.SelectedItem != null)
            {
                string startStr = cbbStartFreq.SelectedItem.ToString();
                if (float.Parse(currentStr) < float.Parse(startStr))
                {
                    MessageBox.Show(ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_START_END_FREQ_INVALID));
                    return;
                }

            }
            m_Group.SetEndFreq(float.Parse(currentStr));
            m_Group.SetEndFreqIndex(cbbEndFreq.SelectedIndex);
            ReInitOctave();
        }
        /// <summary>
        /// 变换类型;
        /// </summary>
        private void cbTransType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected; the guard keeps the cast and the Tag
            // read from running then.
            if (cbTransType.SelectedIndex != -1)
            {
                ComboBoxItem cmbTemp = cbTransType.SelectedItem as ComboBoxItem;
                // The transform type comes from the selected item's Tag, parsed to an int.
                m_Group.SetTransType(ObdeVio.ExtFun.ToInt(cmbTemp.Tag.ToString()));
            }

        }

        /// <summary>
        /// Shared by the three check-type radio buttons, told apart by their Tag (0, 1 or 2). Each
        /// change resets the hc data: a unit response for 0 and null for 1 and 2, until Calculate
        /// or Import supplies new data.
        /// </summary>
        private void rbChecktype_Checked(object sender, RoutedEventArgs e)
        {
            cbbPreSignal1.IsEnabled = false;
            cbbPreSignal2.IsEnabled = false;
            cbbAfterSignal1.IsEnabled = false;
            cbbAfterSignal2.IsEnabled = false;
            // Block size is editable again for types 0 and 1; type 2 locks it because an imported
            // file sets the block size.
            cbbAnalysisBlockSize.IsEnabled = true;


            fcomplex[] hcYdata = null;
            float[] hcFre = null;
            switch (ExtFun.ToInt((sender as RadioButton).Tag.ToString()))
            {
                case 0:
                    btnCal.IsEnabled = false;
                    btnImport.IsEnabled = false;
                    SetUnCheckHcInfo(ref hcYdata);
                    break;
                case 1:
                    cbbPreSignal1.IsEnabled = true;
                    cbbPreSignal2.IsEnabled = true;
                    cbbAfterSignal1.IsEnabled = true;
                    cbbAfterSignal2.IsEnabled = true;
                    btnCal.IsEnabled = true;
                    btnImport.IsEnabled = false;
                    break;
                case 2:
                    btnCal.IsEnabled = false;
                    btnImport.IsEnabled = true;
                    cbbAnalysisBlockSize.IsEnabled = false;
                    break;
            }
            // The check type is stored before the hc data, and both come from the same Tag value.
            m_Group.SetCheckType(ExtFun.ToInt((sender as RadioButton).Tag.ToString()));
            m_Group.SetHcInfo(hcYdata, hcFre);
        }

        /// <summary>
        /// Builds a flat response of block-size length with every element 1 + 0i; for a block size
        /// of 1024 that is 1024 identical entries.
        /// </summary>
        private void SetUnCheckHcInfo(ref fcomplex[] hcYdata)
        {
            hcYdata = new fcomplex[m_Group.m_Param.m_AnalysisBlockSize];
            fcomplex fc = new fcomplex();
            fc.re = 1;
            fc.im = 0;
            for (int i = 0; i < hcYdata.Length; i++)
            {
                hcYdata[i] = fc;
            }
        }

        private void cbbPreSignal1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SoundRunChannel signal = cbbPreSignal1.SelectedItem as SoundRunChannel;
            if (signal != null)
                m_Group.SetPreSignal1(signal.CurrentSignal);
        }
        private void cbbPreSignal2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SoundRunChannel signal = cbbPreSignal2.SelectedItem as SoundRunChannel;
            if (signal != null)
                m_Group.SetPreSignal2(signal.CurrentSignal);
        }
        private void cbbAfterSignal1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SoundRunChannel signal = cbbAfterSignal1.SelectedItem as SoundRunChannel;
            if (signal != null)
                m_Group.SetAfterSignal1(signal.CurrentSignal);
        }
        private void cbbAfterSignal2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SoundRunChannel signal = cbbAfterSignal2.SelectedItem as SoundRunChannel;
            if (signal != null)
                m_Group.SetAfterSignal2(signal.CurrentSignal);
        }

        /// <summary>
        /// While the check type is 1 or 2 and no hc data exists, the choice is refused and the
        /// combo is cleared. Setting SelectedIndex to -1 runs this handler again; the index guard
        /// then lets it store a null signal, and CreateAlgorithm does nothing.
        /// </summary>
        private void cbbNowSignal1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_Group.m_Param.m_CheckType != 0 && m_Group.m_Param.m_HcYdata == null && cbbNowSignal1.SelectedIndex != -1)
            {
                //配置标定信息
                MessageBox.Show(ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_UNABLE_CAL_INSTANCE));
                cbbNowSignal1.SelectedIndex = -1;
                return;
            }

            Signal signal = cbbNowSignal1.SelectedItem as Signal;
            // A cleared combo gives null here, and that is stored.
            m_Group.SetNowSignal1(signal);
            CreateAlgorithm();

        }
        /// <summary>
        /// Same rules as cbbNowSignal1_SelectionChanged, applied to the second current signal.
        /// </summary>
        private void cbbNowSignal2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_Group.m_Param.m_CheckType != 0 && m_Group.m_Param.m_HcYdata == null && cbbNowSignal2.SelectedIndex != -1)
            {
                //配置标定信息
                MessageBox.Show(ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_UNABLE_CAL_INSTANCE));

                cbbNowSignal2.SelectedIndex = -1;
                return;
            }
            Signal signal = cbbNowSignal2.SelectedItem as Signal;
            m_Group.SetNowSignal2(signal);
            CreateAlgorithm();
        }

        /// <summary>
        /// Runs only once both current signals are set. It removes every algorithm from the first
        /// group of this module type, then creates one new algorithm and links the two signals in
        /// order (first, second).
        /// </summary>
        private void CreateAlgorithm()
        {
            if (m_Group.m_Param.m_NowSignal1 != null && m_Group.m_Param.m_NowSignal2 != null)
            {
                List<Group> lst = m_Analysis.FindGroup((int)MODULE_TYPE.ALGORITHM_COLOR_GROUP);
                Group group;
                if (lst != null && lst.Count > 0)
                {
                    group = lst[0];
                    group.DeleteAllAlgorithm();
                }
                SoundCoefficientAlgorithm algo = m_Group.CreateSoundCoefficientAlgorithm();
                if (algo != null)
                {
                    Signal[] inputSignal = new Signal[] { m_Group.m_Param.m_NowSignal1, m_Group.m_Param.m_NowSignal2 };
                    algo.LinkSignal(inputSignal);
                }
            }
        }

        /// <summary>
        /// Rebuilds the list of the combo being opened from the other selections. Each pre combo
        /// leaves out channels from the run of the after selections and the reverse, so pre and
        /// after channels come from different runs. Its partner in the same pair limits it to the
        /// partner's run without the partner's own channel. The current-signal combos each leave
        /// out the signal named in the other.
        /// </summary>
        private void SignalsDropDownOpened(object sender, EventArgs e)
        {
            ComboBox cbb = sender as ComboBox;
            if (cbb == null)
                return;
            SoundRunChannel preSignal1 = cbbPreSignal1.SelectedItem as SoundRunChannel;
            SoundRunChannel preSignal2 = cbbPreSignal2.SelectedItem as SoundRunChannel;
            SoundRunChannel afterSignal1 = cbbAfterSignal1.SelectedItem as SoundRunChannel;
            SoundRunChannel afterSignal2 = cbbAfterSignal2.SelectedItem as SoundRunChannel;
            Signal nowSignal1 = cbbNowSignal1.SelectedItem as Signal;
            Signal nowSignal2 = cbbNowSignal2.SelectedItem as Signal;
            List<SoundRunChannel> lstC = new List<SoundRunChannel>();
            // Tells the combos apart by their Name strings, so these cases must match the names
            // given to the controls.
            switch (cbb.Name)
            {
                case "cbbPreSignal1":
                    if (afterSignal1 != null && afterSignal1.CurrentSignal != null)
                    {
                        lstC.Add(afterSignal1);
                    }
                    if (afterSignal2 != null && afterSignal2.CurrentSignal != null)
                    {
                        lstC.Add(afterSignal2);
                    }
                    cbbPreSignal1.ItemsSource = GetChannelLst(preSignal2, lstC);
                    break;
                case "cbbPreSignal2":
                    if (afterSignal1 != null && afterSignal1.CurrentSignal != null)
                    {
                        lstC.Add(afterSignal1);
                    }
                    if (afterSignal2 != null && afterSignal2.CurrentSignal != null)
                    {
                        lstC.Add(afterSignal2);
                    }
                    cbbPreSignal2.ItemsSource = GetChannelLst(preSignal1, lstC);
                    break;
                case "cbbAfterSignal1":
                    if (preSignal1 != null && preSignal1.CurrentSignal != null)
                    {
                        lstC.Add(preSignal1);
                    }
                    if (preSignal2 != null && preSignal2.CurrentSignal != null)
                    {
                        lstC.Add(preSignal2);
                    }
                    cbbAfterSignal1.ItemsSource = GetChannelLst(afterSignal2, lstC);
                    break;
                case "cbbAfterSignal2":
                    if (preSignal1 != null && preSignal1.CurrentSignal != null)
                    {
                        lstC.Add(preSignal1);
                    }
                    if (preSignal2 != null && preSignal2.CurrentSignal != null)
                    {
                        lstC.Add(preSignal2);
                    }
                    cbbAfterSignal2.ItemsSource = GetChannelLst(afterSignal1, lstC);
                    break;
                case "cbbNowSignal1":
                    cbbNowSignal1.ItemsSource = GetNowSignalLst(nowSignal2);
                    break;
                case "cbbNowSignal2":
                    cbbNowSignal2.ItemsSource = GetNowSignalLst(nowSignal1);
                    break;
            }
        }

        /// <summary>
        /// Always starts with a "none" entry whose CurrentSignal is null; choosing it makes the
        /// pre/after handlers skip their setter. A channel is kept when it is not in the run of
        /// difTest[0] (only the first excluded channel is checked) and either the partner has no
        /// signal, or the channel is from the partner's run with a different display name.
        /// </summary>
        private List<SoundRunChannel> GetChannelLst(SoundRunChannel sameTestChn, List<SoundRunChannel> difTest)
        {
            List<SoundRunChannel> lstTemp = new List<SoundRunChannel>();
            lstTemp.Add(new SoundRunChannel() { CurrentSignal = null, DisplayName = ObdeVio.MultiLanguage.GetText((int)LanguageManager.COMMON_NONE) });
            foreach (SoundRunChannel chn in SoundCoefficientParam.InputSignals)
            {
                if (difTest.Count == 0)
                {
                    if (sameTestChn == null || sameTestChn.CurrentSignal == null)
                    {
                        lstTemp.Add(chn);
                    }
                    else if (sameTestChn.DisplayName != chn.DisplayName && sameTestChn.TestName == chn.TestName)
                    {
                        lstTemp.Add(chn);
                    }

                }
                else
                {
                    // For example, with the after selection in run A and the partner pre selection
                    // "B-Mic1", only run-B channels other than "B-Mic1" remain.
                    if (difTest[0].TestName != chn.TestName)
                    {
                        if (sameTestChn == null || sameTestChn.CurrentSignal == null)
                        {
                            lstTemp.Add(chn);
                        }
                        else if (sameTestChn.DisplayName != chn.DisplayName && sameTestChn.TestName == chn.TestName)
                        {
                            lstTemp.Add(chn);
                        }
                    }
                }
            }
            return lstTemp;
        }

        /// <summary>
        /// Leaves out every active-run signal with the same name as the given one; a null signal
        /// keeps them all.
        /// </summary>
        private List<Signal> GetNowSignalLst(Signal signal)
        {
            List<Signal> lstTemp = new List<Signal>();
            foreach (Signal sig in SoundCoefficientParam.InputActiveSignals)
            {
                if (signal == null)
                {
                    lstTemp.Add(sig);
                }
                else
                {
                    if (signal.GetName() != sig.GetName())
                    {
                        lstTemp.Add(sig);
                    }
                }
            }
            return lstTemp;
        }



        /// <summary>
        /// The file must use the layout that btnCal_Click writes; SetHcInfo parses it and checks
        /// its sample rate.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();//选择路径
            openFileDialog.Filter = ObdeVio.MultiLanguage.GetText((int)LanguageManager.COMMON_TXT);
            openFileDialog.Title = ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_SYSTEM_HC_INFO);
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SetHcInfo(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Needs all four pre/after signals. It computes hc data from the group's parameters,
        /// stores it in the group and, when data was produced, writes it to the project folder with
        /// the name "&lt;project&gt;_&lt;active run&gt;_&lt;label&gt;.txt".
        /// </summary>
        private void btnCal_Click(object sender, RoutedEventArgs e)
        {
            if (m_Group.m_Param.m_AfterSignal1 == null || m_Group.m_Param.m_AfterSignal2 == null || m_Group.m_Param.m_PreSignal1 == null || m_Group.m_Param.m_PreSignal2 == null)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_INSTRUMENT_CAL_INFO));
                return;
            }
            HcInfoHelper coefficient = new HcInfoHelper(m_Group.m_Param);
            float[] hcFre = null;
            fcomplex[] hcYdata = null;
            coefficient.CalHcInfo(ref hcYdata, ref hcFre);
            m_Group.SetHcInfo(hcYdata, hcFre);
            RunInfo actInfo = new RunInfo();
            GetActiveRunInfo(project, ref actInfo);//找到当前活动实例
            // An existing file with this name is overwritten, since the StreamWriter opens it for
            // writing from the start.
            string fileName = project.GetProjectName() + "_" + actInfo.Name + "_" + ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_SYSTEM_HC_INFO) + ".txt";
            fileName = Path.Combine(project.GetProjectDir(), fileName);

            if (hcYdata != null)
            {
                StreamWriter sw = new StreamWriter(fileName);
                // Layout: a label line, the sample rate, a label line, the block size, a label
                // line, then one "freq,re,im" row per element. SetHcInfo reads this same order.
                sw.WriteLine(ObdeVio.MultiLanguage.GetText((int)LanguageManager.COMMON_SAMPLING_RATE));
                sw.WriteLine(project.GetSampleFreq(actInfo.RunSerialNumber));
                sw.WriteLine(ObdeVio.MultiLanguage.GetText((int)LanguageManager.COMMON_BLOCK_SIZE));
                sw.WriteLine(m_Group.GetAnalysisBlockSize());
                sw.WriteLine(ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_SYSTEM_HC_INFO));
                // Rows start at index 1, so element 0 of each array is not written; SetHcInfo
                // places row k back at index k + 1.
                for (int i = 1; i < hcYdata.Length; i++)
                {
                    sw.WriteLine(hcFre[i] + "," + hcYdata[i].re + "," + hcYdata[i].im);
                }
                sw.Flush();
                sw.Close();
                sw = null;
                MessageBox.Show(ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_OUTPUT_SUCESS));
            }
        }
        /// <summary>
        /// Block size divided by 2.56, truncated, plus one: 1024 gives 400 + 1 = 401.
        /// </summary>
        private int GetMaxScreenSize()
        {
            return (int)(m_Group.GetAnalysisBlockSize() / 2.56f) + 1;
        }
        /// <summary>
        /// 从文件中获取标定信息
        /// </summary>
        private void SetHcInfo(string fileName)
        {
            RunInfo actInfo = new RunInfo();
            GetActiveRunInfo(project, ref actInfo);//找到当前活动实例
            // Set to false on a sample-rate mismatch; this ends the read loop and skips applying
            // any data.
            bool falg = true;
            StreamReader sr = new StreamReader(fileName);
            string text = sr.ReadLine();
            long count = 0;
            List<float> lstFreInfo = new List<float>();
            List<fcomplex> lstYdata = new List<fcomplex>();
            int ScreenSize = 0;
            while (!string.IsNullOrEmpty(text))
            {
                switch (count)
                {
                    //第二行是采样频率
                    case 1:
                        {
                            // The rate is compared by exact float equality with the project's rate
                            // for the active run.
                            float fSampleFreq = float.Parse(text);
                            if (project.GetSampleFreq(actInfo.RunSerialNumber) != fSampleFreq)
                            {
                                //如果采样频率不相同,那么直接返回，不执行下面的代码
                                MessageBox.Show(ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_SAMPLE_FREQ_DIFFERENT));
                                falg = false;
                            }
                        }
                        break;
                    //第四行是分块数量
                    case 3:
                        ScreenSize = int.Parse(text);
                        break;
                }
                if (!falg)
                    break;
                count++;
                text = sr.ReadLine();
                if (count > 4 && !string.IsNullOrEmpty(text))
                {
                    // Each row needs at least three comma-separated numbers: frequency, real part
                    // and imaginary part.
                    string[] s = text.Split(',');
                    lstFreInfo.Add(float.Parse(s[0]));
                    fcomplex fcTemp = new fcomplex();
                    fcTemp.re = float.Parse(s[1]);
                    fcTemp.im = float.Parse(s[2]);
                    lstYdata.Add(fcTemp);
                }
            }
            // The reader is closed before any UI change, so the file is released even when the
            // sample-rate check fails.
            sr.Close();
            sr.Dispose();
            if (!falg)
                return;
            // The block size read from the file is applied to the combo box first. Its handler
            // sets the group's block size and clears old calibration data, so the arrays below
            // are sized from the file's block size.
            cbbAnalysisBlockSize.SelectedValue = ScreenSize;
            // Sized after the block-size combo is set above, so its handler has already stored the
            // file's block size in the group.
            float[] hcFre = new float[m_Group.GetAnalysisBlockSize()];
            fcomplex[] hcYdata = new fcomplex[m_Group.GetAnalysisBlockSize()];
            // Row k goes to index k + 1 and index 0 keeps its default. With five rows, indexes 1–4
            // receive rows 0–3.
            for (int i = 1; i < lstYdata.Count; i++)
            {
                hcFre[i] = lstFreInfo[i - 1];
                hcYdata[i] = lstYdata[i - 1];
            }
            // Replaces the null hc data that the block-size handler left, so the current-signal
            // combos accept selections again.
            m_Group.SetHcInfo(hcYdata, hcFre);
            MessageBox.Show(ObdeVio.MultiLanguage.GetText((int)LanguageManager.COLOR_SCORE_INPUT_SUCESS));
        }
    }
}
