/*
 * Group that keeps one database algorithm at Algorithms[0] and gives the settings window access to
 * it. CreatDBAlgorithm creates and registers the algorithm on first use and returns the existing
 * one afterwards. The other methods read or update that algorithm's source signals, parameters and
 * link state. Before the algorithm exists they return null or do nothing, so callers create it
 * first.
 */
using System.Collections.Generic;

namespace Algorithm 
{
    /// <summary>
    /// 数据库算法组 继承组
    /// </summary>
    public class DataBaseGroup : Group 
    {
        /// <summary>
        /// 数据库算法组 构造函数
        /// </summary>
        public DataBaseGroup()
        {
            m_GroupName = ObdeVio.MultiLanguage.GetText(53721);
            m_GroupType = DataBaseDefine.DataBase_GROUP;
        }

        /// <summary>
        /// 重载：创建算法
        /// </summary>
        /// <param name="t">算法类型</param>
        /// <returns></returns>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Both type codes are zero, so only type 0 gives an algorithm; any other value returns
            // null.
            if (t == DataBaseDefine.DataBase_ALGORITHM)
                return this.CreatDBAlgorithm();
            else
                return null;
        }

        /// <summary>
        /// 创建算法（实现）
        /// </summary>
        /// <returns></returns>
        private DataBaseAlgorithm CreateDataBaseAlgorithm()
        {
            DataBaseAlgorithm
                CalcAlgorithm = new DataBaseAlgorithm();
            // CreatDBAlgorithm calls this only when the group is empty, and afterwards reads the
            // algorithm back as Algorithms[0].
            this.InitialAlgorithm(CalcAlgorithm);
            this.AddAlgorithm(CalcAlgorithm);
            return CalcAlgorithm;
        }

        public DataBaseAlgorithm CreatDBAlgorithm()
        {
            DataBaseAlgorithm qrAlgorithm = null;
            if (this.Algorithms.Count == 0)
                qrAlgorithm = this.CreateDataBaseAlgorithm();
            else
                qrAlgorithm = this.Algorithms[0] as DataBaseAlgorithm;
            return qrAlgorithm;
        }

        /// <summary>
        /// 链接源信号到algorithm的输入信号
        /// </summary>
        /// <param name="lstSignal"></param>
        public void LinkSourceSignal(List<Signal> lstSignal)
        {
            // Does nothing when there is no algorithm or the first one is of another type.
            if(this.Algorithms.Count==0||!(this.Algorithms[0] is DataBaseAlgorithm))
            return;
            DataBaseAlgorithm qrAlgorithm = this.Algorithms[0] as DataBaseAlgorithm;
            qrAlgorithm.LinkSignal(lstSignal);
        }

        /// <summary>
        /// 获取数据库参数
        /// </summary>
        /// <returns></returns>
        public DataBaseParam GetDataBaseParam()
        {
            if (this.Algorithms.Count == 0 || !(this.Algorithms[0] is DataBaseAlgorithm))
                return null;
            DataBaseAlgorithm qrAlgorithm = this.Algorithms[0] as DataBaseAlgorithm;
            // The algorithm's own parameter object is returned, not a copy, so a caller's edits
            // change the algorithm's settings.
            return qrAlgorithm.m_DataBaseParam;
        }

        /// <summary>
        /// 输入信号
        /// </summary>
        /// <returns></returns>
        public List<Signal> GetScrSingals()
        {
            List<Signal> sig = null;
            if (this.Algorithms.Count > 0 && this.Algorithms[0] is DataBaseAlgorithm)
            {
                sig = (this.Algorithms[0] as DataBaseAlgorithm).SourceSignals;
            }
            // Null when the group holds no database algorithm.
            return sig;
        }

        /// <summary>
        /// 是否连接
        /// </summary>
        public void SetIslinged(bool isLink)
        {
            if (this.Algorithms.Count == 0)
                return;
            DataBaseAlgorithm qrAlgorithm = this.Algorithms[0] as DataBaseAlgorithm;
            qrAlgorithm.SetIsLinked(isLink);
        }
    }
}
