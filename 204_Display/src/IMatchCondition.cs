namespace Display
{
    /// <summary>
    /// 按命令匹配曲线条件的基类
    /// </summary>
    public class IMatchCondition
    {
        public virtual bool MatchCondition(Command cmd)
        {
            return false;
        }
    }
}
