/*
 * Lets the user pick a target and then a GongKuang entry from TPAManagerParam, plots
 * amplitude/phase curves in a hosted WinForms chart, and fills leftGraphView and m_ShiLiangControl
 * with values at one sample index. Selections must run in order: SetParam fills the target list,
 * cmbTarget_SelectionChanged fills the GongKuang list, and cmbGongKuang_SelectionChanged loads
 * lstParam and attaches combSelectValue_SelectionChanged, which loads m_ListTPAGraphData and
 * strUnit. Moving the chart's left cursor re-reads those same fields at the cursor's sample index.
 * btnSave_Click joins a chart snapshot and a rendering of m_ShiLiangControl into one image and
 * saves it to the manager's path.
 */
using Display;
using Algorithm;
using PreviewControl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace MilaRix
{
    /// <summary>
    /// ShiLiangGraph.xaml 的交互逻辑
    /// </summary>
    public partial class ShiLiangGraph : UserControl, ITPAView
    {
        private const string ViewName = "ADDSLGRAPHVIEW";

        private List<Headparam> m_Headparam;
        private ObservableCollection<string> m_lstTargetNames;
        private ObservableCollection<string> m_lstGongKuangs;
        private TPAManagerParam m_TPAManagerParam;
        private List<TPAGraphData> m_ListTPAGraphData;
        private CommonPreview m_Chart;
        /// <summary>
        /// Analysis results for the current target/GongKuang pair, fetched when the GongKuang
        /// changes and passed back into GetAmpliPhaseData.
        /// </summary>
        private List<AnalysisResulst> lstParam;
        /// <summary>
        /// Unit text filled by ref from GetAmpliPhaseData; used in the column headers and passed to
        /// leftGraphView.
        /// </summary>
        private string strUnit;
        /// <summary>
        /// Sample index taken from the chart's left cursor; it indexes yDatas and xiangweiAngle.
        /// </summary>
        private int nSelect;
        /// <summary>
        /// Holds the signals currently plotted, at most the first two; cleared on every target or
        /// GongKuang change.
        /// </summary>
        List<Signal> lstSignal;

        public ShiLiangGraph()
        {
            InitializeComponent();
            lstSignal = new List<Signal>();
            m_lstGongKuangs = new ObservableCollection<string>();
            m_lstTargetNames = new ObservableCollection<string>();
            // Must follow InitializeComponent, since the chart is added to m_Panel from the XAML.
            InitChart();
        }

        private void InitChart()
        {
            m_Chart = new CommonPreview();
            this.m_Chart.Dock = System.Windows.Forms.DockStyle.Fill;
            m_Chart.InitChat(null);
            m_Panel.Controls.Add(this.m_Chart);
            AddAllCursorPosChangedEvent();
        }
        private void AddAllCursorPosChangedEvent()
        {
            this.m_Chart.GetChat().EventCursorPosChanged += ChartCursorPosChangedEvent;
        }
        private void RemoveAllCursorPosChangedEvent()
        {
            this.m_Chart.GetChat().EventCursorPosChanged -= ChartCursorPosChangedEvent;
        }
        private void ChartCursorPosChangedEvent(object sender, CursorPosChangedArgs e)
        {
            // Detaches itself while the views are updated, so a cursor event raised meanwhile does
            // not re-enter this handler; it is reattached at the end.
            this.RemoveAllCursorPosChangedEvent();
            CursorInfo cursorInfo = new CursorInfo();
            CommonPreview chart = e.m_Chat.m_Parent as CommonPreview;
            chart.GetCursorData(out cursorInfo);
            nSelect = (int)cursorInfo.nSelectLeft1;
            // Relies on m_TPAManagerParam and m_ListTPAGraphData being set by SetParam and
            // combSelectValue_SelectionChanged before the cursor moves.
            this.leftGraphView.SetDatas(m_TPAManagerParam.GetWpfLeftGraphData(nSelect, m_ListTPAGraphData), strUnit);
            this.m_ShiLiangControl.GetDatas(GetShiLiangData(m_ListTPAGraphData, nSelect));
            cursorInfo.nLeft1 = nSelect;
            this.AddAllCursorPosChangedEvent();
        }

        /// <summary>
        /// Builds one entry per curve, skipping index 0, with the absolute value of yDatas[n] and
        /// the phase shifted into the non-negative range: -30 becomes 330, 45 stays 45. n must be
        /// within both arrays of every curve.
        /// </summary>
        private List<ShiLiangData> GetShiLiangData(List<TPAGraphData> m_listTPAGraphData, int n)
        {
            List<ShiLiangData> lstShiliang = new List<ShiLiangData>();
            for (int i = 1; i < m_listTPAGraphData.Count; i++)
            {
                ShiLiangData sldata = new ShiLiangData();
                sldata.m_Name = m_listTPAGraphData[i].m_Name;
                sldata.m_rData = Math.Abs(m_listTPAGraphData[i].yDatas[n]);
                if (m_listTPAGraphData[i].xiangweiAngle[n] < 0)
                {
                    sldata.m_Angle = m_listTPAGraphData[i].xiangweiAngle[n] + 360;
                }
                else
                {
                    sldata.m_Angle = m_listTPAGraphData[i].xiangweiAngle[n];
                }
                lstShiliang.Add(sldata);
            }
            return lstShiliang;

        }

        /// <summary>
        /// Restores the saved indices; the target index is set first because its SelectionChanged
        /// handler fills m_lstGongKuangs, which the GongKuang index then selects from.
        /// </summary>
        public void SetParam(TPAManagerParam _TPAManagerParam)
        {
            m_TPAManagerParam = _TPAManagerParam;
            m_Headparam = m_TPAManagerParam.m_Headparam;
           InitView();

            if (this.cmbTarget.Items != null)
            {
                this.cmbTarget.SelectedIndex = m_TPAManagerParam.m_SelectIndex.TargetSelect;
            }
            if (this.cmbGongKuang.Items != null)
            {
                this.cmbGongKuang.SelectedIndex = m_TPAManagerParam.m_SelectIndex.GongKuangSelect;
            }
        }

        /// <summary>
        /// Only the target names are rebuilt here; the GongKuang list is filled per target by
        /// cmbTarget_SelectionChanged.
        /// </summary>
        private void InitView()
        {
            m_lstTargetNames.Clear();
            foreach (Headparam item in m_Headparam)
            {
                m_lstTargetNames.Add(item.m_targetHeadName);
            }

            this.cmbGongKuang.ItemsSource = m_lstGongKuangs;
            this.cmbTarget.ItemsSource = m_lstTargetNames;
        }
        #region 释放
        public void Dispose()
        {
            RemoveEvent();
            this.leftGraphView.Dispose();
            if (this.m_Chart != null)
            {
                this.m_Chart.Dispose();
                this.RemoveAllCursorPosChangedEvent();
            }
        }
        private void RemoveEvent()
        {
            this.leftGraphView.combSelectValue.SelectionChanged -= combSelectValue_SelectionChanged;
        }

        #endregion 释放结束

        private void combSelectValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 of combSelectValue selects brePhase true; any other index selects false.
            bool brePhase = true;
            if (this.leftGraphView.combSelectValue.SelectedIndex == 0)
            {
                brePhase = true;
            }
            else
            {
                brePhase = false;
            }
            // Both combos have a selection here, because this handler is attached only after
            // cmbGongKuang_SelectionChanged checks both for null.
            string LableName = this.cmbTarget.SelectedItem.ToString();
            string GongKuangName = this.cmbGongKuang.SelectedItem.ToString();
            m_ListTPAGraphData = m_TPAManagerParam.GetAmpliPhaseData(LableName, GongKuangName, lstParam, brePhase, ref strUnit);
            this.leftGraphView.colResult.Header = "大小(" + strUnit + ")";
            this.leftGraphView.colInspirit.Header = "激励(" + strUnit + ")";
            List<Signal> lstSignal1 = m_TPAManagerParam.CreatListSignal(m_ListTPAGraphData, strUnit, false);
            if (lstSignal1 == null || lstSignal1.Count == 0)
            {
                return;
            }

            lstSignal.Clear();
            // Only the first two signals are plotted, so the list must hold at least two.
            for (int i = 0; i < 2; i++)
            {
                lstSignal.Add(lstSignal1[i]);
            }
            if (lstSignal != null)
            {
                this.m_Chart.ChangeSelectLine(lstSignal, true);
            }
            // Saved so the next GongKuang change restores this choice.
            m_TPAManagerParam.selectdb = leftGraphView.combSelectValue.SelectedIndex;
            // The tables restart at sample index 0, not at the current cursor position.
            this.leftGraphView.SetDatas(m_TPAManagerParam.GetWpfLeftGraphData(0, m_ListTPAGraphData), strUnit);
            this.m_ShiLiangControl.GetDatas(GetShiLiangData(m_ListTPAGraphData, 0));
        }

        #region ITPAView 成员
        public UserControl GetUserControl()
        {
            return this;
        }

        #endregion

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The canvas is three chart heights tall: the chart fills the top third and the
            // ShiLiang rendering the lower two thirds. A 800x300 chart gives 800x900, with the
            // rendering drawn from y = 300.
            Bitmap bitmapAll = new Bitmap(m_Chart.Width, m_Chart.Height * 3);
            Bitmap bitmap = new Bitmap(m_Chart.Width, m_Chart.Height);
            System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), m_Chart.Size);
            m_Chart.DrawToBitmap(bitmap, rectangle);

            DrawingVisual dw = new DrawingVisual();
            using (DrawingContext context = dw.RenderOpen())
            {
                // Stretch.None draws the control at its own size, clipped to the rectangle instead
                // of scaled to it.
                VisualBrush vw = new VisualBrush(m_ShiLiangControl)
                {
                    Stretch = Stretch.None
                };
                context.DrawRectangle(vw, null, new System.Windows.Rect(0, 0, m_Chart.Width, m_Chart.Height * 2));
                context.Close();
            }
            {

                // At 96 dpi one device-independent unit maps to one pixel, so the rendering
                // matches the chart's pixel size.
                RenderTargetBitmap rtb = new RenderTargetBitmap(m_Chart.Width, m_Chart.Height * 2, 96, 96, PixelFormats.Pbgra32);
                rtb.Render(dw);

                // Copies the chart snapshot pixel by pixel into the top of the canvas.
                for (int i = 0; i < bitmap.Width; i++)
                {
                    for (int j = 0; j < bitmap.Height; j++)
                    {
                        System.Drawing.Color color = bitmap.GetPixel(i, j);
                        bitmapAll.SetPixel(i, j, color);
                    }
                }

                {
                    // Converts the WPF rendering to a System.Drawing.Bitmap through PNG streams,
                    // so it can be copied with GetPixel/SetPixel.
                    Bitmap bitmap1 = this.BitmapimagetoBitmap(this.RenderTargetBitmapToBitmapImage(rtb));
                    for (int i1 = 0; i1 < bitmap1.Width; i1++)
                    {
                        for (int j1 = 0; j1 < bitmap1.Height; j1++)
                        {
                            System.Drawing.Color color = bitmap1.GetPixel(i1, j1);
                            // Offsetting by the chart height places the ShiLiang rendering below
                            // the chart.
                            bitmapAll.SetPixel(i1, j1 + bitmap.Height, color);
                        }
                    }
                    {
                        string path = m_TPAManagerParam.ImageSavePath();
                        bitmapAll.Save(path);
                        System.Windows.MessageBox.Show("保存成功!");
                    }
                }
            }
        }

        /// <summary>
        /// Encodes the image as PNG in memory and loads it into a Bitmap; the second Bitmap copy is
        /// returned because a GDI+ Bitmap built from a stream needs that stream kept open, and this
        /// stream is disposed on return.
        /// </summary>
        public Bitmap BitmapimagetoBitmap(BitmapImage bit)
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                BitmapEncoder enc = new System.Windows.Media.Imaging.PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bit));
                enc.Save(stream);
                Bitmap bmp = new Bitmap(stream);
                return new Bitmap(bmp);
            }
        }
        public BitmapImage RenderTargetBitmapToBitmapImage(RenderTargetBitmap rtb)
        {
            BitmapImage bmp = new BitmapImage();
            BitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(rtb));
            using (System.IO.MemoryStream outputStream = new System.IO.MemoryStream())
            {
                encoder.Save(outputStream);
                outputStream.Seek(0, System.IO.SeekOrigin.Begin);
                bmp.BeginInit();
                // OnLoad makes EndInit read the whole stream at once, so the image stays usable
                // after the using block disposes the stream.
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.StreamSource = outputStream;
                bmp.EndInit();
            }

            return bmp;
        }

        /// <summary>
        /// A target change clears the plotted signals and both views, then repopulates the
        /// GongKuang names for the new target.
        /// </summary>
        private void cmbTarget_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Detached so that no data load runs until a GongKuang is chosen;
            // cmbGongKuang_SelectionChanged attaches it again.
            this.leftGraphView.combSelectValue.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(this.combSelectValue_SelectionChanged);
            this.leftGraphView.Dispose();
            this.m_ShiLiangControl.Dispose();
            if (lstSignal != null)
            {
                lstSignal.Clear();
                this.m_Chart.ChangeSelectLine(lstSignal, true);
            }
            // Index -1 means no target is selected, so the GongKuang list is emptied and nothing
            // is loaded.
            if (cmbTarget.SelectedIndex < 0)
            {
                m_lstGongKuangs.Clear();
                return;
            }
            List<HeadLisGongKuangParam> ListHeadGongKuang = m_Headparam[cmbTarget.SelectedIndex].m_ListHeadGongKuangs;
            m_lstGongKuangs.Clear();
            foreach (HeadLisGongKuangParam item in ListHeadGongKuang)
            {
                m_lstGongKuangs.Add(item.m_HeadGongKuangName);
            }
            m_TPAManagerParam.m_SelectIndex.TargetSelect = cmbTarget.SelectedIndex;
        }

        private void cmbGongKuang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.leftGraphView.combSelectValue.SelectionChanged -= this.combSelectValue_SelectionChanged;
            this.leftGraphView.Dispose();
            this.m_ShiLiangControl.Dispose();
            if (lstSignal != null)
            {
                lstSignal.Clear();
                this.m_Chart.ChangeSelectLine(lstSignal, true);
            }
            if (cmbTarget.SelectedItem != null && cmbGongKuang.SelectedItem != null)
            {
                string LableName = cmbTarget.SelectedItem.ToString();
                string GongKuangName = cmbGongKuang.SelectedItem.ToString();
                lstParam = m_TPAManagerParam.GetAnalysisResulst(LableName, GongKuangName);
                // Attached before SelectedIndex is assigned so that the assignment, when it
                // changes the index, runs combSelectValue_SelectionChanged and loads the curves.
                // The earlier removal keeps it attached only once.
                this.leftGraphView.combSelectValue.SelectionChanged += combSelectValue_SelectionChanged;
                leftGraphView.combSelectValue.SelectedIndex = m_TPAManagerParam.selectdb;
                m_TPAManagerParam.m_SelectIndex.GongKuangSelect = cmbGongKuang.SelectedIndex;
            }
        }
    }
}
