/*
 * Shows a list of ZalneBex.ModeScfcPhase records in a grid and writes them out as a tab-separated
 * text file or an Excel sheet. The public constructor binds the caller's list as dgMeasureInfo's
 * ItemsSource, and both writers read it back through Shape, so the export holds what the grid is
 * bound to. The window can be dragged by its top strip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
namespace ModalAnalysis
{
    public partial class AmplitudePhaseView
    {
        /// <summary>
        /// Sets the title and drag handling but binds no data, so Shape stays null on a window
        /// built this way.
        /// </summary>
        private AmplitudePhaseView()
        {
            this.InitializeComponent();
            tbTitle.Text = ObdeVio.AuthQuery.GetValue(ObdeVio.AuthQuery.CfgOption.SoftInfo);
            this.MouseLeftButtonDown += Window_MouseLeftButtonDown;
        }
        public AmplitudePhaseView(List <ZalneBex.ModeScfcPhase> data, ZalneBex.ModalMethod modalMethod)
        {
            this.InitializeComponent();
            tbTitle.Text = ObdeVio.AuthQuery.GetValue(ObdeVio.AuthQuery.CfgOption.SoftInfo);
            this.MouseLeftButtonDown += Window_MouseLeftButtonDown;
            // Shows the test number and direction columns and collapses the input and output
            // pairs, so each row stands for one measured point.
            jalneTecNumber.Visibility = Visibility.Visible;
            dhDirection.Visibility = Visibility.Visible;
            dhInputTestNumber.Visibility = Visibility.Collapsed;
            dhInputDirection.Visibility = Visibility.Collapsed;
            dhOutputTestNumber.Visibility = Visibility.Collapsed;
            dhOutputDirection.Visibility = Visibility.Collapsed;

            // Clearing the source first makes the grid rebind even when the same list instance is
            // passed again.
            dgMeasureInfo.ItemsSource = null;
            dgMeasureInfo.ItemsSource = data;
        }
        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press inside the top 22 pixels starts a drag; DragMove is valid here because
            // the left button is down.
            var headRect = new Rect(0,0,this.Width,22);
            if (headRect.Contains(e.GetPosition(this)))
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
        /// <summary>
        /// 输出为txt文件
        /// </summary>
        /// <param name="fileName"></param>
        private void SaveToTxt(string fileName)
        {
            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(fileName))
            {
                // Direction is left-aligned and padded to 10 characters, so "X" is followed by
                // nine spaces before the next tab.
                writer.WriteLine("{0}\t{1,-10}\t{2}\t{3}", ObdeVio.MultiLanguage.GetText(19504), ObdeVio.MultiLanguage.GetText(19505), ObdeVio.MultiLanguage.GetText(19461), ObdeVio.MultiLanguage.GetText(19462));
                foreach (var scf in Shape)
                {
                    writer.WriteLine("{0}\t{1,-10}\t{2}\t{3}", scf.TestNumber, scf.Direction, ObdeVio.ExtFun.ToString(scf.ScfcMag, 3, "f"), ObdeVio.ExtFun.ToString(scf.ScfcPhase, 3, "f"));
                }
                writer.Flush();
            }
        }
        /// <summary>
        /// 输出为excel文件
        /// </summary>
        /// <param name="fileName"></param>
        private void SaveToExcel(string fileName)
        {
            // Row 0 holds the headers, so data starts at row 1. For example, 5 records give a 6 by
            // 4 array.
            int nIndex = 1;
            int nRow = Shape.Count + 1;
            int nCol = 4;
            int[] nDis = new int[0];
            object[,] arrTarget = new object[nRow, nCol];
            arrTarget[0, 0] = ObdeVio.MultiLanguage.GetText(19504);
            arrTarget[0, 1] = ObdeVio.MultiLanguage.GetText(19505);
            arrTarget[0, 2] = ObdeVio.MultiLanguage.GetText(19461);
            arrTarget[0, 3] = ObdeVio.MultiLanguage.GetText(19462);
            foreach (ZalneBex.ModeScfcPhase scf in Shape)
            {
                arrTarget[nIndex, 0] = scf.TestNumber;
                arrTarget[nIndex, 1] = scf.Direction;
                arrTarget[nIndex, 2] = ObdeVio.ExtFun.ToString(scf.ScfcMag, 3, "f");
                // The post-increment moves to the next row only after the last column of the
                // current record is written.
                arrTarget[nIndex++, 3] = ObdeVio.ExtFun.ToString(scf.ScfcPhase, 3, "f");
            }
            MSOffice.MSExcel.DataGridExport(fileName, nRow, nCol, arrTarget, nDis);
            arrTarget = null;
            nDis = null;
        }
        #region 私有属性
        /// <summary>
        /// Returns null when the grid source is not a List&lt;ZalneBex.ModeScfcPhase&gt;.
        /// </summary>
        private List<ZalneBex.ModeScfcPhase> Shape
        {
            get
            {
                return dgMeasureInfo.ItemsSource as List<ZalneBex.ModeScfcPhase>;
            }
        }
        #endregion
    }
}
