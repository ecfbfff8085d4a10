/*
 * Finds the first voltage sample in a block that passes a threshold test. CheckTrig walks
 * m_VolData from index 0 and stops at the first value the subclass's IsTrig accepts, reporting its
 * block index and voltage. The threshold m_TrigE is set by Init or by LoadLayOut, and SaveLayOut
 * writes it back under a single node.
 */
using System.Xml;
using ObdeVio;

namespace DrateZa
{
    public abstract class BaseETrig : BaseTrig
    {
        #region 成员变量

        /// <summary>
        /// 电位触发点Xml节点名称
        /// </summary>
        private const string Xml_TrigE = "TrigE";

        /// <summary>
        /// 触发点电压
        /// </summary>
        protected float m_TrigE;

        #endregion

        #region 方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public BaseETrig()
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="trigE">触发电压</param>
        public void Init(float trigE)
        {
            m_TrigE = trigE;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 是否需要电压数据
        /// </summary>
        public override bool IsNeedVolData
        {
            get { return true; }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 查找触发信息
        /// </summary>
        /// <param name="serialStartPos">连续数据数组的起始位置</param>
        /// <param name="serialDataCount">连续数据个数</param>
        /// <param name="pos">触发信息的位置</param>
        /// <param name="trigResult">触发结果记录</param>
        /// <returns>是否触发</returns>
        public override bool CheckTrig(long serialStartPos, int serialDataCount, out long pos, ref TrigResult trigResult)
        {
            pos = 0;
            // With no voltage array, or fewer than serialDataCount values, the method returns
            // false with pos 0 and leaves trigResult unchanged.
            if (m_VolData == null || m_VolData.Length < serialDataCount)
            {
                return false;
            }

            bool flag = false;
            for (int i = 0; i < serialDataCount; i++)
            {
                //判断是否触发
                float tmp = m_VolData[i];
                // Only the first match counts: with values 0.8, 1.2, 1.5 and a greater-or-equal
                // test at 1.0, pos is 1 and TrigVol is 1.2.
                if (IsTrig(tmp))
                {
                    flag = true;
                    pos = i;
                    trigResult.TrigVol = tmp;
                    break;
                }
            }

            return flag;
        }

        /// <summary>
        /// 判断是否触发
        /// </summary>
        /// <param name="val">e的值</param>
        /// <returns>是否触发</returns>
        protected abstract bool IsTrig(float val);

        /// <summary>
        /// 保存自定义的布局
        /// </summary>
        /// <param name="element">XmlElement</param>
        public override void SaveLayOut(XmlElement element)
        {
            element.AddChild(Xml_TrigE, m_TrigE);
        }

        /// <summary>
        /// 加载自定义的布局
        /// </summary>
        /// <param name="node">XmlNode</param>
        public override void LoadLayOut(XmlNode node)
        {
            //E
            float trigE = 0;
            // If GetValue leaves the local unfilled, the threshold becomes 0.
            node.GetValue(Xml_TrigE, ref trigE);

            //初始化
            Init(trigE);
        }

        #endregion
    }
}
