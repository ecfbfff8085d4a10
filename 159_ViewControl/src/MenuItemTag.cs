/*
 * Pairs an arbitrary tag object with a callback that exports to a file.
 */
using System;
using System.Windows;
using System.Xml.Serialization;

namespace ViewControl
{
    class MenuItemTag
    {
        /// <summary>
        /// Untyped payload, so readers must cast it.
        /// </summary>
        public Object Tag;
        public Action<string> ExportFun;//输入参数为文件路径
    }
}
