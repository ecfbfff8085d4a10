using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// Link service. AutoLink and DelAutoLink apply links recursively across groups; ILink.Link
    /// adds a single link.
    /// </summary>
    public interface ILinkServer
    {
        /// <summary>
        /// 自动关联处理
        /// </summary>
        /// <param name="sourceSerial"></param>
        /// <param name="desSerial"></param>
        /// <returns></returns>
        int AutoLink(string sourceSerial, string desSerial);

        /// <summary>
        /// 删除自动递归关联
        /// </summary>
        /// <param name="sourceSerial"></param>
        /// <param name="desSerial"></param>
        /// <returns></returns>
        bool DelAutoLink(string sourceSerial, string desSerial);

        /// <summary>
        /// 根据某个组件序列号查找某个组件
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        Group FindGroup(string serialNumber);

        /// <summary>
        /// 获取所有组
        /// </summary>
        /// <returns></returns>
        List<Group> GetAllGroup();
    }
}
