using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 算法显示模式
    /// </summary>
    public enum ModuleMode
    { 
        /// <summary>
        /// 独立显示，没有欢迎界面和MDI
        /// </summary>
        COMMON_MODE,
        /// <summary>
        /// 作为Dlg显示，当客户端发消息时显示，没有欢迎界面和MDI
        /// </summary>
        CHILD_MODE,
        /// <summary>
        /// 作为工具按钮显示，
        /// </summary>
        TOOLBUTTON_MODE,
        // 模块的显示模式：模块(IModule.InitModule)按这些名字取用
        Default,
        Child,
        OnlyButton,
        OtherModuleToolButton,
        CalModule
    }

    /// <summary>
    /// Statistics values for one block; Time gives the block time and Data holds one value per
    /// statistic.
    /// </summary>
    public struct statData
    {
        /// <summary>
        /// Index of the block these values belong to.
        /// </summary>
        public int BlockIndex;
        /// <summary>
        /// Time of the block.
        /// </summary>
        public double Time;
        /// <summary>
        /// A reference type inside a struct; copies of statData share the same list.
        /// </summary>
        public List<Single> Data;
    } ;
    /// <summary>
    /// 历程操作类型
    /// </summary>
    public enum RunOperator
    {
        /// <summary>
        /// 重采样
        /// </summary>
        ReSample,
        /// <summary>
        /// 截取
        /// </summary>
        Intercept,
        /// <summary>
        /// 删除
        /// </summary>
        Del,
        /// <summary>
        /// 合并
        /// </summary>
        Combine
    }

    /// <summary>
    /// 工程信息
    /// </summary>
    public struct ProjectInfo
    {
        /// <summary>
        /// 工程路径
        /// </summary>    
        public String strProjectPath;
        /// <summary>
        /// 工程名称
        /// </summary>
        public String strProjectName;
    }
}
