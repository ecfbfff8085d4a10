/*
 * Builds the zoom in/out calculator for one line: the common builder creates a CalZoomInOut_Common
 * and fills it with the line's drawing area and drawing offset, while the base builder returns
 * null.
 */
using System.Windows.Forms;


namespace Display
{
    public class ICreateCalZoomInOutPels_Type_Builder
    {
        /// <summary>
        /// 中间数据
        /// </summary>
        public MiddleData m_MiddleData;

        /// <summary>
        /// 具体方法
        /// </summary>
        /// <param name="singleline"></param>
        /// <returns></returns>
        public virtual CalZoomInOutPels CreateModel(BaseLineController singleline)
        {
            // Null here means a caller holding only the base builder gets no zoom calculator.
            return null;
        }
    }

    public class CreateCalZoomInOutPels_Common_Builder : ICreateCalZoomInOutPels_Type_Builder
    {
        public override CalZoomInOutPels CreateModel(BaseLineController singleline)
        {
            CalZoomInOutPels tmpCalZoomInOutPels = null;

            tmpCalZoomInOutPels = new CalZoomInOut_Common();

            // 设置自身绘图区
            tmpCalZoomInOutPels.m_LineArea = singleline.GetLineArea();

            // 设置绘图偏移区
            tmpCalZoomInOutPels.m_PelsPosition = singleline.GetPelsPosition();

            return tmpCalZoomInOutPels;
        }
    }
}
