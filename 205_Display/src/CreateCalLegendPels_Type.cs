/*
 * Builds the legend offset calculator for one line: the common builder reads the detach flag from
 * the shared MiddleData to choose CalLegendPels_Self or CalLegendPels_Common, then copies the
 * line's drawing area and drawing offset into it. The base builder returns null.
 */
using System.Windows.Forms;


namespace Display
{
    public class ICreateCalLegendPels_Type_Builder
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
        public virtual CalLegendPels CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }

    public class CreateCalLegendPels_Common_Builder : ICreateCalLegendPels_Type_Builder
    {
        public override CalLegendPels CreateModel(BaseLineController singleline)
        {
            CalLegendPels tmpCalLegendPels = null;
            
            // 判定是否分离图线
            bool bLineDetach = m_MiddleData.m_bLineDetach;

            // m_MiddleData must be assigned before this call, or reading the flag throws; detached
            // lines get the self-positioning calculator, all others the common one.
            if (bLineDetach)
            {
                tmpCalLegendPels = new CalLegendPels_Self();
            }
            else
            {
                // 创建具体计算偏移量
                tmpCalLegendPels = new CalLegendPels_Common();
            }
            
            // 设置自身绘图区
            tmpCalLegendPels.m_LineArea = singleline.GetLineArea();
            
            // 设置绘图偏移区
            tmpCalLegendPels.m_PelsPosition = singleline.GetPelsPosition();

            return tmpCalLegendPels;
        }
    }
}
