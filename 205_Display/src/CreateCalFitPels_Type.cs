/*
 * Builds the fit-calculation object for one line: the base builder returns null, and the common
 * builder overrides it to create a CalFit_Common and copy the line's own drawing area and drawing
 * offset from the given BaseLineController.
 */
using System.Windows.Forms;


namespace Display
{
    public class ICreateCalFitPels_Type_Builder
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
        public virtual CalFitPels CreateModel(BaseLineController singleline)
        {
            // The base version gives null, so callers need a derived builder to get a usable
            // model.
            return null;
        }
    }

    public class CreateCalFitPels_Common_Builder : ICreateCalFitPels_Type_Builder
    {

        /// <summary>
        /// 具体实现
        /// </summary>
        /// <param name="singleline"></param>
        /// <returns></returns>

        public override CalFitPels CreateModel(BaseLineController singleline)
        {
            CalFit_Common tmpCalFit = null;

            // Each call creates a new calculator, so separate lines never share one.
            tmpCalFit = new CalFit_Common();

            // 1设置自身绘图区
            tmpCalFit.m_LineArea = singleline.GetLineArea();

            // 2设置绘图偏移区
            tmpCalFit.m_PelsPosition = singleline.GetPelsPosition();

            return tmpCalFit;
        }
    }
}
