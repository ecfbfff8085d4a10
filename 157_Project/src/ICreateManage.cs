using Algorithm;

namespace Project
{
    /// <summary>
    /// 创建运行的分析管理器（主控实现，工程调用）
    /// </summary>
    public interface ICreateManage
    {
        IAnalysisManage CreateAnalysisManage(bool bOnLineStatus, string strDir, PassParam passParam, Analysis prjAnalysis);
    }
}
