/*
 * Runs pressure sensor calibration from a collected workbook. The view subscribes OnCalculateParam
 * to the model's CalculateParam event. That handler reads one channel's column from the file named
 * by FilePath and FileName and checks that the row count fits NStep. It then passes the values and
 * parameters to Room505Math.CalcPressCalibrate, hands the result to UpdatePressureParam and fills
 * AdjustData with each point's nominal pressure. MSExcel is disposed on every path that follows a
 * successful open.
 */
using Algorithm;
using ObdeVio;
using FenbeVel;
using MSOffice;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ViewControl.Views
{
    /// <summary>
    /// 压力标定视图。
    /// </summary>
    public partial class PressureView : UserControl
    {
        private LoadingModel loading;

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="loadingModel">压力标定界面模型。</param>
        public PressureView(LoadingModel loadingModel)
        {
            InitializeComponent();

            loading = loadingModel;
            this.DataContext = loading;
            // From here on, OnCalculateParam runs whenever the model raises CalculateParam.
            loading.CalculateParam += OnCalculateParam;
            InitCombobox();
        }

        /// <summary>
        /// 初始化cmb。
        /// </summary>
        private void InitCombobox()
        {
            Dictionary<int, string> samleCombobox = new Dictionary<int, string>();
            // The channel choices are 1 to 8, keyed by their number; the step choices below are 5
            // to 8.
            for (int i = 1; i < 9; i++)
            {
                samleCombobox.Add(i, i.ToString());
            }
            collectionChannel.ItemsSource = samleCombobox;

            Dictionary<int, string> shape = new Dictionary<int, string>();
            shape.Add(5, "5");
            shape.Add(6, "6");
            shape.Add(7, "7");
            shape.Add(8, "8");
            nStep.ItemsSource = shape;
  
        }

        /// <summary>
        /// 处理打开数据文件地址按钮点击事件。
        /// </summary>
        private void btnNameBrowserClick(object sender, RoutedEventArgs e)
        {
            string filename = loading.LoadParamModel.FilePath;
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.InitialDirectory = filename;
            dlg.Filter = MultiLanguage.GetText(32158);
            dlg.Title = MultiLanguage.GetText(32130);

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                loading.LoadParamModel.FilePath = dlg.FileName.Substring(0, dlg.FileName.LastIndexOf('\\'));
                loading.LoadParamModel.FileName = dlg.FileName.Substring(dlg.FileName.LastIndexOf('\\') + 1, dlg.FileName.LastIndexOf('.') - dlg.FileName.LastIndexOf('\\') - 1);
            }
        }

        /// <summary>
        /// 计算压力标定参数。
        /// </summary>
        public void OnCalculateParam()
        {
            if (loading==null)
            {
                return;
            }
             
            ObservableCollection<Working> workings = loading.LoadParamModel.WorkingData;
            int channel = loading.LoadParamModel.CollectionChannel;

            int nLoad = 0;
            float[] data = GetWorkingData(loading, ref nLoad);
            // nLoad stays 0 and data is null when the file fails to open, has a bad row count,
            // has an empty first cell, or has a non-numeric data cell. In those cases nothing is
            // calculated.
            if (nLoad==0 || data==null)
            {
                return;
            } 

            Room505Math.PRESSURESENSOR_PARAMS pressureParam = new Room505Math.PRESSURESENSOR_PARAMS();
            pressureParam.bisAdd = loading.LoadParamModel.BisAdd;
            pressureParam.nStep = loading.LoadParamModel.NStep;
            pressureParam.fStartPressure = loading.LoadParamModel.FStartPressure;
            pressureParam.fDeltP = loading.LoadParamModel.FDeltP;
            // nLoad is the load count that GetWorkingData derives from the row count.
            pressureParam.nLoad = nLoad;
            Room505Math.PRESSURESENSOR_RESULT pressureResult = new Room505Math.PRESSURESENSOR_RESULT();
            // The result is filled in through ref and then passed to the model.
            Room505Math.CalcPressCalibrate(data, pressureParam, ref pressureResult);
            loading.UpdatePressureParam(pressureResult);
            //根据点数和间隔计算得到校准压力数据,将各标定点抛至表格。
            loading.LoadParamModel.AdjustData = new List<float>();
            for (int i = 0; i < loading.LoadParamModel.NStep; i++)
            {
                // Point i gets i * FDeltP + FStartPressure; for example, start 10, increment 5 and
                // NStep 5 give 10, 15, 20, 25 and 30.
                float adjustPressure = i * loading.LoadParamModel.FDeltP + loading.LoadParamModel.FStartPressure;
                loading.LoadParamModel.AdjustData.Add(adjustPressure);
            }
        }

        /// <summary>
        /// 获取表格数据。
        /// </summary>
        /// <param name="model"> 加载界面模型。</param>
        /// <param name="nLoad"> 负载个数。</param>
        private float[] GetWorkingData(LoadingModel model,ref int nLoad)
        {
            // The path is built from the field loading rather than the model parameter;
            // OnCalculateParam passes that same object, so both refer to the same data.
            string strPath = loading.LoadParamModel.FilePath + "\\" + loading.LoadParamModel.FileName + ".xlsx";
            if (!MSExcel.Open(strPath))
            {
                WpfUtil.WinMsgBox(32161, DHMsgBoxIcon.Error);
                return null;
            }

            float[] data;
            int channel = model.LoadParamModel.CollectionChannel;
            int m = 0, n = 0;
            MSExcel.GetUsedRange(ref m, ref n);
            int step = model.LoadParamModel.NStep;
            // Rows 1 and 2 are left out, and the remaining temp rows must split into nLoad groups
            // of 2 * NStep readings. For example, 42 used rows and NStep 5 give temp 40 and 40 %
            // 10 = 0, so nLoad is 4 with a 40-element array; 41 rows give 39, which is rejected.
            int temp = m - 2;
            if (temp % (step * 2) != 0)
            {
                WpfUtil.WinMsgBox(32157, DHMsgBoxIcon.Error);
                MSExcel.Dispose();
                return null;
            }

            // nLoad is set before the cell checks, so an empty first cell returns null with nLoad
            // non-zero; this is why the caller tests both.
            nLoad = temp / (step * 2);
            data = new float[temp];
            // Column channel + 2 holds the chosen channel, so channel 1 reads column 3, starting
            // at row 3.
            string value = MSExcel.GetCellValue(3, channel+2);
            if (value == "")
            {
                WpfUtil.WinMsgBox(32162, DHMsgBoxIcon.Error);
                MSExcel.Dispose();
                return null;
            }

            for (int i=3;i<temp+3;i++)
            {
                // Each cell from row 3 to row temp + 2 is parsed into data[i - 3] with
                // float.TryParse under the current culture. The first failure resets nLoad and
                // returns null.
                if (!float.TryParse(MSExcel.GetCellValue(i,channel+2), out data[i - 3]))
                {
                    WpfUtil.WinMsgBox(32162, DHMsgBoxIcon.Error);
                    MSExcel.Dispose();
                    nLoad = 0;
                    return null;
                }
            }
            MSExcel.Dispose();
            return data;
        }

    }
}
