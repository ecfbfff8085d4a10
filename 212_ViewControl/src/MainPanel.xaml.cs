/*
 * A WPF panel edits and shows the values of one WeaponModel. SetParam stores the model and
 * project, then Init fills the five signal ComboBoxes and all text boxes from the model and
 * attaches the event handlers. User edits are checked one field at a time and written straight
 * into the model. The calculate button validates the model, runs m_WeaponModel.CalData and reloads
 * the boxes, and the output button writes the results into a Word template. Most refreshes detach
 * the handlers first, so that filling controls from the model is never read back as user input.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Windows.Controls;
using FenbeVel;
using ObdeVio;
using System.Windows;
using System.Windows.Input;
using Common;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 系数作图数据管理
    /// </summary>
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// Number of decimal places that accepted integral bounds are rounded to, so 1.23456789 is
        /// stored as 1.234568.
        /// </summary>
        protected const int TIMEDIGITAL_COUNT = 6;
        private IMainController m_MainController = null;
        /// <summary>
        /// Source of the active run. GetAllSignal and Valid treat a null project, or a project with
        /// no active run, as "nothing loaded".
        /// </summary>
        private IProject m_IProject = null;
        /// <summary>
        /// 数据模型
        /// </summary>
        public WeaponModel m_WeaponModel = null;

        public MainPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before the panel is used, because every other method reads m_WeaponModel
        /// without a null check. Init runs at the end, so calling SetParam again with another model
        /// rebinds the whole panel.
        /// </summary>
        public void SetParam(WeaponModel waterGas, IMainController _MainController, IProject project)
        {
            m_WeaponModel = waterGas;
            m_MainController = _MainController;
            m_IProject = project;
            Init();
        }

        public void Init()
        {
            // RemoveEvent runs first so a repeated Init never subscribes a handler twice. It also
            // keeps handlers detached while InitUI sets SelectedItem, so loading the model's own
            // signals does not replace them with new WpfSignal objects.
            RemoveEvent();

            ComboBox cmbVoltageT = cmbVoltage;
            ComboBox cmbCurrentT = cmbCurrent;
            ComboBox cmbBottomT = cmbBottom;
            ComboBox cmbTopT = cmbTop;
            ComboBox cmbGunT = cmbGun;
            // At first all five ComboBoxes share the model's single signal list object. Opening a
            // drop-down later gives that box its own fresh list from GetAllSignal.
            List<Signal> listSource = m_WeaponModel.m_lstSignal;
            IEnumerable itemSource = listSource;
            cmbGunT.ItemsSource = listSource;
            cmbVoltageT.ItemsSource = cmbCurrentT.ItemsSource = cmbBottomT.ItemsSource =
            cmbTopT.ItemsSource = itemSource;

            // Values are copied into the controls before the read-only state is applied and before
            // handlers return, so nothing typed or selected reaches the model during this step.
            InitUI();
            SetControlStatus();

            AddEvent();
        }

        /// <summary>
        /// Copies every model value into its control using ToString in the current culture, which
        /// matches the float.TryParse and double.TryParse calls in the edit handlers. The caller is
        /// expected to have detached the handlers, as Init and CalData do.
        /// </summary>
        public void InitUI()
        {
            // Each selection is the m_Signal held inside the model's WpfSignal for that role.
            // Valid reports an error when any of these five is null.
            cmbVoltage.SelectedItem = m_WeaponModel.m_VoltageSignal.m_Signal;
            cmbCurrent.SelectedItem = m_WeaponModel.m_CurrentSignal.m_Signal;
            cmbBottom.SelectedItem = m_WeaponModel.m_BottomSignal.m_Signal;
            cmbTop.SelectedItem = m_WeaponModel.m_TopSignal.m_Signal;
            cmbGun.SelectedItem = m_WeaponModel.m_GunSignal.m_Signal;
            // Only this text box and the other edited fields below (resistance curvature bounds,
            // gun values, quality, E0 and the integral bounds) have edit handlers. The rest are
            // filled with calculated results.
            tbStartResistanceCurvature.Text = m_WeaponModel.m_fltStartResistanceCurvature.ToString();

            tbStartTime.Text = m_WeaponModel.m_dStartTime.ToString();
            tbStartVoltage.Text = m_WeaponModel.m_fltStartVoltage.ToString();
            tbStartCurrent.Text = m_WeaponModel.m_fltStartCurrent.ToString();
            tbStartBottom.Text = m_WeaponModel.m_fltStartBottom.ToString();
            tbStartTop.Text = m_WeaponModel.m_fltStartTop.ToString();

            tbMaxTime.Text = m_WeaponModel.m_fltMaxTime.ToString();
            tbMaxVoltage.Text = m_WeaponModel.m_fltMaxVoltage.ToString();
            tbMaxCurrent.Text = m_WeaponModel.m_fltMaxCurrent.ToString();
            tbMaxBottom.Text = m_WeaponModel.m_fltMaxPressure.ToString();

            tbEndResistanceCurvatureMax.Text = m_WeaponModel.m_fltEndResistanceCurvatureMax.ToString();
            tbEndResistanceCurvatureMin.Text = m_WeaponModel.m_fltEndResistanceCurvatureMin.ToString();
            tbEndTime.Text = m_WeaponModel.m_dEndTime.ToString();
            tbEndVoltage.Text = m_WeaponModel.m_fltEndVoltage.ToString();
            tbEndCurrent.Text = m_WeaponModel.m_fltEndCurrent.ToString();
            tbEndBottom.Text = m_WeaponModel.m_fltEndBottom.ToString();
            tbEndTop.Text = m_WeaponModel.m_fltEndTop.ToString();

            tbGunValue.Text = m_WeaponModel.m_fltGunValue.ToString();
            tbGunExtValue.Text = m_WeaponModel.m_fltGunExtValue.ToString();
            tbGunTime.Text = m_WeaponModel.m_fltGunTime.ToString();
            tbMaxGun.Text = m_WeaponModel.m_fltMaxGun.ToString();
            tbSpeed.Text = m_WeaponModel.m_fltSpeed.ToString();

            tbQuality.Text = m_WeaponModel.m_fltQuality.ToString();
            tbE0.Text = m_WeaponModel.m_fltE0.ToString();
            tbE1.Text = m_WeaponModel.m_fltE1.ToString();
            tbE2.Text = m_WeaponModel.m_fltE2.ToString();
            tbIntegralDown.Text = m_WeaponModel.m_dIntegralDown.ToString();
            tbIntegralUp.Text = m_WeaponModel.m_dIntegralUp.ToString();

            tbEfficiency1.Text = m_WeaponModel.m_fltEfficiency1.ToString();
            tbEfficiency2.Text = m_WeaponModel.m_fltEfficiency2.ToString();
            tbEfficiency3.Text = m_WeaponModel.m_fltEfficiency3.ToString();
            tbVelocity.Text = m_WeaponModel.m_fltVelocity.ToString();

        }

        private void SetControlStatus()
        {
            // Disables the boxes that only show results of m_WeaponModel.CalData. tbSpeed is
            // disabled too, but ReadSpeed still fills it from a CSV file.
            tbStartTime.IsEnabled = tbStartVoltage.IsEnabled = tbStartCurrent.IsEnabled = tbStartBottom.IsEnabled = tbStartTop.IsEnabled = false;
            tbMaxTime.IsEnabled = tbMaxVoltage.IsEnabled = tbMaxCurrent.IsEnabled = tbMaxBottom.IsEnabled = false;
            tbEndTime.IsEnabled = tbEndVoltage.IsEnabled = tbEndCurrent.IsEnabled = tbEndBottom.IsEnabled = tbEndTop.IsEnabled = false;
            tbGunTime.IsEnabled = tbMaxGun.IsEnabled = tbSpeed.IsEnabled = false;
            tbE1.IsEnabled = tbE2.IsEnabled = tbEfficiency1.IsEnabled = tbEfficiency2.IsEnabled = tbEfficiency3.IsEnabled = tbVelocity.IsEnabled = false;
        }

        /// <summary>
        /// 获取所有信号
        /// </summary>
        private List<Algorithm.Signal> GetAllSignal()
        {
            List<Signal> lstSignal = new List<Signal>();

            // With no project or no active run the method returns an empty list, so an opened
            // drop-down shows no signals instead of throwing.
            if (m_IProject == null || m_IProject.GetActiveIRun() == null)
            {
                return lstSignal;
            }
            List<int> groupIdList = new List<int>();
            groupIdList.Add((int)eSignalGroup.GroupAnalog);
            groupIdList.Add((int)eSignalGroup.GroupOther);
            // Only signals of the analog and "other" groups are collected into lstSignal, which
            // FindSignal fills through ref.
            m_IProject.GetActiveIRun().FindSignal(groupIdList, ref lstSignal, true, false);
            return lstSignal;
        }

        /// <summary>
        /// Attaches one handler of each kind per control. It is paired with RemoveEvent, and the
        /// two must list the same handlers, or a handler could be attached twice.
        /// </summary>
        private void AddEvent()
        {
            cmbVoltage.DropDownOpened += cmbSignal_DropDownOpened;
            cmbCurrent.DropDownOpened += cmbSignal_DropDownOpened;
            cmbBottom.DropDownOpened += cmbSignal_DropDownOpened;
            cmbTop.DropDownOpened += cmbSignal_DropDownOpened;
            cmbGun.DropDownOpened += cmbSignal_DropDownOpened;

            cmbVoltage.SelectionChanged += cmbVoltage_SelectionChanged;
            cmbCurrent.SelectionChanged += cmbCurrent_SelectionChanged;
            cmbBottom.SelectionChanged += cmbBottom_SelectionChanged;
            cmbTop.SelectionChanged += cmbTop_SelectionChanged;
            cmbGun.SelectionChanged += cmbGun_SelectionChanged;

            tbStartResistanceCurvature.KeyDown += tbStartResistanceCurvature_KeyDown;
            tbStartResistanceCurvature.LostFocus += tbStartResistanceCurvature_LostFocus;
            tbEndResistanceCurvatureMax.KeyDown += tbEndResistanceCurvatureMax_KeyDown;
            tbEndResistanceCurvatureMax.LostFocus += tbEndResistanceCurvatureMax_LostFocus;
            tbEndResistanceCurvatureMin.KeyDown += tbEndResistanceCurvatureMin_KeyDown;
            tbEndResistanceCurvatureMin.LostFocus += tbEndResistanceCurvatureMin_LostFocus;
            tbGunValue.KeyDown += tbGunValue_KeyDown;
            tbGunValue.LostFocus += tbGunValue_LostFocus;
            tbGunExtValue.KeyDown += tbGunExtValue_KeyDown;
            tbGunExtValue.LostFocus += tbGunExtValue_LostFocus;
            tbQuality.KeyDown += tbQuality_KeyDown;
            tbQuality.LostFocus += tbQuality_LostFocus;

            tbE0.KeyDown += tbE0_KeyDown;
            tbE0.LostFocus += tbE0_LostFocus;
            tbIntegralDown.KeyDown += tbIntegralDown_KeyDown;
            tbIntegralDown.LostFocus += tbIntegralDown_LostFocus;
            tbIntegralUp.KeyDown += tbIntegralUp_KeyDown;
            tbIntegralUp.LostFocus += tbIntegralUp_LostFocus;
        }

        /// <summary>
        /// Every signal ComboBox shares this handler. Each drop-down reloads the signal list from
        /// the active run, so signals added since the last load become selectable.
        /// </summary>
        void cmbSignal_DropDownOpened(object sender, EventArgs e)
        {
            var sendObj = sender as ComboBox;
            if (sendObj == null)
                return;
            // 防止下拉信号列表后 不改变选择项, 使上个被选择的项重设 ItemsSource 再次触发
            // 出现这一情况的原因是只绑定了 SelectionChanged 事件, 选择不变不会触发
            // 先移除对应项的 SelectionChanged 事件, 等刷新后再加上
            var tag = sendObj.Tag as string;
            // The Tag strings "0" to "4" must match the XAML for voltage, current, bottom, top and
            // gun. A box with any other or missing Tag still gets its list reloaded, but its
            // SelectionChanged handler stays attached during the reload.
            switch (tag)
            {
                case "0":
                    sendObj.SelectionChanged -= cmbVoltage_SelectionChanged;
                    break;
                case "1":
                    sendObj.SelectionChanged -= cmbCurrent_SelectionChanged;
                    break;
                case "2":
                    sendObj.SelectionChanged -= cmbBottom_SelectionChanged;
                    break;
                case "3":
                    sendObj.SelectionChanged -= cmbTop_SelectionChanged;
                    break;
                case "4":
                    sendObj.SelectionChanged -= cmbGun_SelectionChanged;
                    break;
            }
            // While the handler is detached, any selection change caused by the new ItemsSource
            // does not reach the model. The model keeps its previous WpfSignal until the user
            // actually picks an item.
            sendObj.ItemsSource = GetAllSignal();
            // Reattaches the same handler that the first switch removed, so each box ends with
            // exactly one SelectionChanged subscription.
            switch (tag)
            {
                case "0":
                    sendObj.SelectionChanged += cmbVoltage_SelectionChanged;
                    break;
                case "1":
                    sendObj.SelectionChanged += cmbCurrent_SelectionChanged;
                    break;
                case "2":
                    sendObj.SelectionChanged += cmbBottom_SelectionChanged;
                    break;
                case "3":
                    sendObj.SelectionChanged += cmbTop_SelectionChanged;
                    break;
                case "4":
                    sendObj.SelectionChanged += cmbGun_SelectionChanged;
                    break;
            }
        }

        /// <summary>
        /// Mirror of AddEvent. Removing a handler that is not attached has no effect, so this is
        /// harmless on the first Init, when nothing is attached yet.
        /// </summary>
        private void RemoveEvent()
        {
            cmbVoltage.DropDownOpened -= cmbSignal_DropDownOpened;
            cmbCurrent.DropDownOpened -= cmbSignal_DropDownOpened;
            cmbBottom.DropDownOpened -= cmbSignal_DropDownOpened;
            cmbTop.DropDownOpened -= cmbSignal_DropDownOpened;
            cmbGun.DropDownOpened -= cmbSignal_DropDownOpened;

            cmbVoltage.SelectionChanged -= cmbVoltage_SelectionChanged;
            cmbCurrent.SelectionChanged -= cmbCurrent_SelectionChanged;
            cmbBottom.SelectionChanged -= cmbBottom_SelectionChanged;
            cmbTop.SelectionChanged -= cmbTop_SelectionChanged;
            cmbGun.SelectionChanged -= cmbGun_SelectionChanged;

            tbStartResistanceCurvature.KeyDown -= tbStartResistanceCurvature_KeyDown;
            tbStartResistanceCurvature.LostFocus -= tbStartResistanceCurvature_LostFocus;
            tbEndResistanceCurvatureMax.KeyDown -= tbEndResistanceCurvatureMax_KeyDown;
            tbEndResistanceCurvatureMax.LostFocus -= tbEndResistanceCurvatureMax_LostFocus;
            tbEndResistanceCurvatureMin.KeyDown -= tbEndResistanceCurvatureMin_KeyDown;
            tbEndResistanceCurvatureMin.LostFocus -= tbEndResistanceCurvatureMin_LostFocus;
            tbGunValue.KeyDown -= tbGunValue_KeyDown;
            tbGunValue.LostFocus -= tbGunValue_LostFocus;
            tbGunExtValue.KeyDown -= tbGunExtValue_KeyDown;
            tbGunExtValue.LostFocus -= tbGunExtValue_LostFocus;
            tbQuality.KeyDown -= tbQuality_KeyDown;
            tbQuality.LostFocus -= tbQuality_LostFocus;

            tbE0.KeyDown -= tbE0_KeyDown;
            tbE0.LostFocus -= tbE0_LostFocus;
            tbIntegralDown.KeyDown -= tbIntegralDown_KeyDown;
            tbIntegralDown.LostFocus -= tbIntegralDown_LostFocus;
            tbIntegralUp.KeyDown -= tbIntegralUp_KeyDown;
            tbIntegralUp.LostFocus -= tbIntegralUp_LostFocus;
        }

        /// <summary>
        /// Each selection handler wraps the chosen Signal in a new WpfSignal and replaces the
        /// model's slot for that role. If the selection is cleared, signal is null and the new
        /// WpfSignal carries that null, which Valid later reports.
        /// </summary>
        private void cmbGun_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Signal signal = (sender as ComboBox).SelectedItem as Signal;
            m_WeaponModel.m_GunSignal = new WpfSignal(signal);
        }

        private void cmbTop_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Signal signal = (sender as ComboBox).SelectedItem as Signal;
            m_WeaponModel.m_TopSignal = new WpfSignal(signal);
        }

        private void cmbBottom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Signal signal = (sender as ComboBox).SelectedItem as Signal;
            m_WeaponModel.m_BottomSignal = new WpfSignal(signal);
        }

        private void cmbCurrent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Signal signal = (sender as ComboBox).SelectedItem as Signal;
            m_WeaponModel.m_CurrentSignal = new WpfSignal(signal);
        }

        private void cmbVoltage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Signal signal = (sender as ComboBox).SelectedItem as Signal;
            m_WeaponModel.m_VoltageSignal = new WpfSignal(signal);
        }


        /// <summary>
        /// Edit handlers follow one pattern: on LostFocus, parse and check the text, then either
        /// store it in the model or restore the box from the model's current value. The KeyDown
        /// handlers reuse the same method when Return is pressed.
        /// </summary>
        private void tbIntegralUp_LostFocus(object sender, RoutedEventArgs e)
        {
            string timeStr = (sender as TextBox).Text;
            double time = 0;
            // The upper bound is only checked against m_DataViewEndTime here. Valid adds the
            // checks that it lies above m_DataViewStartTime and above m_dIntegralDown.
            if (double.TryParse(timeStr, out time) && time <= m_WeaponModel.m_DataViewEndTime)
            {
                // Only the model value is rounded. The box keeps the typed digits until InitUI
                // runs again after a calculation.
                m_WeaponModel.m_dIntegralUp = Math.Round(time, TIMEDIGITAL_COUNT);
            }
            else
            {
                (sender as TextBox).Text = m_WeaponModel.m_dIntegralUp.ToString();
            }
        }

        /// <summary>
        /// Return commits the value at once without moving focus. The later LostFocus parses the
        /// same text again, with the same result.
        /// </summary>
        private void tbIntegralUp_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbIntegralUp_LostFocus(sender, e);
            }
        }

        private void tbIntegralDown_LostFocus(object sender, RoutedEventArgs e)
        {
            string timeStr = (sender as TextBox).Text;
            double time = 0;
            // Mirror of the upper bound: the lower bound must not precede m_DataViewStartTime. For
            // example, with a view starting at 0.5, typing 0.4 restores the previous value.
            if (double.TryParse(timeStr, out time) && time >= m_WeaponModel.m_DataViewStartTime)
            {
                m_WeaponModel.m_dIntegralDown = Math.Round(time, TIMEDIGITAL_COUNT);
            }
            else
            {
                (sender as TextBox).Text = m_WeaponModel.m_dIntegralDown.ToString();
            }
        }

        private void tbIntegralDown_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbIntegralDown_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Any float is accepted, including 0. Valid rejects a zero E0 only when a calculation is
        /// requested.
        /// </summary>
        private void tbE0_LostFocus(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            float val = 0;
            if (float.TryParse(value, out val))
            {
                m_WeaponModel.m_fltE0 = val;
            }
            else
            {
                (sender as TextBox).Text = m_WeaponModel.m_fltE0.ToString();
            }
        }

        private void tbE0_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbE0_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Same handling as E0. A quality of 0 passes here and is reported by Valid.
        /// </summary>
        private void tbQuality_LostFocus(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            float val = 0;
            if (float.TryParse(value, out val))
            {
                m_WeaponModel.m_fltQuality = val;
            }
            else
            {
                (sender as TextBox).Text = m_WeaponModel.m_fltQuality.ToString();
            }
        }

        private void tbQuality_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbQuality_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Plain float fields such as this one and tbGunValue have no range check. Text that fails
        /// to parse restores the stored value.
        /// </summary>
        private void tbGunExtValue_LostFocus(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            float val = 0;
            if (float.TryParse(value, out val))
            {
                m_WeaponModel.m_fltGunExtValue = val;
            }
            else
            {
                (sender as TextBox).Text = m_WeaponModel.m_fltGunExtValue.ToString();
            }
        }

        private void tbGunExtValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbGunExtValue_LostFocus(sender, e);
            }
        }

        private void tbGunValue_LostFocus(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            float val = 0;
            if (float.TryParse(value, out val))
            {
                m_WeaponModel.m_fltGunValue = val;
            }
            else
            {
                (sender as TextBox).Text = m_WeaponModel.m_fltGunValue.ToString();
            }
        }

        private void tbGunValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbGunValue_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// The minimum must stay strictly below the stored maximum. With max 5, typing 5 or 6
        /// restores the old minimum, and typing 4.9 is accepted.
        /// </summary>
        private void tbEndResistanceCurvatureMin_LostFocus(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            float val = 0;
            if (float.TryParse(value, out val) && val < m_WeaponModel.m_fltEndResistanceCurvatureMax)
            {
                m_WeaponModel.m_fltEndResistanceCurvatureMin = val;
            }
            else
            {
                (sender as TextBox).Text = m_WeaponModel.m_fltEndResistanceCurvatureMin.ToString();
            }
        }

        private void tbEndResistanceCurvatureMin_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbEndResistanceCurvatureMin_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Paired with the minimum handler, so the two fields can only keep min &lt; max. To widen
        /// the range past the current other bound, the fields must be changed in an order that
        /// keeps the rule true.
        /// </summary>
        private void tbEndResistanceCurvatureMax_LostFocus(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            float val = 0;
            if (float.TryParse(value, out val) && val > m_WeaponModel.m_fltEndResistanceCurvatureMin)
            {
                m_WeaponModel.m_fltEndResistanceCurvatureMax = val;
            }
            else
            {
                (sender as TextBox).Text = m_WeaponModel.m_fltEndResistanceCurvatureMax.ToString();
            }
        }

        private void tbEndResistanceCurvatureMax_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbEndResistanceCurvatureMax_LostFocus(sender, e);
            }
        }

        private void tbStartResistanceCurvature_LostFocus(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            // The start curvature must be strictly positive. 0, a negative number or text that
            // cannot be parsed all restore the stored value.
            if (float.TryParse(value, out float val) && val > 0)
            {
                m_WeaponModel.m_fltStartResistanceCurvature = val;
            }
            else
            {
                (sender as TextBox).Text = m_WeaponModel.m_fltStartResistanceCurvature.ToString();
            }
        }

        private void tbStartResistanceCurvature_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbStartResistanceCurvature_LostFocus(sender, e);
            }
        }

        private void btnCal_Click(object sender, RoutedEventArgs e)
        {
            CalData();
        }

        /// <summary>
        /// Callers that run the calculation without a user present can pass needShowError false. A
        /// failed validation then returns silently with the model unchanged.
        /// </summary>
        public void CalData(bool needShowError = true)
        {
            // Valid returns all problems joined by new lines, or an empty string when the model is
            // ready. The model calculation runs only on the empty result.
            string error = Valid();
            if (!string.IsNullOrEmpty(error))
            {
                if (needShowError)
                {
                    WpfUtil.WinMsgBox(error, DHMsgBoxIcon.Error);
                }
                return;
            }
            m_WeaponModel.CalData();
            // The calculation rewrites the result fields, so the controls are reloaded. Handlers
            // are detached during the reload so that setting SelectedItem and Text does not write
            // back into the model.
            RemoveEvent();
            InitUI();
            AddEvent();
        }

        /// <summary>
        /// Checks the whole model before a calculation and collects every failed rule rather than
        /// stopping at the first one. The integral bounds must satisfy start &lt; up ≤ end, start ≤
        /// down &lt; end and down &lt; up.
        /// </summary>
        private string Valid()
        {
            // Each failed rule appends its localized message and a new line. The caller treats any
            // non-empty result as failure.
            string error = "";
            if (m_IProject == null || m_IProject.GetActiveIRun() == null)
            {
                error += MultiLanguage.GetText((int)DefaultLanguageInt.Text_Instance_Need_Load_File_First) + Environment.NewLine;
            }
            if (m_WeaponModel.m_VoltageSignal.m_Signal == null || m_WeaponModel.m_CurrentSignal.m_Signal == null || m_WeaponModel.m_BottomSignal.m_Signal == null
                || m_WeaponModel.m_TopSignal.m_Signal == null || m_WeaponModel.m_GunSignal.m_Signal == null)
            {
                error += MultiLanguage.GetText((int)WeaponText.Text_Please_Select_Correct_Signal) + Environment.NewLine;
            }
            if (m_WeaponModel.m_fltQuality == 0)
            {
                error += MultiLanguage.GetText((int)WeaponText.Text_Quality_Cant_Zero) + Environment.NewLine;
            }
            if (m_WeaponModel.m_fltE0 == 0)
            {
                error += MultiLanguage.GetText((int)WeaponText.Text_E0_Cant_Zero) + Environment.NewLine;
            }
            // Rechecks the upper bound even though its edit handler already checked the end time.
            // The view range can differ from the one in force when the value was typed, and the
            // lower limit is only checked here.
            if (m_WeaponModel.m_dIntegralUp > m_WeaponModel.m_DataViewEndTime || m_WeaponModel.m_dIntegralUp <= m_WeaponModel.m_DataViewStartTime)
            {
                error += MultiLanguage.GetText((int)WeaponText.Text_Integral_Up_Err) + Environment.NewLine;
            }
            if (m_WeaponModel.m_dIntegralDown >= m_WeaponModel.m_DataViewEndTime || m_WeaponModel.m_dIntegralDown < m_WeaponModel.m_DataViewStartTime)
            {
                error += MultiLanguage.GetText((int)WeaponText.Text_Integral_Down_Err) + Environment.NewLine;
            }
            // Catches equal or crossed bounds that each pass their own range check. For example,
            // down = up = 3.0 within a 0-10 view fails only this rule.
            if (m_WeaponModel.m_dIntegralDown >= m_WeaponModel.m_dIntegralUp)
            {
                error += MultiLanguage.GetText((int)WeaponText.Text_Integral_Not_Get_True) + Environment.NewLine;
            }
            return error;
        }

        private void btnOutput_Click(object sender, RoutedEventArgs e)
        {
            // WpfUtil.SaveFile receives the save callback. The lambda runs with the chosen file
            // name and reports the result of SaveData in a message box.
            WpfUtil.SaveFile((int)WeaponText.Text_File_Save, ValteRio.Desktop,
                    fileName =>
                    {
                        bool success = SaveData(fileName);
                        if (success)
                        {
                            DHMsgBox.Show((int)WeaponText.Text_File_Save_Success, DHMsgBoxIcon.Info, null, false, 9);
                        }
                        else
                        {
                            DHMsgBox.Show((int)WeaponText.Text_File_Save_Error, DHMsgBoxIcon.Error, null, false, 9);
                        }
                    },
                    (int)WeaponText.Text_File_Filter);
        }

        /// <summary>
        /// Fills a fresh copy of the model's Word template and saves it under fileName. It returns
        /// false after logging any exception, so the caller can show the error message.
        /// </summary>
        private bool SaveData(string fileName)
        {
            bool success = true;
            try
            {
                // The template layout fixes the target cells. Each AddTableCellValue call
                // addresses a (row, column) pair and passes the same 10.5 value.
                MSOffice.MSWord.Open(m_WeaponModel.ExportTemplateFileName);

                // Rows 3, 5, 7 and 9 take the start, maximum, end and gun result rows, filled from
                // column 2 across in the same order as the text boxes.
                MSOffice.MSWord.AddTableCellValue(3, 2, m_WeaponModel.m_dStartTime.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(3, 3, m_WeaponModel.m_fltStartVoltage.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(3, 4, m_WeaponModel.m_fltStartCurrent.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(3, 5, m_WeaponModel.m_fltStartBottom.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(3, 6, m_WeaponModel.m_fltStartTop.ToString(), 10.5f);

                MSOffice.MSWord.AddTableCellValue(5, 2, m_WeaponModel.m_fltMaxTime.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(5, 3, m_WeaponModel.m_fltMaxVoltage.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(5, 4, m_WeaponModel.m_fltMaxCurrent.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(5, 5, m_WeaponModel.m_fltMaxPressure.ToString(), 10.5f);

                MSOffice.MSWord.AddTableCellValue(7, 2, m_WeaponModel.m_dEndTime.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(7, 3, m_WeaponModel.m_fltEndVoltage.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(7, 4, m_WeaponModel.m_fltEndCurrent.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(7, 5, m_WeaponModel.m_fltEndBottom.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(7, 6, m_WeaponModel.m_fltEndTop.ToString(), 10.5f);

                MSOffice.MSWord.AddTableCellValue(9, 2, m_WeaponModel.m_fltGunTime.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(9, 3, m_WeaponModel.m_fltSpeed.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(9, 4, m_WeaponModel.m_fltMaxGun.ToString(), 10.5f);

                // Rows 11 to 14 pair values with labels, so values go only into columns 2, 4 and
                // 6.
                MSOffice.MSWord.AddTableCellValue(11, 2, m_WeaponModel.m_fltQuality.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(11, 4, m_WeaponModel.m_dIntegralUp.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(11, 6, m_WeaponModel.m_dIntegralDown.ToString(), 10.5f);

                MSOffice.MSWord.AddTableCellValue(12, 2, m_WeaponModel.m_fltE0.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(12, 4, m_WeaponModel.m_fltE1.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(12, 6, m_WeaponModel.m_fltE2.ToString(), 10.5f);

                MSOffice.MSWord.AddTableCellValue(13, 2, m_WeaponModel.m_fltEfficiency1.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(13, 4, m_WeaponModel.m_fltEfficiency2.ToString(), 10.5f);
                MSOffice.MSWord.AddTableCellValue(13, 6, m_WeaponModel.m_fltEfficiency3.ToString(), 10.5f);

                MSOffice.MSWord.AddTableCellValue(14, 2, m_WeaponModel.m_fltVelocity.ToString(), 10.5f);

                // Saving only happens after every cell is filled. Any exception before this point
                // skips the save and goes to the catch block.
                MSOffice.MSWord.Save(fileName);
            }
            catch (Exception ex)
            {
                // The failure is logged with its stack trace and reported only through the false
                // return value.
                Utility.WriteLog(ex.Message + "\r\n" + ex.StackTrace, Utility.LogLevel.Error);
                success = false;
            }
            finally
            {
                // Dispose runs on success and failure alike, including when Open itself throws.
                MSOffice.MSWord.Dispose();
            }
            return success;
        }

        /// <summary>
        /// Detaches every handler before disposing the model, so no control event can reach a
        /// disposed model. The owner must call this, because the panel does not dispose itself.
        /// </summary>
        public void Dispose()
        {
            RemoveEvent();
            m_WeaponModel.Dispose();
        }

        private void btnReadSpeed_Click(object sender, RoutedEventArgs e)
        {
            // WpfUtil.OpenFile calls ReadSpeed with the path of the chosen file.
            WpfUtil.OpenFile((int)WeaponText.Text_Select_CSV_File, ValteRio.Desktop, ReadSpeed, 0);
        }

        /// <summary>
        /// Reads the speed from the third comma-separated field of the file's first line. For
        /// example, "a,b,12.5" sets m_fltSpeed to 12.5.
        /// </summary>
        private void ReadSpeed(string filePath)
        {
            string line0;
            // Only the first line is read, and the reader is closed before any parsing.
            using (StreamReader sr = new StreamReader(filePath))
            {
                line0 = sr.ReadLine();
            }
            // An empty file gives a null line, which is turned into an empty array so that it is
            // reported by the same length check as a short line.
            string[] splitLine = line0 == null ? new string[0] : line0.Split(',');
            if (splitLine.Length < 3)
            {
                DHMsgBox.Show((int)WeaponText.Text_jwl_Speed_File_Err, DHMsgBoxIcon.Error, null, false, 9);
                return;
            }
            float val = 0;
            // A line with at least three fields but a non-numeric third field gets its own error
            // message, and the speed stays unchanged.
            if (float.TryParse(splitLine[2], out val))
            {
                m_WeaponModel.m_fltSpeed = val;
                // The box shows the raw CSV text rather than val.ToString(), so it can differ in
                // format from the stored float until InitUI runs again.
                tbSpeed.Text = splitLine[2];
                DHMsgBox.Show((int)WeaponText.Text_Read_CSV_File_Success, DHMsgBoxIcon.Info, null, false, 9);
            }
            else
            {
                DHMsgBox.Show((int)WeaponText.Text_jwl_Speed_Err, DHMsgBoxIcon.Error, null, false, 9);
            }
        }
    }
}
