/*
 * Shows and edits the header of a calibration report and keeps it in an INI file named
 * DecmarcateHead.ini in the user's Templates folder. The header grid is bound to a ReportComment,
 * and its property changes are re-raised through the control's own PropertyChanged event.
 * SaveReportHead writes the ReportComment values. LoadReportHead fills the text boxes from the
 * file while m_loading is set, so the precision TextChanged handler, which otherwise saves on
 * every edit, stays quiet during the load. The source model text and the number of visible source
 * code boxes come from hardware configuration rather than from the file, and are recomputed at
 * construction and after each load.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using DH;
using DH.IO;
using DH.Windows.Controls;
namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 标定报告头部控件
    /// </summary>

    public sealed partial class ReportHeaderControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Full path of the header INI file; built once in the constructor and shared by
        /// SaveReportHead and LoadReportHead.
        /// </summary>
        private string m_fileName = string.Empty;
        /// <summary>
        /// Bound as DataContext of reportHeaderGrid; SaveReportHead reads its Target, Source and
        /// common values rather than the text boxes.
        /// </summary>
        private ReportComment m_Comment = new ReportComment();
        /// <summary>
        /// True only while LoadReportHead assigns the text boxes, so txtPrecision_TextChanged does
        /// not write the file back while it is half loaded.
        /// </summary>
        private bool m_loading = false;
        public ReportHeaderControl()
        {
            InitializeComponent();
  
            lbUnitName.Content = "%";
            this.reportHeaderGrid.DataContext = m_Comment;
            // Subscribing here routes every ReportComment change to subscribers of this control's
            // PropertyChanged.
            m_Comment.PropertyChanged += new PropertyChangedEventHandler(OnCommentPropertyChanged);
            // 设置信号类型名............
            SetSignalTypeName();
            // Starts with the absolute precision box visible and the relative box narrowed to
            // width 38.
            this.ShowAbsolutePrecision(true);

            m_fileName = Environment.GetFolderPath(Environment.SpecialFolder.Templates);
            // A separator is appended only when the folder path lacks one, so the file name is
            // never fused onto the folder name.
            if (!m_fileName.EndsWith("\\"))
                m_fileName+=  "\\";
            m_fileName += "DecmarcateHead.ini";
        }

        /// <summary>
        /// Sets txtSourceModel from the detected signal source type, then adjusts the source code
        /// boxes to the port count.
        /// </summary>
        public void SetSignalTypeName()
        {
            CommonIniFile cif = new CommonIniFile(ValteRio.HardWareCfgPath);
            // A missing IsDynaticWave key reads as 0, so the non-wave text is chosen.
            bool  bwave = cif.ReadInt("SystemParameter", "IsDynaticWave", 0) == 1;


            // Each listed type maps to one localized text; the default branch leaves the previous
            // text in place, but SetSignalSourceBianhao still runs afterwards.
            switch (SignalSourceHelper.GetSignalSourceType())
            {
                case SignalSourceType.DH43018:
                    // With the LorreRex version, DH43018 always shows the fixed model text and the
                    // wave flag is ignored.
                    if (DemarcateEnv.DemarcateVersion == DemarcateVersion.LorreRex)
                        txtSourceModel.Text = "DH43015";
                    else  if (bwave )
                    {
                        txtSourceModel.Text = MultiLanguage.GetText(35754);
                    }
                    else
                    {
                        txtSourceModel.Text = MultiLanguage.GetText(35751);
                    }
                    break;
                case SignalSourceType.DH43019:
                    txtSourceModel.Text = MultiLanguage.GetText(35752);
                    break;
                case SignalSourceType.Agilent:
                    txtSourceModel.Text = MultiLanguage.GetText(35398);
                    break;
                case SignalSourceType.ChnSignal:
                    txtSourceModel.Text = MultiLanguage.GetText(35739);
                    break;
                case SignalSourceType.Unknown:
                    txtSourceModel.Text = MultiLanguage.GetText(35426);
                    break;
                case SignalSourceType.Inside://adjust signal
                    txtSourceModel.Text = MultiLanguage.GetText(41402);
                    break;
                default: break;
            }
            SetSignalSourceBianhao();
        }

        /// <summary>
        /// Shows one, two or three source code boxes to match how many ports the hardware reports
        /// for the current source type.
        /// </summary>
        void SetSignalSourceBianhao()
        {
            System.Collections.Generic.List<int> PortIDList;
            int nBaudRate;
            // If the lookup fails, the boxes keep their current visibility and text; only the port
            // count is used below.
            if(!DemarcateEnv.Instance.HardWare.GetSignalPortAndBoundRate((int)SignalSourceHelper.GetSignalSourceType(),out PortIDList,out nBaudRate))
                return;
            // A count of 1 shows only the first box, 2 shows the first two and 3 shows all three;
            // 0 or more than 3 falls back to the single-box layout. Hidden boxes are also emptied,
            // while visible ones keep their text, and Hidden rather than Collapsed keeps their
            // layout space.
            switch(PortIDList.Count)
            {
                case 1:
                    txtSourceCode.Visibility = Visibility.Visible;
                    txtSourceCode1.Visibility = Visibility.Hidden;
                    txtSourceCode1.Text = "";
                    txtSourceCode2.Visibility = Visibility.Hidden;
                    txtSourceCode2.Text = "";
                    break;

                case 2:
                    txtSourceCode.Visibility = Visibility.Visible;
                    txtSourceCode1.Visibility = Visibility.Visible;
                    txtSourceCode2.Visibility=Visibility.Hidden;
                    txtSourceCode2.Text = "";
                    break;

                case 3:
                    txtSourceCode.Visibility = Visibility.Visible;
                    txtSourceCode1.Visibility = Visibility.Visible;
                    txtSourceCode2.Visibility = Visibility.Visible;
                    break;
                default:
                    //为了防止项目无法在没有SHunt1，SHunt2硬件的时候运行
                    txtSourceCode.Visibility = Visibility.Visible;
                    txtSourceCode1.Visibility = Visibility.Hidden;
                    txtSourceCode1.Text = "";
                    txtSourceCode2.Visibility = Visibility.Hidden;
                    txtSourceCode2.Text = "";
                    break;
            }
        }

        /// <summary>
        /// true narrows the relative precision box to 38 and shows the sign, absolute box and unit
        /// label beside it; false hides those three and widens the box to 95 to fill the gap.
        /// </summary>
        public void ShowAbsolutePrecision(bool isAbsolutePrecisionEnabled)
        {
            if (isAbsolutePrecisionEnabled)
            {
                txtTargetPrecision.Width = 38;
                lbSign.Visibility = txtAbsTargetPrecision.Visibility = lbAbsTargetPrecisionUnit.Visibility = Visibility.Visible;
            }
            else
            {
                txtTargetPrecision.Width = 95;
                lbSign.Visibility = txtAbsTargetPrecision.Visibility = lbAbsTargetPrecisionUnit.Visibility = Visibility.Hidden;
            }
        }
        public void SaveReportHead()
        {
            // Writes eleven keys from m_Comment into the Target, Source and Common sections; the
            // source model is not stored because SetSignalTypeName derives it from hardware.
            IniFile iniFile = IniFile.CreateInstance(m_fileName);

            iniFile.WriteIniKey("Target", "Model", m_Comment.Target.Model);
            iniFile.WriteIniKey("Target", "Code", m_Comment.Target.Code);
            iniFile.WriteIniKey("Target", "Precision", m_Comment.Target.Precision);
            iniFile.WriteIniKey("Target", "AbsPrecision", m_Comment.Target.AbsPrecision);

            iniFile.WriteIniKey("Source", "Code", m_Comment.Source.Code);
            iniFile.WriteIniKey("Source", "Code1", m_Comment.Source.Code1);
            iniFile.WriteIniKey("Source", "Code2", m_Comment.Source.Code2);
            iniFile.WriteIniKey("Source", "Precision", m_Comment.Source.Precision);

            iniFile.WriteIniKey("Common", "Temperature", m_Comment.Temperature);
            iniFile.WriteIniKey("Common", "Humidity", m_Comment.Humidity);
            iniFile.WriteIniKey("Common", "Operator", m_Comment.Operator);
        }
        /// <summary>
        /// 加载报表表头
        /// </summary>
        public void LoadReportHead()
        {
            IniFile IniFile = IniFile.CreateInstance(m_fileName);
            // Raised before the first assignment and lowered after the last, so precision box
            // changes made here do not trigger SaveReportHead partway through the load.
            m_loading = true;

            txtTargetModel.Text = IniFile.GetIniKeyValue("Target", "Model");
            txtTargetCode.Text = IniFile.GetIniKeyValue("Target", "Code");
            // Setting a precision box raises txtPrecision_TextChanged, which does not save while
            // loading.
            txtTargetPrecision.Text = IniFile.GetIniKeyValue("Target", "Precision");
            txtAbsTargetPrecision.Text = IniFile.GetIniKeyValue("Target", "AbsPrecision");

            txtSourceCode.Text = IniFile.GetIniKeyValue("Source", "Code");
            txtSourceCode1.Text = IniFile.GetIniKeyValue("Source", "Code1");
            txtSourceCode2.Text = IniFile.GetIniKeyValue("Source", "Code2");
            txtSourcePrecision.Text = IniFile.GetIniKeyValue("Source", "Precision");

            txtTemperature.Text = IniFile.GetIniKeyValue("Common", "Temperature");
            txtHumidity.Text = IniFile.GetIniKeyValue("Common", "Humidity");
            txtOperator.Text = IniFile.GetIniKeyValue("Common", "Operator");
            // The flag drops before SetSignalTypeName runs; that call refreshes the source model
            // and, through SetSignalSourceBianhao, empties Code1 or Code2 again if the current
            // hardware reports fewer ports than when they were saved.
            m_loading = false;

            // 特殊项的填写=============
            SetSignalTypeName();
            
        }
        /// <summary>
        /// Re-raises a ReportComment change through cp with the ReportComment, not this control, as
        /// sender; nothing happens when there are no subscribers.
        /// </summary>
        private void OnCommentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (cp != null)
                cp(sender, e);
        }
        /// <summary>
        /// 清理内容.
        /// 对外接口
        /// </summary>
        public void Clear()
        {
            // Only target model, code and relative precision plus the common fields are emptied;
            // source fields and absolute precision keep their values. The empty precision text
            // does not cause a save, since txtPrecision_TextChanged skips empty text.
            txtTargetModel.Text = txtTargetCode.Text = txtTargetPrecision.Text = string.Empty;
            txtTemperature.Text = txtHumidity.Text = txtOperator.Text = string.Empty;
        }

        /// <summary>
        /// Exposes the ReportComment instance that SaveReportHead reads from.
        /// </summary>
        public ReportComment Comment
        {
            get{ return m_Comment;}
            set { m_Comment = value; }
        }

        public void ClearTargetPrecision()
        {
            txtTargetPrecision.Text = string.Empty;
        }

        /// <summary>
        /// Replaces the unit label after the relative target precision box, which the constructor
        /// sets to percent.
        /// </summary>
        public void SetTargetPrecisionUnit(string unitName)
        {
            lbUnitName.Content = unitName;
        }

        /// <summary>
        /// Sets the unit label shown after the absolute target precision box.
        /// </summary>
        public void SetEngineerUnit(string unitName)
        {
            lbAbsTargetPrecisionUnit.Content = unitName;
        }

        /// <summary>
        /// 验证是否是合法的字符串值
        /// 如果是则返回true,否则弹出错误提示并且返回false
        /// </summary>
        /// <param name="targetCtrl">要验证的控件</param>
        /// <param name="promptMsg">当targetCtrl的Text为空时显示的消息</param>
        private bool ValidateStringTextBox(TextBox targetCtrl, string promptMsg)
        {
            // On failure a localized message box is shown and focus moves to the offending box so
            // the user can correct it.
            if (StringValidator.IsEmpty(targetCtrl.Text))
            {
                MessageBox.Show(promptMsg, MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                targetCtrl.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 验证是否是合法的控件值
        /// 如果是则返回true,否则弹出错误提示并且返回false
        /// </summary>
        /// <param name="targetCtrl">要验证的控件</param>
        /// <param name="emptyMsg">当targetCtrl的Text为空时显示的消息</param>
        /// <param name="errorFmtMsg">格式不正确时的消息</param>
        private bool ValidateSingleTextBox(TextBox targetCtrl, string emptyMsg, string errorFmtMsg)
        {
            // Emptiness is tested on trimmed text, while Single.TryParse parses the original text
            // under the current culture, whose default number styles accept surrounding spaces.
            if (targetCtrl.Text.Trim().Length < 1)
            {
                MessageBox.Show(emptyMsg, MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                targetCtrl.Focus();
                return false;
            }

            float val = 0;
            bool success = Single.TryParse(targetCtrl.Text, out val);
            if (success == false)
            {
                MessageBox.Show(errorFmtMsg, MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                targetCtrl.Focus();
                return false;
            }
            return true;

        }

        /// <summary>
        /// Both precision boxes are enabled or disabled together; Validate skips the relative
        /// precision check while they are disabled.
        /// </summary>
        public void EnablePrecision(bool enabled)
        {
            this.txtAbsTargetPrecision.IsEnabled = this.txtTargetPrecision.IsEnabled = enabled;
        }

        /// <summary>
        /// 验证输入
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            // Checks run in this fixed order and the method returns false at the first one that
            // fails; absolute precision and the Code1 and Code2 boxes are not checked.
            if (txtTargetModel.IsEmpty(MultiLanguage.GetText(35427)))
                return false;
            if (txtTargetCode.IsEmpty(MultiLanguage.GetText(35428)))
                return false;
            if (txtTargetPrecision.IsEnabled && !txtTargetPrecision.IsDecimal(MultiLanguage.GetText(35429), MultiLanguage.GetText(35430), NumberType.NoEngNumberOnly))
                return false;
            if (txtSourceModel.IsEmpty(MultiLanguage.GetText(35431)))
                return false;
            if (txtSourceCode.IsEmpty(MultiLanguage.GetText(35432)))
                return false;
            if (!txtSourcePrecision.IsDecimal(MultiLanguage.GetText(35433), MultiLanguage.GetText(35434), NumberType.NoEngNumberOnly))
                return false;
            if (!txtTemperature.IsDecimal(MultiLanguage.GetText(35435), MultiLanguage.GetText(35436), NumberType.NoEngNumberOnly))
                return false;
            if (!txtHumidity.IsDecimal(MultiLanguage.GetText(35437), MultiLanguage.GetText(35438), NumberType.NoEngNumberOnly))
                return false;
            if (txtOperator.IsEmpty(MultiLanguage.GetText(35439)))
                return false;

            return true;

        }
        #region INotifyPropertyChanged Members
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Backing delegate for PropertyChanged; OnCommentPropertyChanged invokes it directly.
        /// </summary>
        event PropertyChangedEventHandler cp;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { cp += value; }
            remove { cp -= value; }
        }

        #endregion
        /// <summary>
        /// Saves the whole header each time a precision box changes, so an edited precision
        /// persists without an explicit save; empty text and changes made during LoadReportHead are
        /// skipped.
        /// </summary>
        private void txtPrecision_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            string text = textBox.Text;
            if (!m_loading && !string.IsNullOrEmpty(text))
            {
                SaveReportHead();
            }
        }
    }
}
