/*
 * Shows a rotating histogram and a list of measurement lines taken from a ShockManager, and shows
 * the chart image of the one checked line as the background of m_Image. SetParam drives
 * everything: it builds the histogram through the virtual GetHistogramData hook, then binds the
 * lines and may pre-check the line whose position GetMaxValuePosition returns. The base hooks
 * return an empty dictionary and an empty string, so derived views supply the real values.
 * Checking a line unchecks the others and loads that line's chart file. SetParam must run before
 * Dispose, because Dispose walks m_Lines.
 */
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// 点击line获取向量数据
    /// BaseChartView.xaml 的交互逻辑
    /// </summary>
    public partial class BaseChartView : UserControl, IShockView
    {
        private ShockManager m_ShockManager;
        /// <summary>
        /// Lines whose PropertyChanged this view is subscribed to; Dispose walks this list to
        /// unsubscribe, so it stays null until SetParam runs.
        /// </summary>
        private List<WpfLine> m_Lines;

        public BaseChartView()
        {
            InitializeComponent();
        }

        public void SetParam(ShockManager shockManager)
        {
            m_ShockManager = shockManager;

            // The per-direction histogram values are built from the result data as returned by
            // GetSortedResultData.
            var directionResultData = shockManager.GetSortedResultData();
            var directionDataList = GetHistogramData(directionResultData);
            m_RotateView.FillHistogram(directionDataList);

            InitLineListBox();
        }

        /// <summary>
        /// 获取当前要显示到旋转图上的数据，按方向
        /// </summary>
        /// <param name="dicPositionNumResult"></param>
        /// <returns></returns>
        protected virtual Dictionary<int, List<float>> GetHistogramData(Dictionary<int, List<ResultData>> dicPositionNumResult)
        {
            // The base version returns an empty dictionary, so the rotating view gets no data
            // unless a derived view overrides this.
            var directionDataList = new Dictionary<int, List<float>>();
            return directionDataList;
        }

        /// <summary>
        /// 获取当前最值所在的位置
        /// </summary>
        /// <param name="lstResultData"></param>
        /// <returns></returns>
        protected virtual string GetMaxValuePosition(List<ResultData> lstResultData)
        {
            // An empty string means no line is pre-checked in InitLineListBox.
            var position = "";
            return position;
        }

        /// <summary>
        /// 指定显示数据最值
        /// </summary>
        private void InitLineListBox()
        {
            var lines = m_ShockManager.GetLineInfos();
            m_Lines = lines;
            // Each line is subscribed before the list is bound, so checking a line from the list
            // box reaches wpfLine_PropertyChanged.
            for (int i = 0; i < lines.Count; i++)
            {
                AddPropertyChangedEvent(lines[i]);
            }
            m_LineListBox.ItemsSource = lines;

            //指定显示数据
            var lstResultData = m_ShockManager.GetResultData();
            var maxValuePosition = GetMaxValuePosition(lstResultData);
            // When the hook returns an empty position, pre-selection is skipped and no line starts
            // checked.
            if (!string.IsNullOrEmpty(maxValuePosition))
            {
                foreach (var item in m_Lines)
                {
                    if (item.Position == maxValuePosition)
                    {
                        item.IsChecked = true;
                        // Only the first line with a matching position is checked; later lines
                        // with the same position are left alone.
                        break;
                    }
                }
            }

        }
        private void wpfLine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            WpfLine wpfLine= sender as WpfLine;
            switch (propertyName)
            {
                case "IsChecked":
                    // Every other line is unchecked, so at most one line stays checked. Each
                    // handler is detached while IsChecked is set to false and attached again
                    // afterwards, so that assignment does not re-enter this handler for that line.
                    foreach (var item in m_Lines)
                    {
                        if (item != wpfLine)
                        {
                            RemovePropertyChangedEvent(item);
                            item.IsChecked = false;
                            AddPropertyChangedEvent(item);
                        }
                    }
                    Brush drawingBrush;
                    var filePath = wpfLine.GetChartFilePath();
                    // An image is loaded only when the line is checked and its chart file exists;
                    // unchecking a line, an empty path or a missing file all give a white
                    // background.
                    if (wpfLine.IsChecked && !string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                    {
                        // The file is opened with FileShare.ReadWrite so it can be read while
                        // another process writes to it. The bytes are copied into a MemoryStream
                        // and the reader is closed, so the bitmap reads from memory rather than
                        // from the file.
                        var fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        BinaryReader br = new BinaryReader(fs);
                        var fi = new FileInfo(filePath);
                        byte[] bt = br.ReadBytes((int)fi.Length);
                        br.Close();
                        var ms = new MemoryStream(bt);

                        var imageSource = new BitmapImage();
                        imageSource.BeginInit();
                        imageSource.StreamSource = ms;
                        imageSource.EndInit();

                        drawingBrush = new ImageBrush(imageSource);
                    }
                    else
                    {
                        drawingBrush = Brushes.White;
                    }
                    m_Image.Background = drawingBrush;
                    break;
                default:
                    break;
            }
        }
        private void AddPropertyChangedEvent(WpfLine wpfLine)
        {
            if (null!=wpfLine)
            {
                wpfLine.PropertyChanged += wpfLine_PropertyChanged;
            }
        }
        private void RemovePropertyChangedEvent(WpfLine wpfLine)
        {
            if (null != wpfLine)
            {
                wpfLine.PropertyChanged -= wpfLine_PropertyChanged;
            }
        }
        /// <summary>
        /// Unsubscribes from every line and disposes the rotating view; it expects SetParam to have
        /// filled m_Lines first.
        /// </summary>
        public void Dispose()
        {
            foreach (var item in m_Lines)
            {
                RemovePropertyChangedEvent(item);
            }
            m_RotateView.Dispose();
        }

        public UserControl GetUserControl()
        {
            return this;
        }
    }
}
