namespace ViewControl
{
    /// <summary>
    /// 绘图方式
    /// </summary>
    enum DisplayType
    {
        Bar,      //画柱状图
        Digital,      //画数字
    }

    /// <summary>
    /// 选择对象
    /// </summary>
    enum DisplayDataType
    {
        /// <summary>
        /// Non marks that no data object is chosen. The real types start at 0.
        /// </summary>
        Non=-1,
        ShuCaiChnValue=0,    //对象为舒适度测点数据
        JianCeDamageData,
        JianCeSumdamageData,//对象为桥梁结构损伤度数据
        JianCeStatValue,
        FeiJianCeCValue,
        FeiJianCeHValue,
        FeiJianCeBValue,
    }

}
