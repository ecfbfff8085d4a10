/*
 * Shows a list of modal measurement shapes (test number, direction, amplitude, phase) in a
 * borderless window. The list can be exported to a text file or an Excel file. Both export writers
 * read the rows back from the grid's ItemsSource through the Shape property.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace PelviFen
{
    /// <summary>
    /// Interaction logic for AmplitudePhaseView.xaml
    /// </summary>
    public partial class AmplitudePhaseView : Window
    {
        /// <summary>
        /// Private, so the only public way in is the constructor that supplies the data.
        /// </summary>
        private AmplitudePhaseView()
        {
            InitializeComponent();
            tbTitle.Text = ObdeVio.AuthQuery.GetValue(ObdeVio.AuthQuery.CfgOption.productName);
            this.MouseLeftButtonDown += Window_MouseLeftButtonDown;
        }

        public AmplitudePhaseView(List<ModalMeaShape> data)
        {
            InitializeComponent();
            tbTitle.Text = ObdeVio.AuthQuery.GetValue(ObdeVio.AuthQuery.CfgOption.productName);
            this.MouseLeftButtonDown += Window_MouseLeftButtonDown;

            jalneTecNumber.Visibility = Visibility.Visible;
            dhDirection.Visibility = Visibility.Visible;

            dgMeasureInfo.ItemsSource = null;
            dgMeasureInfo.ItemsSource = data;
        }
        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Only a press inside the top 22-pixel strip, across the full window width, starts a
        /// window drag.
        /// </summary>
        void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rect r = new Rect(0, 0, this.Width, 22);
            if (r.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        private void btnParamOutput_Click(object sender, RoutedEventArgs e)
        {
            // Hands both writers to the shared export helper, which calls them with the chosen
            // file name.
            FenbeVel.WpfUtil.ExportToTxtXls(SaveToTxt, SaveToExcel);
        }

        private void SaveToTxt(string fileName)
        {
            using (System.IO.StreamWriter w = new System.IO.StreamWriter(fileName))
            {
                // Tab-separated lines; the direction column is left-aligned and padded to 10
                // characters so the header and rows line up.
                w.WriteLine($"{ObdeVio.MultiLanguage.GetText((int)TextID.ModalTestNumber)}\t{ObdeVio.MultiLanguage.GetText((int)TextID.ModalDirection),-10}\t{ObdeVio.MultiLanguage.GetText((int)TextID.ModalAmplitude)}\t{ObdeVio.MultiLanguage.GetText((int)TextID.ModalPhase)}");

                foreach (var shape in this.Shape)
                {
                    w.WriteLine($"{shape.MeaNodeID}\t{shape.Dir,-10}\t{ObdeVio.ExtFun.ToString(shape.ScfcMag, 3, "f")}\t{ObdeVio.ExtFun.ToString(shape.ScfcPhase, 3, "f")}");
                }
                w.Flush();
            }
        }

        private void SaveToExcel(string fileName)
        {
            int iIndex = 1;
            // Row 0 holds the headers, so two shapes give a 3 x 4 array, with data in rows 1 and
            // 2.
            int iRowCnt = Shape.Count + 1;
            int iColCnt = 4; //TestNumber Direction Amp Phase
            int[] iMergeCol = new int[] { }; //没有空行
            object[,] obj = new object[iRowCnt, iColCnt];
            obj[0, 0] = $"{ObdeVio.MultiLanguage.GetText((int)TextID.ModalTestNumber)}";
            obj[0, 1] = $"{ObdeVio.MultiLanguage.GetText((int)TextID.ModalDirection)}";
            obj[0, 2] = $"{ObdeVio.MultiLanguage.GetText((int)TextID.ModalAmplitude)}";
            obj[0, 3] = $"{ObdeVio.MultiLanguage.GetText((int)TextID.ModalPhase)}";
            foreach (var shape in this.Shape)
            {
                obj[iIndex, 0] = shape.MeaNodeID.ToString();
                obj[iIndex, 1] = shape.Dir;
                obj[iIndex, 2] = ObdeVio.ExtFun.ToString(shape.ScfcMag, 3, "f");
                // iIndex advances only after the last column of a row has been written.
                obj[iIndex++, 3] = ObdeVio.ExtFun.ToString(shape.ScfcPhase, 3, "f");
            }

            MSOffice.MSExcel.DataGridExport(fileName, iRowCnt, iColCnt, obj, iMergeCol);

            obj = null;
            iMergeCol = null;
        }

        /// <summary>
        /// Is null when ItemsSource is not a List&lt;ModalMeaShape&gt;, for example in a window
        /// built by the private constructor.
        /// </summary>
        private List<ModalMeaShape> Shape
        {
            get { return dgMeasureInfo.ItemsSource as List<ModalMeaShape>; }
        }
    }
}
