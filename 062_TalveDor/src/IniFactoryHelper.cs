/*
 * Gives the program one shared object for reading and writing string settings in dbconfig.ini,
 * which sits in the executable's startup folder. The first read of Current builds the single
 * instance, and its constructor binds one INI object to the file. Every read and write after that
 * goes through that same INI object. Settings are grouped into the DbConfig, MailConfig and
 * MsgConfig sections, each method handles exactly one key, and values move in and out as raw
 * strings with no parsing or checking here.
 */
#region Namespace referenced

using System;
using System.Windows.Forms;
using TalveDor;

#endregion

namespace TalveDor
{
    /// <summary>
    /// Ini文件工厂对象
    /// </summary>
    public class IniFactoryHelper
    {
        #region Const string

        /// <summary>
        /// Ini文件名
        /// </summary>
        private const string INI_FILENAME_DBCONFIG = "dbconfig.ini";

        #endregion

        #region Private Members

        /// <summary>
        /// 静态实例
        /// </summary>
        private static IniFactoryHelper m_IniFactoryHelper = null;

        /// <summary>
        /// 用于加锁(创建单例时实现线程安全的需要)
        /// </summary>
        private static readonly object m_lock = new object();

        /// <summary>
        /// Ini对象
        /// </summary>
        private ObdeVio.CommonIniFile m_IniFile;
        /// <summary>
        /// 私有构造函数
        /// </summary>
        private IniFactoryHelper()
        {
            // Application.StartupPath is the folder of the running executable, not the current
            // working directory, so the file is found the same way however the program was
            // launched.
            string sCurrentPath = Application.StartupPath;

            // Gives, for example, C:\App\dbconfig.ini when the startup folder is C:\App.
            string sDbCfgPath = sCurrentPath + "\\" + INI_FILENAME_DBCONFIG;

            m_IniFile = new ObdeVio.CommonIniFile(sDbCfgPath);
        }
        #endregion

        #region Public Memebers

        /// <summary>
        /// 获取当前实例
        /// </summary>
        public static IniFactoryHelper Current
        {
            get
            {
                // The first check skips the lock on every call once the instance exists.
                if (m_IniFactoryHelper == null)
                {
                    lock (m_lock)
                    {
                        // Checked again inside the lock so that two threads that both saw null
                        // before locking do not each construct an instance.
                        if (m_IniFactoryHelper == null)
                        {
                            m_IniFactoryHelper = new IniFactoryHelper();
                        }
                    }
                }

                return m_IniFactoryHelper;
            }
        }

        #region DB对象

        /// <summary>
        /// 读取数据库配置
        /// </summary>
        /// <returns></returns>
        public String ReadDbConfig()
        {
            // Reads key Current of section DbConfig, passing an empty string as the third
            // argument. The result is the stored connection text, which SqlDbCfg's explicit
            // conversion can parse.
            String sDbConfig = m_IniFile.ReadString("DbConfig", "Current", String.Empty);
            return sDbConfig;
        }

        /// <summary>
        /// 写入数据库配置
        /// </summary>
        /// <param name="sDbConfig"></param>
        public void WriteDbConfig(String sDbConfig)
        {
            // Stores the whole configuration string under the same section and key that
            // ReadDbConfig reads, so a write followed by a read returns that text.
            m_IniFile.WriteString("DbConfig", "Current", sDbConfig);
        }

        #endregion

        #region Mail对象

        /// <summary>
        /// Mail server name, kept as raw text in section MailConfig.
        /// </summary>
        public string ReadMailConfig_SvrName()
        {
            string strMailSvrName = m_IniFile.ReadString("MailConfig", "SvrName", string.Empty);
            return strMailSvrName;
        }

        /// <summary>
        /// The port comes back as a string, so the caller has to convert it to a number.
        /// </summary>
        public string ReadMailConfig_SvrPort()
        {
            string strMailSvrPort = m_IniFile.ReadString("MailConfig", "SvrPort", string.Empty);
            return strMailSvrPort;
        }

        /// <summary>
        /// Each MailConfig reader uses the same key name as its matching writer below.
        /// </summary>
        public string ReadMailConfig_SendFrom()
        {
            string strMailSendFrom = m_IniFile.ReadString("MailConfig", "SendFrom", string.Empty);
            return strMailSendFrom;
        }

        public string ReadMailConfig_SendTo()
        {
            string strMailSendTo = m_IniFile.ReadString("MailConfig", "SendTo", string.Empty);
            return strMailSendTo;
        }

        /// <summary>
        /// The four MailConfig writers store their argument unchanged under the key that the reader
        /// of the same suffix uses.
        /// </summary>
        public void WriteMailConfig_SvrName(string sMailSvrName)
        {
            m_IniFile.WriteString("MailConfig", "SvrName", sMailSvrName);
        }

        public void WriteMailConfig_SvrPort(string sMailSvrPort)
        {
            m_IniFile.WriteString("MailConfig", "SvrPort", sMailSvrPort);
        }

        public void WriteMailConfig_SendFrom(string sMailSendFrom)
        {
            m_IniFile.WriteString("MailConfig", "SendFrom", sMailSendFrom);
        }

        public void WriteMailConfig_SendTo(string sMailSendTo)
        {
            m_IniFile.WriteString("MailConfig", "SendTo", sMailSendTo);
        }

        #endregion

        #region Msg对象

        /// <summary>
        /// The MsgConfig values ComPort, Rate and Num are stored and returned as text, so any
        /// numeric meaning is up to the caller.
        /// </summary>
        public string ReadMsgConfig_ComPort()
        {
            string strMsgComPort = m_IniFile.ReadString("MsgConfig", "ComPort", string.Empty);
            return strMsgComPort;
        }

        public string ReadMsgConfig_Rate()
        {
            string strMsgRate = m_IniFile.ReadString("MsgConfig", "Rate", string.Empty);
            return strMsgRate;
        }

        public string ReadMsgConfig_Num()
        {
            string strMsgNum = m_IniFile.ReadString("MsgConfig", "Num", string.Empty);
            return strMsgNum;
        }

        /// <summary>
        /// The MsgConfig writers mirror the three readers above, key for key.
        /// </summary>
        public void WriteMsgConfig_ComPort(string sMsgComPort)
        {
            m_IniFile.WriteString("MsgConfig", "ComPort", sMsgComPort);
        }

        public void WriteMsgConfig_Rate(string sMsgRate)
        {
            m_IniFile.WriteString("MsgConfig", "Rate", sMsgRate);
        }

        public void WriteMsgConfig_Num(string sMsgNum)
        {
            m_IniFile.WriteString("MsgConfig", "Num", sMsgNum);
        }
        #endregion
        #endregion
    }
}
