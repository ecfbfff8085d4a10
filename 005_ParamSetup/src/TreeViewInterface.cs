/*
 * Public enums for tree node kinds and kinds of view change.
 */
using System.Windows.Controls;


namespace ParamSetup
{
    public enum TreeItemType
    {
        Machine,//机器节点

        Signal  //通道节点
    }

    public enum ViewType
    { 
        Measure, //测量单位变化

        Meterage //计量点变化
    }
}
