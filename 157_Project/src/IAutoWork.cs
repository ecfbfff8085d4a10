using System;

namespace Project
{
    /// <summary>
    /// 自动工作（如自动连接仪器并开始存储），完成时发出 FinishWork
    /// </summary>
    public interface IAutoWork : IDisposable
    {
        event Action FinishWork;
    }
}
