/*
 * Builds the zoom-reset calculator for one line: the common builder creates a CalZoomReset_Common
 * and copies the line's drawing area and drawing offset into it, while the base builder's
 * CreateModel returns null.
 */
using System.Windows.Forms;


namespace Display
{
    public class ICreateCalZoomResetPels_Type_Builder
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
        public virtual CalZoomResetPels CreateModel(BaseLineController singleline)
        {
            // The base builder yields null, so only a derived builder gives a usable reset
            // calculator.
            return null;
        }
    }

    public class CreateCalZoomResetPels_Common_Builder : ICreateCalZoomResetPels_Type_Builder
    {

        /// <summary>
        /// 具体实现
        /// </summary>
        /// <param name="singleline"></param>
        /// <returns></returns>
        public override CalZoomResetPels CreateModel(BaseLineController singleline)
        {
            CalZoomReset_Common tmpCalZoomReset = null;

            // A new object per call keeps each line's area and offset separate.
            tmpCalZoomReset = new CalZoomReset_Common();

            // 1设置自身绘图区
            tmpCalZoomReset.m_LineArea = singleline.GetLineArea();

            // 2设置绘图偏移区
            tmpCalZoomReset.m_PelsPosition = singleline.GetPelsPosition();

            return tmpCalZoomReset;
        }
    }
}
