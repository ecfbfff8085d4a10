/*
 * Base class for the information overlays of a plot: unit, legend, zoom and fit buttons, and the
 * status, channel, cursor, peak, inflection and valley boxes. Each draw hook here is empty. Each
 * GetLocal query sets its out rectangle to an empty Rectangle and returns false, so a caller finds
 * no button area until a subclass overrides it. The six public rectangles are open for a subclass
 * or caller to position, and this class never reads or writes them. The Set...DisMove methods take
 * a Point offset for one box and do nothing here.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
namespace Display
{
    public class IDrawInformation
    {
        //状态信息框
        public Rectangle m_RtStatInfo;
        //通道信息框
        public Rectangle m_rtChInfo;
        //光标信息框
        public Rectangle m_rtCursor;
        //峰值信息框
        public Rectangle m_rtPeakList;
        //拐点信息框
        public Rectangle m_rtFzList;
        //谷值信息框
        public Rectangle m_rtValleyList;

        public virtual void DrawUnit(Graphics graph)
        {
        }
        public virtual void DrawLegend(Graphics graph)
        {
        }
        /// <summary>
        /// A false return means there is no legend area, and rect is then the empty default, so a
        /// caller should test the result before using rect.
        /// </summary>
        public virtual bool GetLocalLegend(out Rectangle rect)
        {
            rect = new Rectangle();
            return false;
        }
        public virtual void DrawZoomOut(Graphics graph)
        {
        }
        public virtual void DrawZoomIn(Graphics graph)
        {
        }
        public virtual void ResetZoom(Graphics graph)
        {
        }
        public virtual void Fit(Graphics graph)
        {
        }
        /// <summary>
        /// The out parameter must be assigned on every path, so each GetLocal query sets an empty
        /// Rectangle before it returns false.
        /// </summary>
        public virtual bool GetLocalXZoomIn(out Rectangle rect)
        {
            rect = new Rectangle();
            return false;
        }

        public virtual bool GetLocalXZoomOut(out Rectangle rect)
        {
            rect = new Rectangle();
            return false;
        }

        public virtual void DrawLineMoveBtn(Graphics g)
        {
        }

        public virtual bool GetLocalYZoomIn(out Rectangle rect)
        {
            rect = new Rectangle();
            return false;
        }

        public virtual bool GetLocalYZoomOut(out Rectangle rect)
        {
            rect = new Rectangle();
            return false;
        }

        public virtual bool GetLocalXZoomReset(out Rectangle rect)
        {
            rect = new Rectangle();
            return false;
        }

        public virtual bool GetLocalYZoomReset(out Rectangle rect)
        {
            rect = new Rectangle();
            return false;
        }

        public virtual bool GetLocalXYZoomReset(out Rectangle rect)
        {
            rect = new Rectangle();
            return false;
        }

        public virtual bool GetLocalRPFit(out Rectangle rect)
        {
            rect = new Rectangle();
            return false;
        }

        public virtual bool GetLocalLineFit(out Rectangle rect)
        {
            rect = new Rectangle();
            return false;
        }

        public virtual bool GetLocalCycleFit(out Rectangle rect)
        {
            rect = new Rectangle();
            return false;
        }

        public virtual bool GetLocalTafelFit(out Rectangle rect)
        {
            rect = new Rectangle();
            return false;
        }

        public virtual bool GetLocalPeakAnalysis(out Rectangle rect)
        {
            rect = new Rectangle();
            return false;
        }

        public virtual void DrawStatValue(Graphics graph)
        {
        }

        /// <summary>
        /// ipDisValue is an offset for the status box, and it is ignored here.
        /// </summary>
        public virtual void SetStatRectTrackerDisMove(Point ipDisValue)
        {
        }

        public virtual void DrawChInfoValue(Graphics graph)
        {
        }

        public virtual void SetDragChInfo()
        {
        }

        public virtual void SetChInfoRectTrackerDisMove(Point ipDisValue)
        {

        }
        /// <summary>
        /// This gives back a new empty list rather than null along with false, so a caller can loop
        /// over listrect without a null check.
        /// </summary>
        public virtual bool GetChInfoLegend(out List<Rectangle> listrect)
        {
            listrect = new List<Rectangle>();
            return false;
        }

        public virtual void DrawCursorValue(Graphics graph)
        {
        }

        public virtual void SetRectTrackerDisMove(Point ipDisValue)
        {
        }

        public virtual void DrawPeakListTagAndValue(Graphics graph)
        {
        }

        public virtual void SetPeakRectTrackerDisMove(Point ipDisValue)
        {
        }

        public virtual void DrawFzListTagAndValue(Graphics graph)
        {
        }

        public virtual void SetFzRectTrackerDisMove(Point ipDisValue)
        {
        }

        public virtual void DrawValleyListTagAndValue(Graphics graph)
        {
        }

        public virtual void SetValleyRectTrackerDisMove(Point ipDisValue)
        {
        }

        /// <summary>
        /// Empty by default, like the other draw hooks in this class.
        /// </summary>
        public virtual void DrawGuideLine(Graphics graph)
        {
        }
    }
}
