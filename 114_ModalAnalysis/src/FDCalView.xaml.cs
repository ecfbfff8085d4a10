/*
 * Shows the selected recognition method's fit parameters, lets the user edit the line count and
 * the inner and outer orders, and writes those back to that method's ResourceData when calculation
 * is started. After the window closes, callers read IsOKed to learn whether the user started or
 * cancelled. The window's top strip is made draggable in code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ObdeVio;
using FenbeVel;
using ModalAnalysis;

namespace ModalAnalysis
{
    public partial class FDCalView : Window
    {
        /// <summary>
        /// Stays false for Cancel and for the close button, so only the start button reports true.
        /// </summary>
        public bool IsOKed = false;

        public FDCalView()
        {
            InitializeComponent();

            tbTitle.Text = AuthQuery.GetValue(AuthQuery.CfgOption.General);

            this.MouseLeftButtonDown += Window_MouseLeftButtonDown;

            InitData();
        }

        private void InitData()
        {
            RuleValidator bdValidator = WpfExtFun.RuleValidatorBinding(nbFreqInnerOrder, "Interval");
            bdValidator.dtIntervalMaximum = ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData.OrderCount;

            ResourceData data = ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData;
            txtStartFreq.Text = ExtFun.ToString(data.StartFreq, 3, "f");
            txtEndFreq.Text = ExtFun.ToString(data.EndFreq, 3, "f");
            nbLineCount.Value = data.FitNum;
            nbFreqInnerOrder.Value = data.OrderCount;
            nbFreqOuterOrder.Value = data.AddMode;
            // The outer-order field is enabled only for the PolyFD method and disabled for every
            // other method.
            nbFreqOuterOrder.IsEnabled = ModelData.ST.ModelST.SelectedRecognizeMethod.Method == ModalID.PolyFD;
        }

        private void btnStartCal_Click(object sender, RoutedEventArgs e)
        {
            ResourceData newData = ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData;
            newData.FitNum = (int)nbLineCount.Value;
            newData.OrderCount = (int)nbFreqInnerOrder.Value;
            newData.AddMode = (int)nbFreqOuterOrder.Value;
            // Assigning back through the property makes the edits reach the method even if the
            // getter hands out a copy.
            ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData = newData;

            IsOKed = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            IsOKed = false;
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only presses within the top 22 pixels start a drag: a click at y = 10 moves the
            // window, and one at y = 30 does not.
            Rect area = new Rect(0, 0, this.Width, 22);
            if (area.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }
    }
}
