using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Algorithm;
using ThreeDGraph;

namespace BRARENIA
{
    /// <summary>
    /// 3D视图接口：XYZ视图(XYZView)与瀑布图(WaterFallView)共用，3D图表(ThreeDChat)通过它操作当前视图
    /// </summary>
    public interface I3DView : IDisposable
    {
        #region 坐标与显示
        string ChartTitle { get; set; }
        string XAxisTitle { get; set; }
        string YAxisTitle { get; set; }
        string ZAxisTitle { get; set; }
        string InfoFormat { get; set; }
        Brush ChartBackground { get; set; }
        Brush ChartLineground { get; set; }
        List<Color> Pigments { get; set; }
        ObdeVio.AxisStyle ViewType { get; set; }
        Display.StyleParamter StyleParam { get; set; }
        Display.AXIS_Y_TYPE Linear { get; set; }
        int XDigits { get; set; }
        int YDigits { get; set; }
        int ZDigits { get; set; }
        double MaxZ { get; set; }
        double MinZ { get; set; }
        double DefaultZMax { get; set; }
        double DefaultZMin { get; set; }
        double dBreference { get; set; }
        int? m_SpectrumType { get; set; }
        float OrderUpLimit { get; set; }
        double OrderOffset { get; set; }
        float XYScale { get; set; }
        int XAxisType { get; set; }
        int SelectSignalType { get; set; }
        #endregion

        #region 数据量与切片
        int XDataCount { get; set; }
        int MaxXCount { get; }
        bool IsHorizonSlice { get; set; }
        bool IsVerticalSlice { get; set; }
        bool IsAnalysis { get; set; }
        #endregion

        #region 手动坐标范围
        bool IsAutoZAxis { get; set; }
        bool IsInputZ { get; set; }
        int XSelectIndex { get; set; }
        int YSelectIndex { get; set; }
        float ManualMinX { get; set; }
        float ManualMaxX { get; set; }
        float ManualMinY { get; set; }
        float ManualMaxY { get; set; }
        float ManualMinZ { get; set; }
        float ManualMaxZ { get; set; }
        #endregion

        void Reset();
        void SetData(List<FFTData> datalist);
        bool UpdateView(List<List<Point3D>> data);
        void SetSourceSignal(Signal signal);
        void SetDesigner(bool bDesign);
        System.Windows.Controls.UserControl GetUserControl();
        void SetHorizonSliceParam(double m_HorizonSliceXMin, double m_HorizonSliceXMax, double m_HorizonSliceYMin,
                                  double m_HorizonSliceYmax, Display.CURSOR m_HorizonSliceCursorPos, string m_StatInfo);
        void GetHorizonSliceParam(ref double m_HorizonSliceXMin, ref double m_HorizonSliceXMax, ref double m_HorizonSliceYMin,
                                  ref double m_HorizonSliceYmax, ref Display.CURSOR m_HorizonSliceCursorPos, ref string m_StatInfo);

        event RoutedEventHandler AllowMaxCountChanged;
        event Action<System.Windows.Forms.MouseEventArgs> MouseDownEvent;
        event Action<System.Windows.Forms.MouseEventArgs> MouseMoveEvent;
        event Action<System.Windows.Forms.MouseEventArgs> MouseUpEvent;
        event Action<System.Windows.Forms.KeyEventArgs> KeyDownEvent;
    }
}
