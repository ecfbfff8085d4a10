/*
 * Stores the view's source signal and, for order-type signals, sets the X-axis range from the
 * signal's start and end parameters. IsOrder picks the case, Sort compares points by X for line
 * drawing, and two properties expose manual Y values.
 */
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using Algorithm;

namespace BRARENIA
{
    /// <summary>
    /// XYZView.xaml 的交互逻辑
    /// </summary>
    public partial class XYZView : UserControl,I3DView 
    {
        public void SetSourceSignal(Signal signal)
        {
            mSourceSignal = signal;
            // For a signal that is not order-type, the current X range is left as it is.
            if (IsOrder())
            {
                object zb=null;
                mSourceSignal.GetParamValue("ORDER_STARTCANV", null, out zb);
                // The unboxing cast needs a boxed int, so a null or differently typed parameter
                // throws here.
                StartCanvs = (int)zb;
                mSourceSignal.GetParamValue("ORDER_ENDCANV", null, out zb);
                EndCanvs =(int)zb;
                // For example, start 2 and end 10 give an X range from 2 to 10.
                MaxX=EndCanvs;
                MinX=StartCanvs;
            }
        }
        /// <summary>
        /// True when the analysis type is NRO or the signal type is the order spectrum (SIGNAL_TYPE_ORDER_FFT); false for a null signal.
        /// </summary>
        private bool IsOrder()
        {
            bool bIsOrder=false;
            if (mSourceSignal != null)
            {
                if ((AnalysisType.NRO == mSourceSignal.GetAnalysisType()) ||
                    (mSourceSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_ORDER_FFT))
                {
                    bIsOrder = true;
                }
            }
            return bIsOrder;
        }
        //绘制线段排序
        int Sort(Point3D p1, Point3D p2)
        {
            // Returns -1, 1 or 0 from X alone, so points with equal X compare as equal.
            double x1 = p1.X;
            double x2 = p2.X;

            {
                if (x1 < x2) return -1;
                if (x1 > x2) return 1;
            }
            return 0;
        }

        /// <summary>
        /// 度量尺
        /// </summary>
        public float ManualMinY
        {
            // ManualMinY reads and writes scaleOffsetX, and ManualMaxY does the same with
            // scaleOffsetY.
            get { return scaleOffsetX; }
            set { scaleOffsetX = value; }
        }
        public float ManualMaxY
        {
            get { return scaleOffsetY; }
            set { scaleOffsetY = value; }
        }
    }
}
