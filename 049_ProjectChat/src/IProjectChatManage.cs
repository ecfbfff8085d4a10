namespace ProjectChat
{
    /// <summary>
    /// 项目管理接口（由 ProjectChatManage 实现）
    /// </summary>
    public interface IProjectChatManage
    {
    }
}
