/*
 * Looks up a set of files in a folder and, when exactly five are found, hands the second one and
 * the channel list to HeatFlowParamHelper to refresh pressure and resistance data.
 */
namespace ParamSetup
{
    using System.Collections.Generic;

    using MSOffice;
    using Channel;
    /// <summary>
    /// VLT文件操作
    /// </summary>
    class InitVltResistanceFileHelper
    {
        #region 重新压力、电阻初始化

        /// <summary>
        /// 重新压力、电阻初始化
        /// </summary>
        /// <param name="lstInfo">测点信息列表</param>        
        /// <param name="folderPath">文件夹路径</param>
        /// <date>2013-2-19 </date>
        /// <returns>是否刷新成功</returns>
        public static bool RefreshInitParamInfo(List<MSOffice.MeasureTempChanInfo> lstInfo, string folderPath)
        {
            string[] files = MSOffice.HeatFlowParamHelper.Get8301Files(folderPath);
            // Any other result, including null or a different count, returns false without
            // touching the files.
            if (files != null && files.Length == 5)
            {
                string ParamInitFilePath = files[1];
                bool hasSetPiFile = MSOffice.HeatFlowParamHelper.RefreshPressResisInfo(lstInfo, ParamInitFilePath);
                return hasSetPiFile;
            }
            return false;
        }
        #endregion
    }
}
