/*
 * Shows and exports the computed results. Init draws the twist angle, twist speed, its spectrum,
 * twist acceleration and instantaneous speed curves from the algorithm's m_Result, and the output
 * button writes the same five series to an Excel sheet. Export goes through a save helper whose
 * callback calls SaveData, with GetMaxLength setting the row count, and the user may open the
 * saved file afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Display;
using Algorithm;
using System.Diagnostics;
using ObdeVio;
using FenbeVel;
using MSOffice;

namespace ViewControl
{
    /// <summary>
    /// ResultView.xaml 的交互逻辑
    /// </summary>
    public partial class ResultView : IStep
    {
        public ResultView()
        {
            InitializeComponent();
        }

        public override StepType GetStepType()
         {
            return StepType.ResultView;
        }

         public override void Init(WpfWrestShake wrestShakeItem, WrestShakeAlgorithm alg)
         {
             base.Init(wrestShakeItem, alg);
             // The handler is removed before being re-added, so repeated Init calls attach the
             // export handler once.
             RemoveEvent();

             WrestShakeResult result = alg.m_Result;
             // The time curves share m_XData with unit s, while the spectrum uses m_FFTXData in
             // Hz.
             m_JiaoSudu.DrawAnalysedData(result.m_JiaoSudu, result.m_XData, MultiLanguage.GetText(31425), "s", 3, 3);
             m_JiaoSuduFFT.DrawAnalysedData(result.m_JiaoSuduFFT,result.m_FFTXData, MultiLanguage.GetText(31427), "Hz", 3, 3);
             m_JiaoWeiYi.DrawAnalysedData(result.m_JiaoWeiYi, result.m_XData, MultiLanguage.GetText(31424), "s", 3, 3);
             m_JiaoJiaSudu.DrawAnalysedData(result.m_JiaoJiaSudu, result.m_XData, MultiLanguage.GetText(31426), "s", 3, 3);
             m_InstantZhuanSu.DrawAnalysedData(result.m_InstantZhuanSu, result.m_XData, MultiLanguage.GetText(31434), "s", 3, 3);

             AddEvent();
         }

        #region 界面事件

         private void RemoveEvent()
         {
             btnOutPut.Click -= new RoutedEventHandler(btnOutPut_Click);
         }

         private void AddEvent()
         {
             btnOutPut.Click += new RoutedEventHandler(btnOutPut_Click);
         }
        /// <summary>
        /// 数据导出
        /// </summary>
         void btnOutPut_Click(object sender, RoutedEventArgs e)
         {
             // isSuccess stays null unless the callback runs before SaveFile returns, and null
             // ends the handler with no message.
             bool? isSuccess=null;
             string fileName = "";
             WpfUtil.SaveFile(4050, ValteRio.Desktop, (A) =>
             {
                 fileName = A;
                 isSuccess = SaveData(A);           
             }, 4066, false);

             if (!isSuccess.HasValue)
             {
                 return;
             }

             // The file opens only when the user answers yes, while a failed save shows an error
             // instead.
             if (isSuccess.Value)
             {
                 if (DHMsgBox.Show(3711, DHMsgBoxIcon.Question) == true)
                 {
                     Process.Start(fileName);
                 }
             }
             else
             {
                 DHMsgBox.Show(19411, DHMsgBoxIcon.Error);
             }   
         }

         /// <summary>
        /// 保存数据
         /// </summary>
         private bool SaveData(string fileName)
         {
             bool result = false;
             try
             {
                 // Row 1 holds a merged title and row 2 the five column headers, and data starts
                 // at row 3.
                 MSExcel.Create();
                 MSExcel.SetMergeCellValue(1, 2, 5, MultiLanguage.GetText(31449));
                 MSExcel.SetCellValue(2, 1, MultiLanguage.GetText(31419));
                 MSExcel.SetCellValue(2, 2, MultiLanguage.GetText(31420));
                 MSExcel.SetCellValue(2, 3, MultiLanguage.GetText(31421));
                 MSExcel.SetCellValue(2, 4, MultiLanguage.GetText(31422));
                 MSExcel.SetCellValue(2, 5, MultiLanguage.GetText(31433));
                 // Rows run to the longest series, and shorter or null series leave their cells
                 // blank. With 1000 time samples and 512 spectrum points, rows 3 to 1002 are
                 // written and column 2 stops at row 514.
                 int length = GetMaxLength();
                 WrestShakeResult resultData = m_Alg.m_Result;
                 float[] jiaoSudu = resultData.m_JiaoSudu;
                 float[] jiaoSuduFFT = resultData.m_JiaoSuduFFT;
                 float[] jiaoWeiYi = resultData.m_JiaoWeiYi;
                 float[] jiaoJiaSudu = resultData.m_JiaoJiaSudu;
                 float[] instantZhuanSu = resultData.m_InstantZhuanSu;
                 int row = 3;
                 // Columns follow the header order: 1 m_JiaoSudu, 2 m_JiaoSuduFFT, 3 m_JiaoWeiYi,
                 // 4 m_JiaoJiaSudu, 5 m_InstantZhuanSu.
                 for (int i = 0; i < length; i++)
                 {
                     if (jiaoSudu != null && jiaoSudu.Length > i)
                     {
                         MSExcel.SetCellValue(row, 1, jiaoSudu[i]);
                     }
                     if (jiaoSuduFFT != null && jiaoSuduFFT.Length > i)
                     {
                         MSExcel.SetCellValue(row, 2, jiaoSuduFFT[i]);
                     }
                     if (jiaoWeiYi != null && jiaoWeiYi.Length > i)
                     {
                         MSExcel.SetCellValue(row, 3, jiaoWeiYi[i]);
                     }
                     if (jiaoJiaSudu != null && jiaoJiaSudu.Length > i)
                     {
                         MSExcel.SetCellValue(row, 4, jiaoJiaSudu[i]);
                     }
                     if (instantZhuanSu != null && instantZhuanSu.Length > i)
                     {
                         MSExcel.SetCellValue(row, 5, instantZhuanSu[i]);
                     }
                     row++;
                 }
                 MSExcel.Format();
                 MSExcel.Save(fileName);
                 result = true;
             }
             catch (Exception)
             {
                 // Any exception from building or saving the sheet makes the method return false.
                 result = false;
             }
             finally
             {
                 // Close runs in finally, so the workbook is closed after success and failure
                 // alike.
                 MSExcel.Close();
             }
             return result;
         }

         /// <summary>
        /// 获取数据列的长度
         /// </summary>
         private int GetMaxLength()
         {
             // Returns the longest non-null array among the five series, or 0 when all are null,
             // in which case only the headers are written.
             int length = 0;
             WrestShakeResult result = m_Alg.m_Result;
             SetLength(result.m_JiaoSudu, ref length);
             SetLength(result.m_JiaoSuduFFT, ref length);
             SetLength(result.m_JiaoWeiYi, ref length);
             SetLength(result.m_JiaoJiaSudu, ref length);
             SetLength(result.m_InstantZhuanSu, ref length);
             return length;
         }
         private void SetLength(float[] data, ref int length)
         {
             // Null arrays are skipped and length only grows, so the order of the calls does not
             // matter.
             if (data != null && data.Length > length)
             {
                 length = data.Length;
             }
         }

         public override void SetStyleParamter(Display.StyleParamter param)
         {
             System.Windows.Media.SolidColorBrush clrChartPanel = ElriTix.GetColorBrush(param.ClrChartPanel);
             this.SetValue(Control.BackgroundProperty, clrChartPanel);
             SolidColorBrush brush = ElriTix.GetColorBrush(param.ClrTitle);
             this.SetValue(Control.ForegroundProperty, brush);
         }

         /// <summary>
         /// Only the export handler is detached here.
         /// </summary>
         public override void Dispose()
         {
             RemoveEvent();
         }
         #endregion
    }
}
