/*
 * Wraps a colour picker in a dialog and copies its choices into public properties that the caller
 * reads after the dialog closes: colour, line-style index, line-weight index and a current-only
 * flag. SetParam seeds both the picker and these properties. After that, each picker event
 * overwrites one property, and the OK/Cancel event sets DialogResult and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Display;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// 曲线颜色
    /// </summary>
    public partial class HeatColorDialog : FenbeVel.DHWindow
    {
        public Color SelectedColor { get; set; }
        public int SelectedLineType { get; set; }
        /// <summary>
        /// Zero-based index: SetParam stores bold - 1 and the weight menu writes its item index
        /// directly, so a weight of 3 is kept as 2.
        /// </summary>
        public int SelectedLineWeight { get; set; }
        public bool IsCurrentChecked { get; set; }

        public HeatColorDialog()
        {
            InitializeComponent();
            colorPicker.LineTypeClick += new RoutedEventHandler(colorPicker_MenuItemClick);
            colorPicker.LineWeightClick += new RoutedEventHandler(colorPicker_LineWeightClick);
            colorPicker.SelectedColorChanged += new RoutedPropertyChangedEventHandler<Color>(colorPicker_SelectedColorChanged);
            colorPicker.OKCancelClick += new RoutedEventHandler(colorPicker_OKCancelClick);
            colorPicker.CurrentChanged += new RoutedEventHandler(colorPicker_CurrentChanged);

            // Ties the dialog to the application's main window so it stays above that window.
            this.Owner = Application.Current.MainWindow;
        }

        private void colorPicker_CurrentChanged(object sender, RoutedEventArgs e)
        {
            IndexRoutedEventArgs arg = e as IndexRoutedEventArgs;
            if (arg != null)
            {

                // Picker choice index 0 means checked; any other index clears the flag.
                this.IsCurrentChecked = arg.Index == 0;
            }
        }

        public void SetParam(Color clr, int style, int bold,bool _IsCurrentChecked)
        {
            this.SelectedColor = this.colorPicker.SelectedColor = clr;
            this.SelectedLineType = this.colorPicker.LineStyle = style;
            // The picker receives the same zero-based weight, so its initial highlight matches
            // what the weight menu reports back.
            this.SelectedLineWeight = this.colorPicker.LineBold = bold-1;
            this.IsCurrentChecked = this.colorPicker.IsCurrentChecked = _IsCurrentChecked;
        }

        /// <summary>
        /// 选择结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void colorPicker_OKCancelClick(object sender, RoutedEventArgs e)
        {
            IndexRoutedEventArgs arg = e as IndexRoutedEventArgs;
            if (arg != null)
            {
                // Index 0 counts as Cancel (false) and any other index as OK (true); setting
                // DialogResult requires the window to have been opened with ShowDialog.
                this.DialogResult = arg.Index != 0;
            }
            // Closes even when the event carries no index, in which case DialogResult is left
            // unset.
            this.Close();
        }

        /// <summary>
        /// 选择新颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void colorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            this.SelectedColor = e.NewValue;
        }

        /// <summary>
        /// 选择线型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void colorPicker_MenuItemClick(object sender, RoutedEventArgs e)
        {
            IndexRoutedEventArgs arg = e as IndexRoutedEventArgs;
            if (arg != null)
            {
                this.SelectedLineType = arg.Index;
            }
        }

        /// <summary>
        /// 选择线粗
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void colorPicker_LineWeightClick(object sender, RoutedEventArgs e)
        {
            IndexRoutedEventArgs arg = e as IndexRoutedEventArgs;
            if (arg != null)
            {
                this.SelectedLineWeight = arg.Index;
            }
        }
    }
}
