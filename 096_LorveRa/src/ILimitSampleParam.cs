using System.Collections.Generic;
using Channel;
using Common;
using AxDHHardWareLib;

namespace LorveRa
{
    /// <summary>
    /// 修改采样率、触发参数后检查并限制相关采样参数（按多硬件管理、分组、组内立即采样派生）
    /// </summary>
    public class ILimitSampleParam
    {
        public AxRenbeTo m_HardWareControl;
        public IHardWareCtrl m_HardWareCtrl;
        public IMainController m_MainController;

        /// <summary>
        /// 要设置实际参数的前组
        /// </summary>
        public GroupChannelManage m_InstrumentManage;
        public SoftSampleParam m_SoftSampleParam;

        /// <summary>
        /// 最大即时采集数据量
        /// </summary>
        public int m_nMaxInstantSize;

        /// <summary>
        /// 修改采样率后检查，返回改动了的参数编号
        /// </summary>
        public virtual List<int> CheckAfterChangeSampleFreq(int nTeamID)
        {
            return new List<int>();
        }

        /// <summary>
        /// 修改触发参数后检查，返回改动了的参数编号
        /// </summary>
        public virtual List<int> CheckAfterChangeTrigParam(int nEditParamType)
        {
            return new List<int>();
        }

        /// <summary>
        /// 去掉重复的参数编号，按第一次出现的顺序
        /// </summary>
        public static List<int> CheckSameID(List<int> lstParamID)
        {
            List<int> lstID = new List<int>();
            foreach (int nID in lstParamID)
            {
                if (!lstID.Contains(nID))
                {
                    lstID.Add(nID);
                }
            }
            return lstID;
        }
    }
}
