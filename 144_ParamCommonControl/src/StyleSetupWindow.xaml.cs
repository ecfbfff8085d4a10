/*
 * Edits a chart style: the user picks a preset, then adjusts fonts, colours, background opacities,
 * line colours and axis scale counts, and either commits or reverts. On load, the style set's
 * current preset selects the combo entry, and InitStyle clones that preset into a DHStyleParamter
 * bound as DataContext, so edits touch only the copy. OK converts the edited fonts back to
 * System.Drawing fonts and stores the copy in the style set. It also writes line colours to
 * MiddleData and scale counts to ViewDefine and an INI file, then raises the style change event.
 * Cancel restores the preset recorded on the most recent activation. m_ChartStyleSet must be
 * assigned before the window is shown, since OnActivated, Loaded and OnClosed all use it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Display;
using FenbeVel;

namespace ParamCommonControl
{
    /// <summary>
    /// 风格设置窗口
    /// </summary>
    public partial class StyleSetupWindow : Window
    {
        /// <summary>
        /// Text that btnDefault_Click writes into both scale boxes; it is kept as a string so it
        /// can be assigned to TextBox.Text directly.
        /// </summary>
        const string DefaultScaleCount = "10";
        /// <summary>
        /// 风格参数集合
        /// </summary>
        public Common.ChartStyleParamSet m_ChartStyleSet;

        /// <summary>
        /// 旧风格参数
        /// </summary>
        public CHART_STYLE m_nOldStyle = CHART_STYLE.DEFAULT;

        /// <summary>
        /// 当前编辑的风格参数
        /// </summary>
        public DHStyleParamter DHParamter { get; set; }

        /// <summary>
        /// 构造函数
        /// 
        /// </summary>
        public StyleSetupWindow()
        {
            // Must run first, because the named controls used below are null until the XAML is
            // loaded.
            InitializeComponent();
            // From here on, any change to cmbStyle.SelectedIndex switches the style set to that
            // preset and rebuilds the edited copy, including the change made in the Loaded
            // handler.
            this.cmbStyle.SelectionChanged += new SelectionChangedEventHandler(cmbStyle_SelectionChanged);
            this.Loaded += new RoutedEventHandler(StyleSetupWindow_Loaded);
        }

        /// <summary>
        /// Binds gridLine to a LinesColor built from the shared MiddleData colour list, so
        /// line-colour edits stay local until OK copies them back.
        /// </summary>
        private void InitLineColor()
        {
            bool bUseUserColor = MiddleData.m_bUseUserColor;
            List<int> lstColor = MiddleData.m_lstColor;
            LinesColor objtColor = new LinesColor();
            objtColor.SetParam(lstColor);
            this.gridLine.DataContext = objtColor;
            // The check box shows the inverse of m_bUseUserColor, and btnOK_Click writes the
            // inverse back, so a checked box means user colours are off.
            this.cbCustom.IsChecked = !bUseUserColor;
        }

        /// <summary>
        /// Reads DHParamter, so it must run after InitStyle; each slider takes the alpha of the
        /// matching background colour in the edited copy.
        /// </summary>
        private void InitSplide()
        {
            this.OpacityValueLine.Value = DHParamter.Paramter.ClrInfoTitleBack.A;
            this.OpacityValueCusor.Value = DHParamter.Paramter.ClrInfoBack.A;
            this.OpacityValueNote.Value = DHParamter.Paramter.ClrNoteBack.A;
        }

        /// <summary>
        /// Runs on every activation, so m_nOldStyle holds the preset active when the window last
        /// gained focus; btnCancel_Click reverts to it.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            m_nOldStyle = m_ChartStyleSet.GetStyleEnum();
            base.OnActivated(e);
        }

        /// <summary>
        /// Runs on every close, whether by OK, Cancel or the title bar.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            m_ChartStyleSet.SetStyleType();
            base.OnClosed(e);
        }

        private void cmbStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index is cast to CHART_STYLE, so combo item order must match the enum order; the
            // same index reaches InitStyle, where 3 turns on colour editing.
            m_ChartStyleSet.SetStyle((CHART_STYLE)cmbStyle.SelectedIndex, false);
            InitStyle(m_ChartStyleSet.GetStyle(), this.cmbStyle.SelectedIndex);
        }

        /// <summary>
        /// Walks the logical tree recursively. ComboBoxes become read-only and have their drop-down
        /// shut as soon as it opens, toggle buttons are disabled, and other dependency objects are
        /// searched further; children of combos and toggles are not visited.
        /// </summary>
        private void SetStyleComboBoxReadOnly(DependencyObject reference, bool isReadOnly)
        {
            var childs = LogicalTreeHelper.GetChildren(reference);
            foreach (var item in childs)
            {
                if (item is ComboBox)
                {
                    var cmb = item as ComboBox;
                    // Unsubscribing first means repeated calls with true keep a single
                    // subscription, and a call with false leaves none.
                    cmb.DropDownOpened -= ComboBox_DropDownOpend;
                    if (isReadOnly)
                    {
                        cmb.DropDownOpened += ComboBox_DropDownOpend;
                        cmb.IsReadOnly = true;
                    }
                    else
                    {
                        cmb.IsReadOnly = false;
                    }

                }
                else if (item is System.Windows.Controls.Primitives.ToggleButton)
                {
                    var tog = item as System.Windows.Controls.Primitives.ToggleButton;
                    if (isReadOnly)
                    {
                        tog.IsEnabled = false;
                    }
                    else
                    {
                        tog.IsEnabled = true;
                    }
                }
                else if (item is DependencyObject)
                {
                    // GetChildren can also yield non-DependencyObject items such as strings; those
                    // fall through every branch and are skipped.
                    this.SetStyleComboBoxReadOnly((DependencyObject)item, isReadOnly);
                }
            }
        }

        /// <summary>
        /// Closing the list the moment it opens stops the selection from being changed through the
        /// drop-down.
        /// </summary>
        private void ComboBox_DropDownOpend(object sender, EventArgs e)
        {
            (sender as ComboBox).IsDropDownOpen = false;
        }

        /// <summary>
        /// Order matters: the combo index picks the preset, InitStyle builds DHParamter, and only
        /// then can InitSplide read its colours.
        /// </summary>
        void StyleSetupWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.cmbStyle.SelectedIndex = (int)m_ChartStyleSet.GetStyleEnum();
            InitStyle(m_ChartStyleSet.GetStyle(), this.cmbStyle.SelectedIndex);
            this.InitLineColor();
            InitXYSCale();
            InitSplide();

        }
        /// <summary>
        /// 背景设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbBGColor_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender is one of the colour swatch rectangles; its Name picks which opacity
            // slider is reset below.
            var currentRect = sender as Rectangle;
            int nColor = 0;
            SolidColorBrush brush;
            brush = ElriTix.GetColorBrush(ref nColor, currentRect.Fill);
            // A null brush leaves the swatch as it was, but the slider reset below still runs.
            if (brush != null)
            {
                currentRect.Fill = brush;
            }

            // Choosing a colour for one of the three info backgrounds pushes its opacity slider to
            // full (255). The slider's handler then copies the new colour into the parameter; it
            // is called here too, as no ValueChanged is raised when the slider is already at maximum.
            if (currentRect.Name == "cmbTitle")
            {
                this.OpacityValueLine.Value = this.OpacityValueLine.Maximum;
                OpacityValueLine_ValueChanged(null, null);
            }
            else if (currentRect.Name == "cmbInfo")
            {
                this.OpacityValueCusor.Value = this.OpacityValueCusor.Maximum;
                OpacityValueCusor_ValueChanged(null, null);
            }
            else if (currentRect.Name == "cmbNoteInfo")
            {
                this.OpacityValueNote.Value = this.OpacityValueNote.Maximum;
                OpacityValueNote_ValueChanged(null, null);
            }
        }

        /// <summary>
        /// 设置风格参数窗口显示
        /// </summary>
        /// <param name="p"></param>
        /// <param name="index"></param>
        public void InitStyle(StyleParamter p, int index)
        {
            // With no preset, nothing is rebuilt and the previous DataContext stays bound.
            if (null == p)
            {
                return;
            }
            // Editing a clone keeps the style set's own preset unchanged until btnOK_Click stores
            // a new one; the lists feed the font, size, line type and weight choices in the bound
            // controls.
            DHParamter = new DHStyleParamter
            {
                Paramter = p.Clone(),
                Families = System.Drawing.FontFamily.Families.Select(f => f.Name).ToList(),
                SizeList = new[] { 6.0f, 8.0f, 9.0f, 10.0f, 11.0f, 12.0f, 14.0f, 18.0f, 24.0f, 30.0f, 36.0f, 48.0f },
                LineTypeList = new List<string> { "1 0", "1 1", "2 1", "2 2", "4 2", "3 1 1 1 1 1" },
                LineWeightList = new List<double> { 1, 2, 3, 4, 5, 6 }
            };
            // Only preset index 3 sets IsColorEdit; other presets keep the default value.
            if (index == 3)
            {
                this.DHParamter.IsColorEdit = true;
            }
            // Each font is converted only if present; a null font leaves the matching DH font at
            // its default.
            if (p.FontTitle != null)
            {
                DHParamter.DHFontTitle = GetDHFont(p.FontTitle);
            }
            if (p.FontXAxis != null)
            {
                DHParamter.DHFontXAxis = GetDHFont(p.FontXAxis);
            }
            if (p.FontYAxis != null)
            {
                DHParamter.DHFontYAxis = GetDHFont(p.FontYAxis);
            }
            if (p.FontChannel != null)
            {
                DHParamter.DHFontChannel = GetDHFont(p.FontChannel);
            }
            if (p.FontInfoTitle != null)
            {
                DHParamter.DHFontInfoTitle = GetDHFont(p.FontInfoTitle);
            }
            if (p.FontInfo != null)
            {
                DHParamter.DHFontInfo = GetDHFont(p.FontInfo);
            }
            if (p.FontNote != null)
            {
                DHParamter.DHFontNote = GetDHFont(p.FontNote);
            }
            this.DataContext = DHParamter;
        }


        /// <summary>
        /// Uses the System.Drawing.FontStyle bits Bold = 1 and Italic = 2. For example, style 3
        /// gives both flags true, while Underline (4) and Strikeout (8) are dropped.
        /// </summary>
        private DHFont GetDHFont(System.Drawing.Font font)
        {
            return new DHFont
            {
                FontFamily = font.FontFamily.Name,
                FontSize = font.Size,
                IsBold = (1 & (int)font.Style) == 1,
                IsItalic = (2 & (int)font.Style) == 2
            };
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Cloning again keeps the bound copy separate from the object handed to the style set.
            StyleParamter newParamter = DHParamter.Paramter.Clone();
            newParamter.FontNote = GetFont(DHParamter.DHFontNote);
            newParamter.FontChannel = GetFont(DHParamter.DHFontChannel);
            newParamter.FontInfo = GetFont(DHParamter.DHFontInfo);
            newParamter.FontInfoTitle = GetFont(DHParamter.DHFontInfoTitle);
            newParamter.FontTitle = GetFont(DHParamter.DHFontTitle);
            newParamter.FontXAxis = GetFont(DHParamter.DHFontXAxis);
            newParamter.FontYAxis = GetFont(DHParamter.DHFontYAxis);

            m_ChartStyleSet.SetStyle(newParamter);

            // Line colours are stored back as ARGB integers, the same form InitLineColor reads
            // from MiddleData.
            var dt = this.gridLine.DataContext as LinesColor;
            if (dt != null)
            {
                var list = dt.lstColor;
                List<int> lstColor = new List<int>();
                if (list != null && list.Count > 0)
                {
                    foreach (System.Drawing.Color item in list)
                    {
                        int value = item.ToArgb();
                        lstColor.Add(value);
                    }
                }
                MiddleData.m_bUseUserColor = !(bool)this.cbCustom.IsChecked;
                MiddleData.m_lstColor = lstColor;
            }
            // Parses both scale boxes; their LostFocus handlers have already reset any entry
            // outside 1 to 20.
            UpdateXYSCale();
            // Raised only after style, line colours and scales are all stored, so listeners see
            // the complete change.
            m_ChartStyleSet.FireSyleChangeEvent();
            Close();
        }

        /// <summary>
        /// The inverse of GetDHFont. For example, IsBold true and IsItalic false gives style 1,
        /// which is Bold.
        /// </summary>
        private System.Drawing.Font GetFont(DHFont font)
        {
            return new System.Drawing.Font(font.FontFamily, font.FontSize, (System.Drawing.FontStyle)((font.IsBold ? 1 : 0) | (font.IsItalic ? 2 : 0)));
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The edited copy is discarded, and MiddleData and the scale counts are not touched.
            m_ChartStyleSet.SetStyle(m_nOldStyle, false);
            InitStyle(m_ChartStyleSet.GetStyle(), this.cmbStyle.SelectedIndex);
            Close();
        }

        private void btnDefault_Click(object sender, RoutedEventArgs e)
        {
            // Passes true where a plain selection change passes false, then rebuilds the edited
            // copy from the result.
            m_ChartStyleSet.SetStyle((CHART_STYLE)cmbStyle.SelectedIndex, true);
            InitStyle(m_ChartStyleSet.GetStyle(), this.cmbStyle.SelectedIndex);
            var dt = this.gridLine.DataContext as LinesColor;
            if (dt != null)
            {
                List<int> lstColor = new List<int>();
                // Keeps the current number of line colours, replacing each with MiddleData's
                // default for that index.
                for (int i = 0; i < dt.lstColor.Count; i++)
                {
                    lstColor.Add(MiddleData.GetDefaultColor(i));
                }
                dt.SetParam(lstColor);
            }
            // The defaults only go into the boxes; ViewDefine and the INI file change only if OK
            // is pressed.
            this.xScale.Text = DefaultScaleCount;
            this.yScale.Text = DefaultScaleCount;
            // Re-syncs the sliders with the alphas of the reloaded preset.
            InitSplide();
        }

        /// <summary>
        /// Ignores sender and e, so it can be called with nulls. It keeps the swatch's RGB and sets
        /// alpha from the slider. For example, slider 128 on red gives ClrInfoTitleBack = (128,
        /// 255, 0, 0). Non-solid brushes are ignored.
        /// </summary>
        private void OpacityValueLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var brush = this.cmbTitle.Fill;
            if (brush is SolidColorBrush)
            {
                var color = (brush as SolidColorBrush).Color;
                color.A = (byte)this.OpacityValueLine.Value;
                this.cmbTitle.Fill = new SolidColorBrush(color);
                this.DHParamter.Paramter.ClrInfoTitleBack = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            }
        }

        /// <summary>
        /// Same as the title handler, for the cursor info swatch and ClrInfoBack.
        /// </summary>
        private void OpacityValueCusor_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var brush = this.cmbInfo.Fill;
            if (brush is SolidColorBrush)
            {
                var color = (brush as SolidColorBrush).Color;
                color.A = (byte)this.OpacityValueCusor.Value;
                this.cmbInfo.Fill = new SolidColorBrush(color);
                this.DHParamter.Paramter.ClrInfoBack = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            }
        }

        /// <summary>
        /// Same as the title handler, for the note swatch and ClrNoteBack.
        /// </summary>
        private void OpacityValueNote_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var brush = this.cmbNoteInfo.Fill;
            if (brush is SolidColorBrush)
            {
                var color = (brush as SolidColorBrush).Color;
                color.A = (byte)this.OpacityValueNote.Value;
                this.cmbNoteInfo.Fill = new SolidColorBrush(color);
                this.DHParamter.Paramter.ClrNoteBack = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            }
        }

        /// <summary>
        /// The boxes start from the scale counts currently in effect.
        /// </summary>
        private void InitXYSCale()
        {
            this.xScale.Text = ViewDefine.X_SCALE_COUNT.ToString();
            this.yScale.Text = ViewDefine.Y_SCALE_COUNT.ToString();
        }
        private void UpdateXYSCale()
        {
            // int.Parse throws on text that is not a whole number.
            int xs = int.Parse(this.xScale.Text);
            int ys = int.Parse(this.yScale.Text);
            ViewDefine.X_SCALE_COUNT = xs;
            ViewDefine.Y_SCALE_COUNT = ys;
            // Persists both counts in the SystemParameter section of the hardware config file, as
            // well as updating ViewDefine in memory.
            ObdeVio.CommonIniFile ini = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            ini.WriteString("SystemParameter", "XScaleCount", xs.ToString());
            ini.WriteString("SystemParameter", "YScaleCount", ys.ToString());
        }

        /// <summary>
        /// Accepts 1 to 20 inclusive. Anything else, e.g. "0", "25" or "abc", reverts the box to
        /// the current Y_SCALE_COUNT.
        /// </summary>
        private void yScale_LostFocus(object sender, RoutedEventArgs e)
        {
            var ss = sender as TextBox;
            int ys = 0;
            if (int.TryParse(ss.Text, out ys))
            {
                if (ys < 1 || ys > 20)
                {
                    ss.Text = ViewDefine.Y_SCALE_COUNT.ToString();
                }
            }
            else
            {
                ss.Text = ViewDefine.Y_SCALE_COUNT.ToString();
            }
        }

        /// <summary>
        /// Enter runs the same check as losing focus; null is passed for the unused event args.
        /// </summary>
        private void yScale_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    yScale_LostFocus(sender, null);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same 1 to 20 check as yScale_LostFocus, reverting to the current X_SCALE_COUNT.
        /// </summary>
        private void xScale_LostFocus(object sender, RoutedEventArgs e)
        {
            var ss = sender as TextBox;
            int wh = 0;
            if (int.TryParse(ss.Text, out wh))
            {
                if (wh < 1 || wh > 20)
                {
                    ss.Text = ViewDefine.X_SCALE_COUNT.ToString();
                }
            }
            else
            {
                ss.Text = ViewDefine.X_SCALE_COUNT.ToString();
            }
        }

        /// <summary>
        /// Enter validates the X box the same way as losing focus.
        /// </summary>
        private void xScale_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    xScale_LostFocus(sender, null);
                    break;
                default:
                    break;
            }
        }

    }
}
