/*
 * Models one plotted series: a list of DataPoint values, a display name and colour, a visibility
 * flag, a set of indices to leave out, and a ViewType that chooses how it is drawn. The
 * constructor creates its Line3D and the ModelVisual3D that holds its dots, so both exist for
 * every View. Replacing SourceData or calling LayoutUpdate raises DataChanged so a listener can
 * redraw, while NickName and Color raise PropertyChanged.
 */
using System.Windows.Media;
using System;
using ObdeVio;
using System.Windows.Media.Media3D;
using System.Collections.Generic;
using System.Windows;

namespace QUANOFEN
{
    /// <summary>
    /// 坐标系中的一个线段区域
    /// </summary>
    public class View : NotifyPropertyChanged
    {
        /// <summary>
        /// Used to find this view when it is removed from a chart; nothing here keeps it unique.
        /// </summary>
        public int ID;
         /// <summary>
        /// 线段可视3D对象：只有此线段可视化后对象才存在，才被实例化
        /// </summary>
        public Line3D Line { get;private set; }

        private List<DataPoint> data;
        /// <summary>
        /// 线段数据源
        /// </summary>
        public List<DataPoint> SourceData
        {
            get { return data; }
            set
            {
                // List.Equals compares references, so assigning the same list again raises
                // nothing; after editing the list in place, call LayoutUpdate to trigger a redraw.
                if (!value.Equals(data))
                {
                    data = value;
                    OnDataChanged();
                }
            }
        }

        private bool isVisible=true;
        /// <summary>
        /// 是否可视
        /// </summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                // Raises no event and redraws nothing; the new value takes effect the next time
                // the chart refreshes.
                isVisible = value;             
            }
        }
        /// <summary>
        /// Indices into SourceData that are skipped both when the series is drawn and when the
        /// chart computes its limits.
        /// </summary>
        private List<int> unLoadIndexs = new List<int>();
        public List<int> UnLoadIndexs   //对未加载的数组过初始化处理，防止Null异常
        {
            get { return unLoadIndexs; }
            set
            {
                if (!value.Equals(unLoadIndexs))
                {
                    unLoadIndexs = value;        
                }
            }
        }
        private string nickName = "Signal";
        public ModelVisual3D DotContainer { get; private set; }
        public ViewType ViewType { get; set; }
        public View()
        {
            Line  = new Line3D() { Fill = Brushes.Black };
            DotContainer = new ModelVisual3D();
        }
        /// <summary>
        /// 显示的名字
        /// </summary>
        public string NickName
        {
            get { return nickName; }
            set
            {
                if (!value.Equals(nickName))
                {
                    nickName = value;
                    OnPropertyChanged("NickName");
                }
            }
        }


        /// <summary>
        /// 线段颜色
        /// </summary>
        Brush  colorBrush;
        public Brush  Color
        {
            get { return colorBrush ; }
            set
            {
                if (!value.Equals(colorBrush))
                {
                    colorBrush  = value;
                    // Keeps the fill of the line already created in step with the colour.
                    if(Line!=null) Line.Fill = value;
                    OnPropertyChanged("Color");
                }
            }
        }

        /// <summary>
        /// Forces a DataChanged notification without replacing SourceData.
        /// </summary>
        public void LayoutUpdate()
        {
            this.OnDataChanged();
        }

        event RoutedEventHandler dataChanged;

        public event RoutedEventHandler DataChanged
        {
            add { dataChanged += value; }
            remove { dataChanged -= value; }
        }
        private void OnDataChanged()
        {
            if (dataChanged != null)
            {
                dataChanged(this, new RoutedEventArgs());
            }
        }

    }
}
