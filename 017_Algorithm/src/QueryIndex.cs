using System;

namespace Algorithm
{
    /// <summary>
    /// 查询当前处理的窗口索引
    /// </summary>
    /// <returns></returns>
    public delegate Int32 QueryIndex();
}
