namespace Algorithm
{
    /// <summary>
    /// 转速信号属性：m_nDataIndex为信号在每条记录中的序号，m_nNumber为每条记录的信号数
    /// </summary>
    public class RenneliaChnAttri : OutStatAttri
    {
    }
}
