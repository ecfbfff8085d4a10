/*
 * Wraps a color picker in a dialog owned by the application's main window and mirrors the picker's
 * choices into three public properties. SetParam seeds both the picker and the properties, and
 * each picker event then overwrites one property: color, line type or line weight. The OK/Cancel
 * event sets DialogResult from the clicked index and closes the window. Line weight is kept one
 * lower than the value passed to SetParam.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using FenbeVel;

namespace Display
{
    /// <summary>
    /// ColorDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ColorDialog : DHWindow
    {

        #region Members

        public Color SelectedColor { get; set; }
        public int SelectedLineType { get; set; }
        public int SelectedLineWeight { get; set; }

        #endregion

        #region Methods

        public ColorDialog()
        {
            InitializeComponent();

            colorPicker.OKCancelClick += new RoutedEventHandler(colorPicker_OKCancelClick);
            colorPicker.SelectedColorChanged += new RoutedPropertyChangedEventHandler<Color>(colorPicker_SelectedColorChanged);
            colorPicker.LineTypeClick += new RoutedEventHandler(colorPicker_MenuItemClick);
            colorPicker.LineWeightClick += new RoutedEventHandler(colorPicker_LineWeightClick);  

            this.Owner = Application.Current.MainWindow;
        }

        public void SetParam(Color clr, int style, int bold)
        {
            colorPicker.SelectedColor = clr;
            colorPicker.LineStyle = style;
            SelectedColor = clr;
            SelectedLineType = style;

            // The weight is shifted down by one, so bold 1 becomes 0, and SelectedLineWeight keeps
            // the shifted value rather than the one passed in.
            colorPicker.LineBold = bold - 1;
            SelectedLineWeight = bold - 1;
        }

        private void colorPicker_OKCancelClick(object sender, RoutedEventArgs e)
        {
            IndexRoutedEventArgs args = e as IndexRoutedEventArgs;

            if (args != null)
            {
                // Index 0 yields true and any other index false. If the args are not
                // IndexRoutedEventArgs, DialogResult stays unset but the window still closes.
                this.DialogResult = args.Index == 0;
            }

            Close();
        }

        private void colorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            SelectedColor = e.NewValue;
        }

        private void colorPicker_MenuItemClick(object sender, RoutedEventArgs e)
        {
            IndexRoutedEventArgs args = e as IndexRoutedEventArgs;
            if (args != null)
            {
                // The line type is the raw menu index, the same scale as the style that SetParam
                // passes in unchanged.
                SelectedLineType = args.Index;
            }
        }

        private void colorPicker_LineWeightClick(object sender, RoutedEventArgs e)
        {
            IndexRoutedEventArgs args = e as IndexRoutedEventArgs;
            if (args != null)
            {
                SelectedLineWeight = args.Index;
            }
        }

        #endregion
    }
}
