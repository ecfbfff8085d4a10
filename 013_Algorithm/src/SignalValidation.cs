/*
 * Bundles delegates that analysis code calls to check source signals: whether a signal is already
 * selected in the owning group, whether it is valid, and its index. The constructor wires the
 * first three to private defaults. m_GetDesSignal and m_DesSignalUnitChange stay null until
 * someone assigns them.
 */
namespace Algorithm
{
    /// <summary>
    /// 源信号有效性验证
    /// </summary>
    public delegate bool IsExistSourceSignalHandler(Signal signal);

    public delegate bool IsValidHandler(Signal signal);

    /// <summary>
    /// 检索信号位置
    /// </summary>
    public delegate int QueryIndex();

    /// <summary>
    /// 根据源信号返回目标信号
    /// </summary>
    public delegate Signal GetDesSignal();
    /// <summary>
    /// 目标信号单位发生变化
    /// </summary>
    public delegate void DesSignalUnitChange(Signal desSignal, string strUnit);
    /// <summary>
    /// 信号有效性验证，比如当分析模块需要两个源信号，第一和第二个信号必须反馈真值
    /// </summary>
    public class SignalValidation
    {
        public IsExistSourceSignalHandler IsSignalExist;//判断信号是否已被选入计算
        public IsValidHandler IsSiganlValid;            //判断信号是否有效
        public QueryIndex QuerySiganlIndex;             //查询信号位置

        public GetDesSignal m_GetDesSignal;             //通过源信号反馈目标信号
        public DesSignalUnitChange m_DesSignalUnitChange;   //目标信号单位发生变化
        private Group m_Group;
        public SignalValidation(Group group)
        {
            m_Group = group;
            // These fields are public, so callers may replace any default handler with their own.
            IsSignalExist = new IsExistSourceSignalHandler(IsExist);
            IsSiganlValid = new IsValidHandler(IsValid);
            QuerySiganlIndex = new QueryIndex(GetIndex);
        }

        private bool IsExist(Signal signal)
        {
            // Without a group, no signal counts as already selected.
            if (m_Group == null)
            {
                return false;
            }
            return m_Group.IsExistSourceSignal(signal);
        }

        private bool IsValid(Signal signal)
        {
            return true;
        }

        private int GetIndex()
        {
            return 0;
        }
    }
}
