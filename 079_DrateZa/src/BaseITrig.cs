/*
 * Finds the first current sample in a block that passes a threshold test. CheckTrig walks
 * m_CurrentData from index 0 and stops at the first value the subclass's IsTrig accepts, reporting
 * its block index and current. The threshold m_TrigI is set by Init or by LoadLayOut, and
 * SaveLayOut writes it back under a single node.
 */
using System.Xml;
using ObdeVio;

namespace DrateZa
{
    public abstract class BaseITrig : BaseTrig
    {
        #region 成员变量

        /// <summary>
        /// 电流触发点Xml节点名称
        /// </summary>
        private const string Xml_TrigI = "TrigI";

        /// <summary>
        /// 触发点电流
        /// </summary>
        protected float m_TrigI;

        #endregion

        #region 方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public BaseITrig()
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="trigI">触发电流</param>
        public void Init(float trigI)
        {
            m_TrigI = trigI;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 是否需要电流数据
        /// </summary>
        public override bool IsNeedCurrentData                      //重写：是否需要电流数据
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
            // With no current array, or fewer than serialDataCount values, the method returns
            // false with pos 0 and leaves trigResult unchanged.
            if (m_CurrentData == null || m_CurrentData.Length < serialDataCount)
            {
                return false;
            }

            bool flag = false;
            for (int i = 0; i < serialDataCount; i++)
            {
                //判断是否触发
                float tmp = m_CurrentData[i];
                // Only the first match counts: with values 3, 7, 9 and a smaller-or-equal test at
                // 5, pos is 0 and TrigCurrent is 3.
                if (IsTrig(tmp))
                {
                    flag = true;
                    pos = i;
                    trigResult.TrigCurrent = tmp;
                    break;
                }
            }

            return flag;
        }

        /// <summary>
        /// 判断是否触发
        /// </summary>
        /// <param name="val">电流的值</param>
        /// <returns>是否触发</returns>
        protected abstract bool IsTrig(float val);

        /// <summary>
        /// 保存自定义的布局
        /// </summary>
        /// <param name="element">XmlElement</param>
        public override void SaveLayOut(XmlElement element)
        {
            element.AddChild(Xml_TrigI, m_TrigI);
        }

        /// <summary>
        /// 加载自定义的布局
        /// </summary>
        /// <param name="node">XmlNode</param>
        public override void LoadLayOut(XmlNode node)
        {
            //I
            float trigI = 0;
            // If GetValue leaves the local unfilled, the threshold becomes 0.
            node.GetValue(Xml_TrigI, ref trigI);

            //初始化
            Init(trigI);
        }

        #endregion
    }
}
