namespace Algorithm
{
    /// <summary>
    /// 积分信号属性
    /// </summary>
    public class IntergralAttri : SignalAttri
    {
        /// <summary>积分算法参数</summary>
        public IntergralAlgParam m_AlgParam = new IntergralAlgParam();

        public override SignalAttri Clone()
        {
            IntergralAttri attri = (IntergralAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (m_AlgParam != null)
                attri.m_AlgParam = m_AlgParam.Clone();
            return attri;
        }
    }
}
