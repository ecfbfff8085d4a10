using System.Windows;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// Small helpers the demo's views and algorithms call: text to int, one-child XML values and
    /// the dialogs' owner.
    /// </summary>
    public static class ExtFunction
    {
        /// <summary>
        /// Empty or unparseable text gives 0.
        /// </summary>
        public static int ToInt(this string value)
        {
            return ObdeVio.ExtFun.ToInt(value);
        }

        public static void AddChild(XmlElement node, string name, object value)
        {
            ObdeVio.ExtFun.AddChild(node, name, value);
        }

        /// <summary>
        /// A missing child leaves value unchanged.
        /// </summary>
        public static void GetValue(XmlNode node, string name, ref string value)
        {
            XmlNode child = node.SelectSingleNode(name);
            if (child != null)
            {
                value = child.InnerText;
            }
        }

        /// <summary>
        /// A dialog is owned by the program's main window, when there is one.
        /// </summary>
        public static void SetOwner(Window window)
        {
            if (Application.Current != null && Application.Current.MainWindow != window)
            {
                window.Owner = Application.Current.MainWindow;
            }
        }
    }

    // The signal statuses under the names the demo's algorithms use: an offline algorithm's
    // signals are marked as offline (SignalAttri.SIGNAL_STATUS_OFFLINE), as other algorithms do with
    // SetAlgSignalStatus(1).
    public static class SIGNAL_STATUS
    {
        public const int SIGNAL_OFF_ALG = SignalAttri.SIGNAL_STATUS_OFFLINE;
    }

    public static class AlgorithmSignalWorkStatus
    {
        public const int SignalNeedSave = SignalAttri.SIGNAL_STATUS_OFFLINE;
    }
}
