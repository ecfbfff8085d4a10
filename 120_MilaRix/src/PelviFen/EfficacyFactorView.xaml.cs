/*
 * Dialog for editing four model-validation percentages. On load it fills the numeric boxes from
 * UtilData and resets IsConfirm. Confirm stays open while any box has a binding validation error;
 * otherwise it saves changed values to the ModelValidationParam setting as a comma-separated
 * string, copies all four into UtilData, sets IsConfirm and closes. Cancel and the close button
 * only close, leaving IsConfirm false.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MilaRix;

namespace PelviFen
{
    /// <summary>
    /// EfficacyFactorView.xaml 的交互逻辑
    /// </summary>
    public partial class EfficacyFactorView : Window
    {
        public EfficacyFactorView()
        {
            InitializeComponent();
            tbTitle.Text = ObdeVio.AuthQuery.GetValue(ObdeVio.AuthQuery.CfgOption.productName);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(Window_MouseLeftButtonDown);
            this.Loaded += new RoutedEventHandler(EfficacyFactorView_Loaded);
        }

        public bool IsConfirm { get; set; }

        private void EfficacyFactorView_Loaded(object sender, RoutedEventArgs e)
        {
            FenbeVel.WpfExtFun.ValidateBinding(nbFreq, "Percent");
            FenbeVel.WpfExtFun.ValidateBinding(nbDump, "Percent");
            FenbeVel.WpfExtFun.ValidateBinding(nbGenu, "Percent");
            FenbeVel.WpfExtFun.ValidateBinding(nbMaxDump, "Percent");
            nbFreq.Value = UtilData.ValidationFreq;
            nbDump.Value = UtilData.ValidationDump;
            nbGenu.Value = UtilData.ValidationGene;
            nbMaxDump.Value = UtilData.ValidationMaxDump;
            this.IsConfirm = false;
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(nbFreq).Count > 0
                || Validation.GetErrors(nbDump).Count > 0
                || Validation.GetErrors(nbGenu).Count > 0
                || Validation.GetErrors(nbMaxDump).Count > 0
                )
            {
                return;
            }

            // The stored setting is rewritten only when at least one value differs from UtilData.
            if (UtilData.ValidationFreq != nbFreq.Value
                || UtilData.ValidationDump != nbDump.Value
                || UtilData.ValidationGene != nbGenu.Value
                || UtilData.ValidationMaxDump != nbMaxDump.Value)
            {
                // Order is nbFreq, nbDump, nbGenu, nbMaxDump; values 5, 10, 20 and 15 give
                // 5,10,20,15.
                string newValidParam = nbFreq.Value.ToString() + "," + nbDump.Value.ToString()
                    + "," + nbGenu.Value.ToString() + "," + nbMaxDump.Value.ToString();

                ObdeVio.AppCfg.Setting["ModelValidationParam"] = newValidParam;
            }

            // UtilData is updated even when nothing changed, so it always matches the boxes after
            // Confirm.
            UtilData.ValidationFreq = nbFreq.Value; 
            UtilData.ValidationDump = nbDump.Value;
            UtilData.ValidationGene = nbGenu.Value;
            UtilData.ValidationMaxDump = nbMaxDump.Value;
            this.IsConfirm = true;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only presses in the top 22 pixels drag the window.
            Rect header_rect = new Rect(0, 0, this.Width, 22);
            if (header_rect.Contains(e.GetPosition(this))) this.DragMove();
        }
    }
}
