using System.Collections.Generic;
using Algorithm;
using ZalneBex;

namespace ModalAnalysis
{
    /// <summary>
    /// The three steps are meant to run in order: Initialize, Check, Process.
    /// </summary>
    public interface IAutoDataAnalysis
    {
        /// <summary>
        /// 读取数据，初始化数据
        /// </summary>
        void Initialize(IList<Signal> signals);

        /// <summary>
        /// 进行波形检测
        /// </summary>
        void Check();

        /// <summary>
        /// 进行数据处理
        /// </summary>
        List<DataFileInfo> Process();
    }
}
