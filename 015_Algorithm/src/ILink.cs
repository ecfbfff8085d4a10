using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// Link graph between components, addressed by group serial number.
    /// </summary>
    public interface ILink
    {
        #region //关联处理

        /// <summary>
        /// 返回与此输出信号有关联的源信号
        /// </summary>
        /// <param name="groupSerialNumber"></param>
        /// <returns></returns>
        List<string> GetSourceGroup(string groupSerialNumber);

        /// <summary>
        /// Mirror of GetSourceGroup: returns the destination groups linked from this group.
        /// </summary>
        List<string> GetDesGroup(string groupSerialNumber);

        /// <summary>
        /// 添加关联方向 1：源关联当前 2：关联目标 3：均存在
        /// </summary>
        /// <param name="sourceSerial"></param>
        /// <param name="desSerial"></param>
        /// <returns></returns>
        int Link(string sourceSerial, string desSerial);

        /// <summary>
        /// 删除关联
        /// </summary>
        /// <param name="sourceSerial"></param>
        /// <param name="desSerial"></param>
        /// <returns></returns>
        bool DelLink(string sourceSerial, string desSerial);

        #endregion
    }
}
