/*
 * A dialog for editing four model validation parameters stored on ModelData.ST: frequency, dump,
 * gene and max dump. On load it calls ValidateBinding with "Percent" on each numeric box, fills
 * the boxes from ModelData.ST and clears IsConfirm. Confirm does nothing while any box has a
 * validation error. Otherwise it saves the four values as one comma-joined setting, but only if
 * one of them changed, copies them back to ModelData.ST, sets IsConfirm and closes. Cancel and the
 * close button just close, so the caller can read IsConfirm afterwards to tell whether the dialog
 * was confirmed.
 */
using TalveDor;
using ObdeVio;
using FenbeVel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ModalAnalysis
{
    public partial class EfficacyFactorView : Window
    {
        public EfficacyFactorView()
        {
            InitializeComponent();
            this.tbTitle.Text = AuthQuery.GetValue(AuthQuery.CfgOption.客户信息);
            this.MouseLeftButtonDown += Window_MouseLeftButtonDown;
            this.Loaded += EfficacyFactorView_Loaded;
        }

        void EfficacyFactorView_Loaded(object sender, RoutedEventArgs e)
        {
            this.nbFreq.ValidateBinding("Percent", true);
            this.nbDump.ValidateBinding("Percent", true);
            this.nbGenu.ValidateBinding("Percent", true);
            this.nbMaxDump.ValidateBinding("Percent", true);
            this.nbFreq.Value = ModelData.ST.ValidationFreq;
            this.nbDump.Value = ModelData.ST.ValidationDump;
            this.nbGenu.Value = ModelData.ST.ValidationGene;
            this.nbMaxDump.Value = ModelData.ST.ValidationMaxDump;
            // Reset on every load so that only a completed Confirm_Click leaves it true. Closing
            // any other way leaves it false.
            this.IsConfirm = false;
        }

        public bool IsConfirm
        {
            get;
            set;
        }
        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // A WPF validation error on any of the four boxes makes the click a no-op, and the
            // window stays open for correction.
            if(Validation.GetErrors(this.nbFreq).Count > 0
               || Validation.GetErrors(this.nbDump).Count > 0
               || Validation.GetErrors(this.nbGenu).Count > 0
               || Validation.GetErrors(this.nbMaxDump).Count > 0)
            {
                return;
            }
            // The setting is persisted only when at least one value differs. For example, values
            // 1, 2, 3 and 4 are stored as "1,2,3,4", always in the order freq, dump, gene, max
            // dump.
            if(ModelData.ST.ValidationFreq != this.nbFreq.Value
               || ModelData.ST.ValidationDump != this.nbDump.Value
               || ModelData.ST.ValidationGene != this.nbGenu.Value
               || ModelData.ST.ValidationMaxDump != this.nbMaxDump.Value)
            {
                string value = this.nbFreq.Value.ToString()
                               + "," + this.nbDump.Value.ToString()
                               + "," + this.nbGenu.Value.ToString()
                               + "," + this.nbMaxDump.Value.ToString();
                AppCfg.Setting["ModelValidationParam"] = value;
            }
            // These assignments must come after the comparison above; if they ran first, the
            // comparison would always find the values equal and nothing would be persisted.
            ModelData.ST.ValidationFreq = this.nbFreq.Value;
            ModelData.ST.ValidationDump = this.nbDump.Value;
            ModelData.ST.ValidationGene = this.nbGenu.Value;
            ModelData.ST.ValidationMaxDump = this.nbMaxDump.Value;
            this.IsConfirm = true;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //鼠标按下事件
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press inside a strip 22 units high across the full window width starts
            // DragMove, so clicks on the rest of the window reach their controls.
            var titleRect = new Rect(0, 0, this.Width, 22);
            if(titleRect.Contains(e.GetPosition(this)))
            {
                this.DragMove(); //拖动窗口
            }
        }
    }
}
