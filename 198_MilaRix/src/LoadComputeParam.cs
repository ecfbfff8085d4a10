/*
 * Plain data holders for load computation. LoadComputeParam carries the names, reference point,
 * measure, unit and direction that describe one computation. TargetComputeName pairs a target name
 * with a collection of RoutaeDetail route entries. All properties are simple get and set pairs
 * with no validation and no change notification.
 */
namespace MilaRix
{
    /// <summary>
    /// 载荷计算结果执行参数
    /// </summary>
    public class LoadComputeParam
    {
        #region ==========  属性  ==========
        /// <summary>
        /// Method selector kept as an int. Its values are not interpreted in this class.
        /// </summary>
        private int m_computemethod;
        /// <summary>
        /// 计算类型方法
        /// </summary>
        public int ComputeMethod
        {
            get { return m_computemethod; }
            set { m_computemethod = value; }
        }

        private string m_targetname;
        /// <summary>
        ///  靶标名称
        /// </summary>
        public string TargetName
        {
            get { return m_targetname; }
            set { m_targetname = value; }
        }
      

        private string m_gongkuangname;
        /// <summary>
        /// 工况名称
        /// </summary>
        public string GongKuangName
        {
            get { return m_gongkuangname; }
            set { m_gongkuangname = value; }
        }


        private string m_structname;
        /// <summary>
        /// 结构名称
        /// </summary>
        public string StructName
        {
            get { return m_structname; }
            set { m_structname = value; }
        }

        /// <summary>
        /// 分析名称
        /// </summary>
        public string RouteName { get; set; }

        private string m_lcreference;
        /// <summary>
        /// 载荷参考点
        /// </summary>
        public string LCReference
        {
            get { return m_lcreference; }
            set { m_lcreference = value; }
        }


        private string m_lcmeasureinfo;
        /// <summary>
        ///  物理量
        /// </summary>
        public string LCMeasureInfo
        {
            get { return m_lcmeasureinfo; }
            set { m_lcmeasureinfo = value; }
        }

        private string m_lcunit;
        /// <summary>
        /// 单位
        /// </summary>
        public string LCUnit
        {
            get { return m_lcunit; }
            set { m_lcunit = value; }
        }

        private string m_loaddirection;
        /// <summary>
        /// 集合属性-载荷方向
        /// </summary>
        public string LoadDirection
        {
            get { return m_loaddirection; }
            set { m_loaddirection = value; }
        }

        private string m_lcpingxiang;
        /// <summary>
        /// 集合属性-分析平响
        /// </summary>
        public string LCPingXiang
        {
            get { return m_lcpingxiang; }
            set { m_lcpingxiang = value; }
        }

        #endregion
    }

    /// <summary>
    /// 靶标列表
    /// </summary>
    public class TargetComputeName
    {
        public string Name { get; set; }
        /// <summary>
        /// As an ObservableCollection, it lets bindings see routes being added or removed. It is
        /// not created here and stays null until assigned.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<RoutaeDetail> RoutaeDetail { get; set; }
    }

    /// <summary>
    /// 靶标分析列表
    /// </summary>
    public class RoutaeDetail
    {
        public string RouteName { get; set; }
    }
}
