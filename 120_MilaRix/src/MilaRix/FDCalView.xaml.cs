/*
 * Dialog that edits the fit settings held in a RecognizeMethod's ModalResourceData. The
 * constructor fills the fields from that data and caps two of them with validators. Start writes
 * the values back and sets IsOKed; Cancel clears IsOKed. Both drop the method reference and close,
 * so the caller reads IsOKed once the window has closed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using PelviFen;
using FenbeVel;

namespace MilaRix
{
    /// <summary>
    /// Interaction logic for FDCalView.xaml
    /// </summary>
    public partial class FDCalView : Window
    {
        #region members

        /// <summary>
        /// 1-->生成频响函数并计算
        /// </summary>
        public bool IsOKed=false;

        RecognizeMethod reMethod;

        #endregion members

        #region ctor
        public FDCalView(RecognizeMethod method)
        {
            InitializeComponent();
            // The title text comes from the product name held in the AuthQuery configuration.
            tbTitle.Text = AuthQuery.GetValue(AuthQuery.CfgOption.productName);
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Window_MouseLeftButtonDown);
            this.reMethod = method;
            this.InitData(method);
        }

        private void InitData(RecognizeMethod method)
        {
            // The inner order field is capped at the OrderCount the dialog opens with, so it can
            // be lowered but not raised beyond that value.
            var vInner = WpfExtFun.RuleValidatorBinding(nbFreqInnerOrder, "Interval");
            vInner.dtIntervalMaximum = method.ResourceData.OrderCount;
            // The line count field is likewise capped at the opening FitNum.
            var vgroup = WpfExtFun.RuleValidatorBinding(nbLineCount, "Interval");
            vgroup.dtIntervalMaximum = method.ResourceData.FitNum;

            ModalResourceData data = method.ResourceData;
            this.txtStartFreq.Text = ExtFun.ToString(data.StartFreq, 3, "f");
            this.txtEndFreq.Text = ExtFun.ToString(data.EndFreq, 3, "f");
            this.nbLineCount.Value = data.FitNum;
            this.nbFreqInnerOrder.Value =data.OrderCount;
            this.nbFreqOuterOrder.Value = data.AddMode;
            // The outer order is editable only when the current ModalID selects the Poly method.
            this.nbFreqOuterOrder.IsEnabled = Util.IsPoly;
        }

        #endregion ctor

        #region click event
        private void btnStartCal_Click(object sender, RoutedEventArgs e)
        {
            // A non-null tooltip on any of the three number boxes is treated as a validation
            // failure, and the click then does nothing.
            if (this.nbLineCount.ToolTip != null ||
                this.nbFreqInnerOrder.ToolTip != null ||this.nbFreqOuterOrder.ToolTip!=null)
            {
                return;
            }

            ModalResourceData data = reMethod.ResourceData;

            data.FitNum = (int)this.nbLineCount.Value;
            // The order is capped at 75; for example, an entry of 90 is stored as 75.
            data.OrderCount = (int)Math.Min(this.nbFreqInnerOrder.Value, 75);
            data.AddMode = (int)this.nbFreqOuterOrder.Value;
            // The data is assigned back to the method so that it holds the edited values.
            this.reMethod.ResourceData = data;
            this.IsOKed = true;
            CloseWindow();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.IsOKed = false;
            CloseWindow();
        }

        /// <summary>
        /// The close button leaves IsOKed at its current value, which is false unless Start already
        /// set it.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The window can only be dragged from a strip 22 pixels high along its top edge.
            Rect r = new Rect(0, 0, this.Width, 22);

            if (r.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        private void CloseWindow()
        {
            // The reference is dropped here because nothing uses the method after the dialog
            // closes.
            this.reMethod = null;
            this.Close();
        }
        #endregion click event
    }
}
