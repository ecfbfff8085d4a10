/*
 * Shows one MOV value per mode in a data grid and exports the shown rows to a text file or to
 * Excel. Update rebuilds the shared data list from a parameter file. Both exporters read that
 * list, so they write what the last successful Update produced. The Excel path writes a text file
 * first and parses it back into a cell array.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ZalneBex;
using ObdeVio;
using FenbeVel;
using System.IO;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// MovView.xaml 的交互逻辑
    /// </summary>
    public partial class MovView : UserControl
    {
        List<KeyValue> data = new List<KeyValue>();
        public MovView()
        {
            InitializeComponent();
        }

        public void Update(ModelParamFileInfo paramFile)
        {
            // Nm must be positive and equal the length of Mov. Otherwise the grid is hidden and
            // the list from an earlier call is left as it was.
            if (paramFile == null || paramFile.Nm == 0 || paramFile.Mov == null || paramFile.Nm != paramFile.Mov.Length)
            {
                dgMeasureInfo.DataContext = null;
                if (dgMeasureInfo.Visibility != Visibility.Collapsed)
                    dgMeasureInfo.Visibility = Visibility.Collapsed;
                return;
            }

            if (dgMeasureInfo.Visibility != Visibility.Visible)
                dgMeasureInfo.Visibility = Visibility.Visible;
            data.Clear();
            // Keys are 1-based mode numbers and values use the N2 format; for example, 1234.5
            // becomes 1,234.50 under an en-US culture.
            for (int i = 0; i < paramFile.Nm; i++)
            {
                KeyValue temp = new KeyValue();
                temp.Key = (i + 1).ToString();
                temp.Value = string.Format("{0:N2}", paramFile.Mov[i]);
                data.Add(temp);
            }
            // Clearing ItemsSource first makes the grid reread the same List instance, which
            // raises no change notifications of its own.
            dgMeasureInfo.ItemsSource = null;
            dgMeasureInfo.ItemsSource = data;
        }

        

        private void Button_Click_Save(object sender, RoutedEventArgs e)
        {
            WpfUtil.ExportToTxtXls(SaveToTxt, SaveToExcel);
        }

        private void SaveToTxt(string fileName)
        {
            using (StreamWriter sw = new StreamWriter(fileName, false))
            {
                // Each line holds two fields, each left-aligned to 10 characters and separated by
                // a tab. SaveToExcel relies on that tab when it splits the lines.
                sw.WriteLine("{0,-10}\t{1,-10}", MultiLanguage.GetText((int)DHLanguageManager.TextId.LI_Sequence), "MOV");
                for (int i = 0; i < data.Count; i++)
                {
                    sw.WriteLine("{0,-10}\t{1,-10}", string.Format(MultiLanguage.GetText((int)DHLanguageManager.TextId.ID_MeasuringPoint), data[i].Key), data[i].Value);
                }
                sw.Flush();
            }
        }

        private void SaveToExcel(string fileName)
        {
            // The export goes through a temporary text file named with a new GUID, which is
            // deleted at the end.
            string tempFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".txt");
            string str = "";
            SaveToTxt(tempFilePath);
            int rowIndex = 0;
            int colIndex = 0;
            // One header row plus one row per data entry, in two columns.
            int rowCount = data.Count + 1;
            int colCount = 2;
            int[] mergeRowStart = new int[0];
            object[,] values = new object[rowCount, colCount];

            using (StreamReader sr = new StreamReader(tempFilePath))
            {
                str = sr.ReadLine();
                string[] arr;
                while (str != null)
                {
                    arr = str.Split('\t');
                    colIndex = 0;
                    foreach (string temp in arr)
                    {
                        // Trim removes the padding that SaveToTxt added.
                        values[rowIndex, colIndex++] = temp.Trim();
                    }
                    arr = null;

                    rowIndex++;
                    str = sr.ReadLine();
                }
            }
            MSOffice.MSExcel.DataGridExport(fileName, rowCount, colCount, values, mergeRowStart);
            values = null;
            mergeRowStart = null;

            File.Delete(tempFilePath);
        }
    }
}
