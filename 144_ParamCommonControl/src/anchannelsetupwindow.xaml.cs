/*
 * Edits one channel's settings in a dialog that works on a clone of the selected WPFChannelInfo
 * and writes back to the original only when the user commits. SetParam must run before the window
 * is shown. It clones the channel, fills the fixed fields, and builds a grid of parameter rows
 * from the hardware controller's show list. It then sets which panels are visible and binds the
 * clone as DataContext. Edits made in the generated text boxes and combo boxes are queued in a
 * dictionary keyed by parameter ID. OK, Previous and Next all call ModifyParam, which copies the
 * clone into the original, applies the queued edits, recalculates coefficients and refreshes the
 * signal and file header.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using ObdeVio;
using Algorithm;
using FenbeVel;
using Common;
using Channel;

namespace ParamCommonControl
{
    /// <summary>
    /// AnChannelSetupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AnChannelSetupWindow : DHWindow
    {
        /// <summary>
        /// Supplied by the owner to return the neighbouring channel. When no handler is attached,
        /// the button does nothing. A null result leaves the window on the current channel.
        /// </summary>
        public event Func<WPFChannelInfo, WPFChannelInfo> GetPreChannel;
        public event Func<WPFChannelInfo, WPFChannelInfo> GetNextChannel;
        /// <summary>
        /// Both predicates must be subscribed, or SetPreNextButtonEnable leaves the navigation
        /// buttons in their current state.
        /// </summary>
        public event Func<WPFChannelInfo, bool> IsPreEnable;
        public event Func<WPFChannelInfo, bool> IsNextEnable;

        /// <summary>
        /// Pending edits from the generated parameter controls, keyed by ShowParamID and holding
        /// the raw text. A later edit to the same ID replaces the earlier one. Init empties it
        /// whenever SetParam loads a channel, so queued values survive only until the next commit
        /// or navigation.
        /// </summary>
        Dictionary<int, string> DicParamInfoAndValue;
        /// <summary>
        /// ShowType codes that select the editor Init creates; a row with any other code gets its
        /// label but no editor.
        /// </summary>
        const int TxtBoxType = 0;
        const int ComboBoxType = 1;

        private IHardWareCtrl m_IHardWareCtrl;
        private AnalysisTime m_AnalysisTime;

        /// <summary>
        /// The caller's channel; this class writes to it only inside ModifyParam.
        /// </summary>
        private WPFChannelInfo m_YYChannelInfo;
        /// <summary>
        /// Working copy bound as DataContext; bindings and the handlers here change this object
        /// rather than m_YYChannelInfo.
        /// </summary>
        private WPFChannelInfo m_CloneChannelInfo;

        public AnChannelSetupWindow()
        {
            InitializeComponent();
            DicParamInfoAndValue = new Dictionary<int, string>();
        }
        /// <summary>
        /// Also reused by Previous/Next to load another channel. The order matters: the clone must
        /// exist before the list and grid are filled. Init must build paramGrid before
        /// SetVisiblity, which reads its row count to decide whether the right panel shows.
        /// DataContext is set last, once everything else is ready.
        /// </summary>
        public void SetParam(IHardWareCtrl _IHardWareCtrl, WPFChannelInfo _SelectedChannel)
        {
            m_IHardWareCtrl = _IHardWareCtrl;
            m_AnalysisTime = _SelectedChannel.m_AnalysisTime;

            m_YYChannelInfo = _SelectedChannel;
            m_CloneChannelInfo = _SelectedChannel.Clone();

            SetMeterageList();
            SetProjectUnit();
            Init();
            SetVisiblity();
            SetPreNextButtonEnable();
            this.DataContext = m_CloneChannelInfo;
            this.Title = MultiLanguage.GetText(150) + "(" + _SelectedChannel.RunName + ")";
        }
        /// <summary>
        /// Both predicates are asked about the original channel, not the clone.
        /// </summary>
        private void SetPreNextButtonEnable()
        {
            if (IsPreEnable == null || IsNextEnable == null)
            {
                return;
            }
            btnPre.IsEnabled = IsPreEnable(m_YYChannelInfo);
            btnNext.IsEnabled = IsNextEnable(m_YYChannelInfo);
        }
        private void SetMeterageList()
        {
            // The selected value is set after ItemsSource so it can match an entry in the new
            // list.
            this.cmbMeterages.ItemsSource = m_CloneChannelInfo.MeterageList;
            this.cmbMeterages.SelectedValue = m_CloneChannelInfo.Meterage;
        }
        private void SetProjectUnit()
        {
            // Shows the unit next to the transform factor; ChangeUnit calls this again after every
            // unit change so the label tracks the clone's hardware channel.
            this.tbTransFactorUnit.Text = this.m_CloneChannelInfo.m_HardChannel.GetElecUnit(false);
        }
        private void Init()
        {
            // Unhooking and re-hooking the unit handlers around the rebuild keeps exactly one
            // subscription each, even when SetParam runs repeatedly during navigation.
            RemoveUnitEvent();
            DicParamInfoAndValue.Clear();
            this.paramGrid.RowDefinitions.Clear();
            this.paramGrid.Children.Clear();

            Channel.HardChannel hardChannel = m_CloneChannelInfo.m_HardChannel;

            // Which parameters appear depends on the instrument type, interface type and
            // measurement type of the clone's hardware channel; a null or empty list leaves the
            // grid empty.
            List<ShowParamInfo> showList = m_IHardWareCtrl.GetShowParamList(hardChannel.m_nInstrumentType, hardChannel.m_nInterfaceType, hardChannel.MeasureType);

            if (!(showList == null || showList.Count == 0))
            {
                Style itemTitleStyle = this.FindResource("ContentTitleStyle") as Style;
                Thickness itemMagin = new Thickness(0d, 2d, 0d, 2d);

                int rowOfParamGrid = 0;

                foreach (ShowParamInfo paramInfo in showList)
                {
                    if (paramInfo == null)
                    {
                        continue;
                    }
                    //“其它”
                    if (4 == paramInfo.ShowParamID)
                    {
                        continue;
                    }

                    bool isEdit = paramInfo.IsOpenEdit;
                    string selectVal = WPFChannelInfo.GetSelectVal(m_CloneChannelInfo, paramInfo.ShowParamID);

                    // A row is kept if it has a current value or is editable. A read-only
                    // parameter with a value is shown disabled, an editable one with no value is
                    // shown empty, and a read-only one with no value is dropped.
                    if ((string.IsNullOrEmpty(selectVal)) && (!isEdit))
                    {
                        continue;
                    }

                    List<string> vals = new List<string>();
                    int showType = paramInfo.ShowType;
                    // The choice list is fetched only for combo rows; text rows keep the empty
                    // list.
                    if (showType == ComboBoxType)
                    {
                        vals = GetSelectVals(m_CloneChannelInfo, paramInfo.ShowParamID);
                    }

                    // Each kept parameter adds one auto-height row. rowOfParamGrid advances only
                    // for kept parameters, so the rows have no gaps. The label sits in column 0 by
                    // default and the editor in column 1.
                    RowDefinition rowdefination = new RowDefinition();
                    rowdefination.Height = new GridLength(0, GridUnitType.Auto);
                    this.paramGrid.RowDefinitions.Add(rowdefination);

                    TextBlock paramNameTextBlock = new TextBlock();
                    paramNameTextBlock.Text = paramInfo.ShowParamName;
                    paramNameTextBlock.Style = itemTitleStyle;
                    paramNameTextBlock.SetValue(Grid.RowProperty, rowOfParamGrid);
                    this.paramGrid.Children.Add(paramNameTextBlock);

                    FrameworkElement control = null;

                    switch (showType)
                    {
                        case TxtBoxType:

                            TextBox txtBox = new TextBox();
                            txtBox.Text = selectVal;
                            // A text value is checked and queued either on Enter or when the box
                            // loses focus.
                            txtBox.KeyDown += ParamTextBox_KeyDown;
                            txtBox.LostFocus += ParamTextBox_LostFocus;
                            control = txtBox;

                            break;
                        case ComboBoxType:
                            // When no choices are available, the current value becomes the only
                            // item so the combo can still display it; for example, an empty list
                            // with value "10" becomes ["10"].
                            FillList(selectVal, vals);
                            ComboBox cmb = new ComboBox();
                            cmb.ItemsSource = vals;
                            cmb.Text = selectVal;
                            // The handler is attached only after Text is set, so the initial value
                            // shown does not queue an edit.
                            AddComboBoxEvent(cmb);
                            control = cmb;
                            break;
                    }

                    if (control != null)
                    {
                        control.Margin = itemMagin;
                        control.IsEnabled = isEdit;
                        control.SetValue(Grid.RowProperty, rowOfParamGrid);
                        control.SetValue(Grid.ColumnProperty, 1);
                        // The Tag carries the ShowParamInfo; the edit handlers and
                        // GetComboBoxByParamId use it to recover the parameter ID. Labels have no
                        // Tag.
                        control.Tag = paramInfo;
                        this.paramGrid.Children.Add(control);
                    }
                    ++rowOfParamGrid;

                }

            }
            // The sample frequency is formatted by ExtFun.FreqFormat and shown with an "HZ"
            // suffix.
            this.cmbFreq.Text = ExtFun.FreqFormat(hardChannel.GetHardSampleFreq()) + "HZ";
           
            // The EID label and box are shown only when the hardware channel has a non-empty EID.
            if (!string.IsNullOrEmpty(hardChannel.m_strEID))
            {
                this.cmbEID.Text = hardChannel.m_strEID;
                this.tbEID.Visibility = Visibility.Visible;
                this.cmbEID.Visibility = Visibility.Visible;
            }
            else
            {
                this.tbEID.Visibility = Visibility.Collapsed;
                this.cmbEID.Visibility = Visibility.Collapsed;
            }

            AddUnitEvent();
        }
        private void RemoveUnitEvent()
        {
            cmbUnits.SelectionChanged -= cmbUnits_SelectionChanged;
            cmbUnits.PreviewKeyDown -= WpfExtFun.cmbUnit_PreviewKeyDown;
        }
        private void AddUnitEvent()
        {
            cmbUnits.SelectionChanged += cmbUnits_SelectionChanged;
            cmbUnits.PreviewKeyDown += WpfExtFun.cmbUnit_PreviewKeyDown;
        }

        /// <summary>
        /// ID 9 lists integral units for the channel's integral type and the clone's engineering
        /// unit, ID 15 lists the analysis time's repair choices, and every other ID asks the
        /// hardware channel. The result is never null, so callers can add to it directly.
        /// </summary>
        private List<string> GetSelectVals(WPFChannelInfo info, int ShowParamID)
        {
            HardChannel hardChannel = info.m_HardChannel;
            List<string> lstVals = null;
            if (hardChannel != null)
            {
                if (ShowParamID == 9)
                {
                    //获取积分类型
                    int integralType = hardChannel.m_AmplifierInfo.m_nIntegralType;
                    lstVals = AmpInstrumentParam.GetIntergralUnitList(integralType, m_CloneChannelInfo.EngiUnit);
                }
                else if (ShowParamID == 15)
                {
                    lstVals = info.m_AnalysisTime.GetRepairList(hardChannel, info.m_InstruementManage);
                }
                else
                {
                    hardChannel.GetParamSelectValue(ShowParamID, out lstVals);
                }
            }

            if (lstVals == null)
            {
                lstVals = new List<string>();
            }

            return lstVals;
        }
        /// <summary>
        /// Adds to the caller's list in place; a list that already has items is left as it is.
        /// </summary>
        private void FillList(string selectVal, List<string> lstVal)
        {
            if (lstVal == null)
            {
                lstVal = new List<string>();
            }
            if ((lstVal.Count == 0) && (!string.IsNullOrEmpty(selectVal)))
            {
                lstVal.Add(selectVal);
            }
        }
        private void SetVisiblity()
        {
            // The signal type drives most of the visibility checks below; this method runs again
            // after a measurement change, because the strain fields depend on MeterageID.
            int signal_type = m_CloneChannelInfo.Signal.GetSignalType();

            #region Meterage,Unit单位

            bool meterageVisiblity = ParamVisiblity.IsMeterageVisible(signal_type);
            tbMeterage.Visibility = GetVisibility(isVisible: meterageVisiblity);

            bool unitVisiblity = ParamVisiblity.IsUnitVisible(signal: m_CloneChannelInfo.Signal);
            tbUnit.Visibility = GetVisibility(isVisible: unitVisiblity);
            #endregion

            #region Color颜色
            bool colorVisiblity = ParamVisiblity.IsColorVisible(signal_type);
            tbColor.Visibility = GetVisibility(colorVisiblity);
            #endregion

            #region 偏移
            bool pianyiVisiblity = ParamVisiblity.IsPianYiVisible(signal_type);
            tbPianYi.Visibility = GetVisibility(isVisible: pianyiVisiblity);
            #endregion

            #region 应变参数
            bool gaugeVisiblity = false;
            bool sensecoefVisiblity = false;
            bool leadVisiblity = false;
            bool elasticityVisiblity = false;
            bool posionVisiblity = false;

            // Strain fields are considered only when nMeasureType is 2.
            // StrainParam.GetDisplayParam returns the field IDs to show for the measurement, the
            // bridge way and the custom bridge voltage flag. Any ID not returned keeps its field
            // collapsed.
            if (m_CloneChannelInfo.nMeasureType == 2)
            {
                int meterageId = m_CloneChannelInfo.MeterageID;
                int bridgeWayId = m_CloneChannelInfo.BridgeWayId;

                List<int> vListStrainParams = StrainParam.GetDisplayParam(meterageId, bridgeWayId, m_CloneChannelInfo.m_HardChannel.m_AmplifierInfo.m_bCustomBridgeVol);
                gaugeVisiblity = vListStrainParams.Contains(29);
                sensecoefVisiblity = vListStrainParams.Contains(31);
                leadVisiblity = vListStrainParams.Contains(30);
                elasticityVisiblity = vListStrainParams.Contains(33);
                posionVisiblity = vListStrainParams.Contains(32);
            }

            tbGauge.Visibility = GetVisibility(isVisible: gaugeVisiblity);
            tbSensecoef.Visibility = GetVisibility(isVisible: sensecoefVisiblity);
            tbLead.Visibility = GetVisibility(isVisible: leadVisiblity);
            tbElasticity.Visibility = GetVisibility(isVisible: elasticityVisiblity);
            tbPosion.Visibility = GetVisibility(isVisible: posionVisiblity);
            #endregion

            #region 变换系数

            // The coefficient panel stays hidden unless the channel is analog and IsShowCoief
            // holds. Otherwise m_nUseCoiefType picks the fields shown: 2 shows the calibrate field
            // alone, 1 shows the calibrate coefficient with the rate and zero fields, and any
            // other value shows the transform factor alone.
            if (!(m_CloneChannelInfo.m_HardChannel.IsAnalogChn() && m_CloneChannelInfo.m_HardChannel.IsShowCoief()))
            {
                tbTransFactor.Visibility = Visibility.Collapsed;
                tbCalibrate.Visibility = Visibility.Collapsed;
                tbCalibrateCoief.Visibility = Visibility.Collapsed;
                tbRate.Visibility = Visibility.Collapsed;
                tbZero.Visibility = Visibility.Collapsed;
            }
            else if (m_CloneChannelInfo.m_HardChannel.m_nUseCoiefType == 2)
            {
                tbCalibrate.Visibility = Visibility.Visible;

                tbTransFactor.Visibility = tbCalibrateCoief.Visibility = tbRate.Visibility = tbZero.Visibility = Visibility.Collapsed;

            }
            else if (m_CloneChannelInfo.m_HardChannel.m_nUseCoiefType == 1)
            {
                tbCalibrateCoief.Visibility = Visibility.Visible;
                tbRate.Visibility = Visibility.Visible;
                tbZero.Visibility = Visibility.Visible;

                tbTransFactor.Visibility = tbCalibrate.Visibility = Visibility.Collapsed;
            }
            else
            {
                tbTransFactor.Visibility = Visibility.Visible;

                tbCalibrate.Visibility = tbCalibrateCoief.Visibility = tbRate.Visibility = tbZero.Visibility = Visibility.Collapsed;
            }
            #endregion


            //右边是否显示           
            bool rightVisiblity = true;
            bool paramEmpty = (paramGrid.RowDefinitions.Count == 0);
            bool isAcoutic = signal_type == 74;
            // The right panel is hidden for signal type 74, or when no strain field is visible and
            // Init built no parameter rows. For example, a non-strain channel whose show list was
            // empty hides it.
            if (isAcoutic || (!(gaugeVisiblity || sensecoefVisiblity || leadVisiblity || elasticityVisiblity || posionVisiblity) && paramEmpty))
            {
                rightVisiblity = false;
            }
            rightGrid.Visibility = GetVisibility(rightVisiblity);
        }

        private Visibility GetVisibility(bool isVisible)
        {
            if (!isVisible)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        private void ParamTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter reuses the focus-loss logic; passing null for the event args works because
            // that handler never reads them.
            if (e.Key == Key.Return)
            {
                ParamTextBox_LostFocus(sender, null);
            }
        }
        /// <summary>
        /// Commits a typed value. An empty box is ignored, so clearing the text neither queues a
        /// value nor removes one already queued.
        /// </summary>
        private void ParamTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null)
            {
                return;
            }
            ShowParamInfo showParamInfo = txtBox.Tag as ShowParamInfo;
            if (showParamInfo == null)
            {
                return;
            }

            string val = txtBox.Text;
            if (string.IsNullOrEmpty(val))
            {
                return;
            }

            int showParamId = showParamInfo.ShowParamID;
            HardChannel hardChnl = m_CloneChannelInfo.m_HardChannel;
            string oldParamVal = "";
            // The current value is read from the clone's hardware channel, which has not been
            // changed by queued edits, so the comparison is always against the value loaded with
            // the channel.
            hardChnl.GetParamValue(showParamId, ref oldParamVal);

            // A value equal to the channel's current one is not queued, so retyping the same text
            // drops any value queued earlier for that parameter.
            if (oldParamVal == val)
            {
                DicParamInfoAndValue.Remove(showParamId);
                return;
            }
            AddInfo(showParamId, val);
        }
        private void ParamComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combox = sender as ComboBox;
            // A null SelectedItem occurs when the list or text is replaced; such a change queues
            // nothing.
            if ((combox == null) || (combox.SelectedItem == null))
            {
                return;
            }

            ShowParamInfo showParamInfo = combox.Tag as ShowParamInfo;
            if (showParamInfo == null)
            {
                return;
            }

            int showParamId = showParamInfo.ShowParamID;
            string str = combox.SelectedItem.ToString();

            AddInfo(showParamId, str);
        }
        /// <summary>
        /// Inserts or overwrites the queued value for a parameter and ignores empty text;
        /// AddInfo(9, "A") followed by AddInfo(9, "B") leaves only {9: "B"}.
        /// </summary>
        private void AddInfo(int showParmId, string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }
            if (DicParamInfoAndValue.ContainsKey(showParmId))
            {
                DicParamInfoAndValue[showParmId] = str;
            }
            else
            {
                DicParamInfoAndValue.Add(showParmId, str);
            }
        }
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            int nMaxColorIndex = 0;
            // The clicked swatch's background is passed to ElriTix.GetColorBrush, and the clone's
            // colour changes only when a brush comes back.
            SolidColorBrush color = ElriTix.GetColorBrush(ref nMaxColorIndex, tb.Background);
            if (color != null)
            {
                m_CloneChannelInfo.Color = color.Color;
            }
        }
        /// <summary>
        /// The chosen name is looked up in MeterageList, and the same index in MeterageIDList gives
        /// the ID, so the two lists must stay aligned. A name not found there is kept, but the ID
        /// and unit are not changed. Otherwise the default unit for the new ID is applied through
        /// ChangeUnit, and visibility is recomputed.
        /// </summary>
        private void cmbMeterages_DropDownClosed(object sender, EventArgs e)
        {
            m_CloneChannelInfo.Meterage = this.cmbMeterages.SelectedValue as string;

            int index = m_CloneChannelInfo.MeterageList.IndexOf(m_CloneChannelInfo.Meterage);
            if (index < 0)
            {
                return;
            }

            m_CloneChannelInfo.MeterageID = m_CloneChannelInfo.MeterageIDList[index];
            m_CloneChannelInfo.EngiUnit = IniCfgQuery.GetDefaultUnit(m_CloneChannelInfo.MeterageID);
            ChangeUnit(m_CloneChannelInfo.EngiUnit);
            SetVisiblity();
        }
        private void cmbUnits_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the typed unit the same way as losing focus.
            if (e.Key == Key.Return)
            {
                cmbUnits_LostFocus(null, null);
            }
        }
        private void cmbUnits_LostFocus(object sender, RoutedEventArgs e)
        {
            string str = cmbUnits.Text;

            // A unit equal to the clone's current one is ignored, so leaving the box unchanged
            // does not rebuild the integral list.
            if (str == this.m_CloneChannelInfo.EngiUnit)
            {
                return;
            }
            ChangeUnit(str);
        }
        private void cmbUnits_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, in which case SelectedItem would
            // be null.
            if (cmbUnits.SelectedIndex == -1)
            {
                return;
            }


            string str = cmbUnits.SelectedItem.ToString();

            if (str == this.m_CloneChannelInfo.EngiUnit)
            {
                return;
            }
            ChangeUnit(str);
        }

        /// <summary>
        /// Applies a unit to the clone's hardware channel at once rather than queuing it, then
        /// refreshes the unit label. When an integral combo (ID 9) exists, its choices are rebuilt
        /// for the new unit and its default value is queued. For empty input, EngiUnit is reset to
        /// the hardware channel's actual unit instead.
        /// </summary>
        private void ChangeUnit(string engiUnit)
        {
            if (!string.IsNullOrEmpty(engiUnit))
            {
                ModifyEngiUnit(m_CloneChannelInfo, engiUnit);
                this.SetProjectUnit();
                ComboBox cmbIntergal = GetComboBoxByParamId(9);
                if (cmbIntergal == null)
                {
                    return;
                }
                HardChannel hardChannel = m_CloneChannelInfo.m_HardChannel;
                int integralType = hardChannel.m_AmplifierInfo.m_nIntegralType;
                // The selection handler is detached while ItemsSource and Text are replaced so
                // those changes do not queue values of their own; the default is queued explicitly
                // just below.
                RemoveComboBoxEvent(cmbIntergal);
                cmbIntergal.ItemsSource = AmpInstrumentParam.GetIntergralUnitList(integralType, engiUnit);

                string newVal = AmpInstrumentParam.GetDefaultIntegralUnitCoief(integralType, engiUnit);
                cmbIntergal.Text = newVal;

                AddInfo(9, newVal);
                AddComboBoxEvent(cmbIntergal);
            }

            else
            {
                m_CloneChannelInfo.EngiUnit = m_CloneChannelInfo.m_HardChannel.GetFactUnit();
            }
        }

        /// <summary>
        /// Paired with RemoveComboBoxEvent so the parameter combos never carry the selection
        /// handler twice.
        /// </summary>
        private void AddComboBoxEvent(ComboBox comboBox)
        {
            if (comboBox == null)
            {
                return;
            }
            comboBox.SelectionChanged += ParamComboBox_SelectionChanged;
        }
        private void RemoveComboBoxEvent(ComboBox comboBox)
        {
            if (comboBox == null)
            {
                return;
            }
            comboBox.SelectionChanged -= ParamComboBox_SelectionChanged;
        }
        /// <summary>
        /// Returns the first grid child whose Tag has the requested parameter ID. The result is
        /// null if there is no such child or if that child is a TextBox.
        /// </summary>
        private ComboBox GetComboBoxByParamId(int showParamId)
        {
            ComboBox findComboBox = null;
            UIElementCollection uiElcts = paramGrid.Children;
            if (!(uiElcts == null || uiElcts.Count == 0))
            {
                foreach (FrameworkElement ctrl in uiElcts)
                {
                    if (ctrl == null)
                    {
                        continue;
                    }
                    ShowParamInfo paramInfo = ctrl.Tag as ShowParamInfo;
                    if ((paramInfo == null) || (paramInfo.ShowParamID != showParamId))
                    {
                        continue;
                    }

                    findComboBox = ctrl as ComboBox;
                    break;
                }

            }
            return findComboBox;
        }
        /// <summary>
        /// OK commits and closes; Cancel closes without calling ModifyParam, so queued edits are
        /// dropped.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            ModifyParam();
            this.Close();
        }
        /// <summary>
        /// RefreshUI copies the clone into the original before the queued edits are applied to it.
        /// Coefficients are recalculated only after every parameter change so they reflect the
        /// final values. Rand joins the full-scale value and the unit; for example, 100 and "mV"
        /// give "100mV". The file header is updated last.
        /// </summary>
        private void ModifyParam()
        {
            m_YYChannelInfo.RefreshUI(m_CloneChannelInfo);
            m_YYChannelInfo.ModifyParam();
            // Re-applies the engineering unit to the original's hardware channel first, then each
            // queued parameter.
            ModiyDynamaticParam(m_YYChannelInfo);
            HardChannel nomalChn = m_YYChannelInfo.m_HardChannel;
            nomalChn.CalcChannelCoiefs();
            ChannelGroup channelGroup = GetChannelGroup(m_YYChannelInfo);
            if (channelGroup != null)
            {
                HardWareSignal hardWareSignal = m_YYChannelInfo.Signal as HardWareSignal;
                if (hardWareSignal != null)
                {
                    hardWareSignal.UpdateSignalAttri(nomalChn, channelGroup, true);
                }
            }
            // Unit is read back from the signal after UpdateSignalAttri, so it reflects any change
            // made there.
            m_YYChannelInfo.Unit = m_YYChannelInfo.Signal.GetUnit();
            m_YYChannelInfo.Rand = nomalChn.m_fltFullValue + m_YYChannelInfo.Unit;
            m_AnalysisTime.UpdateFileHeaderInfo();
        }
        /// <summary>
        /// ID 9 needs the capacitor coefficient for the channel's instrument, interface and channel
        /// type. ID 15 is routed to the analysis time's repair-channel setting. Every other ID goes
        /// to the hardware channel's ModifyParam.
        /// </summary>
        private void ModiyDynamaticParam(WPFChannelInfo info)
        {
            ModifyEngiUnit(info, info.EngiUnit);
            ChannelGroup channelGroup = GetChannelGroup(info);
            HardChannel hardChnl = info.m_HardChannel;
            // Falls back to interface type 4 when the channel's group cannot be found.
            int ifType = 4;
            if (channelGroup != null)
            {
                ifType = channelGroup.GetInterfaceType();
            }
            float capacitorCoef = m_IHardWareCtrl.GetCapacitorTypeCoief(hardChnl.m_nInstrumentType, ifType, hardChnl.ChannelType);

            if (DicParamInfoAndValue.Count > 0)
            {
                string str;
                foreach (int showParamId in DicParamInfoAndValue.Keys)
                {
                    str = DicParamInfoAndValue[showParamId];
                    if (showParamId == 9)
                    {
                        hardChnl.ModifyIntegralUnit(str, capacitorCoef);
                    }
                    else if (showParamId == 15)
                    {
                        info.m_AnalysisTime.SetRepairChn(info.m_InstruementManage, info.m_HardChannel, str);
                    }
                    else
                    {
                        hardChnl.ModifyParam(showParamId, str, true);
                    }
                }
            }
        }
        /// <summary>
        /// Finds the group by the hardware channel's group ID and machine IP in the channel's group
        /// manager; it can return null, and every caller checks for that.
        /// </summary>
        private ChannelGroup GetChannelGroup(WPFChannelInfo info)
        {
            if (info == null)
            {
                return null;
            }
            HardChannel hardChnl = info.m_HardChannel;
            ChannelGroup channelGroup;

            int groupId = hardChnl.m_nChannelGroupID;
            string machineIp = hardChnl.m_strMachineIP;
            GroupChannelManage groupChlManage = info.m_InstruementManage;
            groupChlManage.GetGroupChannel(groupId, machineIp, out channelGroup);

            return channelGroup;
        }
        /// <summary>
        /// Besides the hardware channel, only signals of type 33 also receive the new unit text.
        /// </summary>
        private void ModifyEngiUnit(WPFChannelInfo info, string paramVal)
        {
            if (info == null)
            {
                return;
            }
            ChannelGroup channelGroup = GetChannelGroup(info);
            HardChannel hardChnl = info.m_HardChannel;

            int ifType = 4;
            if (channelGroup != null)
            {
                ifType = channelGroup.GetInterfaceType();
            }

            float capacitorCoef = m_IHardWareCtrl.GetCapacitorTypeCoief(hardChnl.m_nInstrumentType, ifType, hardChnl.ChannelType);
            hardChnl.ModifyEngiUnit(paramVal, capacitorCoef);

            Signal signal = info.Signal;
            if ((signal != null) && (signal.GetSignalType() == 33))
            {
                signal.SetUnit(paramVal);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Moving to another channel commits the current edits first, so navigation always saves.
        /// SetParam then rebuilds the window and empties the pending-edit dictionary for the new
        /// channel.
        /// </summary>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (GetPreChannel == null)
            {
                return;
            }

            WPFChannelInfo newChannel = GetPreChannel(m_YYChannelInfo);

            if (newChannel != null)
            {
                ModifyParam();
                SetParam(m_IHardWareCtrl, newChannel);
                SetPreNextButtonEnable();
            }
        }

        /// <summary>
        /// Same flow as btnPre_Click, using GetNextChannel; a null result keeps the current channel
        /// and its uncommitted edits.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (GetNextChannel == null)
            {
                return;
            }

            WPFChannelInfo newChannel = GetNextChannel(m_YYChannelInfo);

            if (newChannel != null)
            {
                ModifyParam();
                SetParam(m_IHardWareCtrl, newChannel);
                SetPreNextButtonEnable();
            }
        }
    }
}
