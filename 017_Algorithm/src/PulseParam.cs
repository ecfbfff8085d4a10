using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 脉冲算法参数(本算法无可设置的项)
    /// </summary>
    public class PulseParam
    {


        public PulseParam()
        {
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        public bool IsSameParam(PulseParam param)
        {
            // 无可设置的参数，任意两份都相同
            return param != null;
        }

        /// <summary>
        /// 复制，参数对象各自一份
        /// </summary>
        public PulseParam Clone()
        {
            return (PulseParam)MemberwiseClone();
        }

        /// <summary>
        /// 存储参数
        /// </summary>
        public void SaveParam(XmlElement node)
        {
        }

        /// <summary>
        /// 读出参数，节点中没有的项保持原值
        /// </summary>
        public void LoadParam(XmlNode node)
        {
        }
    }
}
