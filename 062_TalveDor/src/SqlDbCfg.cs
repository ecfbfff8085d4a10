/*
 * Holds the four parts of a SQL Server connection string and converts between them and one text
 * form. ToString joins the parts into Data Source, Initial Catalog, User Id and Password fields
 * separated by semicolons. The explicit string conversion splits such text back into the four
 * properties, so text written by ToString can be read back through the conversion.
 */
#region Namespace using

using System;

#endregion

namespace TalveDor
{
    /// <summary>
    /// 数据库访问设置
    /// </summary>
    public sealed class SqlDbCfg
    {
        #region Const string members

        /// <summary>
        /// 服务器配置名
        /// </summary>
        private const string DBCFG_SOURCE = "Data Source";

        /// <summary>
        /// 数据库名
        /// </summary>
        private const string DBCFG_DBNAME = "Initial Catalog";

        /// <summary>
        /// 登陆名
        /// </summary>
        private const string DBCFG_UNAME = "User Id";

        /// <summary>
        /// 登陆密码
        /// </summary>
        private const string DBCFG_PWORD = "Password";

        #endregion

        #region Public Members


        /// <summary>
        /// 服务器
        /// </summary>
        public string Source
        {
            get { return m_Source; }
            set { m_Source = value; }
        }

        /// <summary>
        /// 数据库名
        /// </summary>
        public string DbName
        {
            get { return m_DbName; }
            set { m_DbName = value; }
        }

        /// <summary>
        /// 登陆名
        /// </summary>
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        /// <summary>
        /// 登陆密码
        /// </summary>
        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }

        /// <summary>
        /// 转换为字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string strCfg = "Data Source={0};Initial Catalog={1};User Id={2};Password={3};";
            // Values are inserted as they are, so a semicolon inside a value would split that
            // field when the text is parsed back.
            return string.Format(strCfg, m_Source, m_DbName, m_UserName, m_Password);
        }

        /// <summary>
        /// 将String类型转换为DBConfig类型
        /// </summary>
        /// <param name="sDbCfg">数据库配置的字符串</param>
        /// <returns></returns>
        public static explicit operator SqlDbCfg(string sDbCfg)
        {
            // Null or empty text gives a null object instead of an empty configuration.
            if (string.IsNullOrEmpty(sDbCfg))
            {
                return null;
            }

            SqlDbCfg oDbCfg = new SqlDbCfg();

            string[] sCfgRecords = sDbCfg.Split(';');
            foreach (string sCfgRecord in sCfgRecords)
            {
                // Skips the empty piece left after a trailing semicolon, as in the text ToString
                // produces.
                if (!string.IsNullOrEmpty(sCfgRecord))
                {
                    // Only the text between the first and second '=' is kept as the value. A
                    // record with no '=' makes sCfgRecInfo[1] throw IndexOutOfRangeException,
                    // which is not caught here.
                    string[] sCfgRecInfo = sCfgRecord.Split('=');
                    string sCfgKey = sCfgRecInfo[0];
                    string sCfgVal = sCfgRecInfo[1];
                    // Keys are compared exactly and are case-sensitive, so "data source" does not
                    // match "Data Source".
                    if (sCfgKey.Equals(DBCFG_SOURCE))
                    {
                        oDbCfg.Source = sCfgVal;
                    }
                    else if (sCfgKey.Equals(DBCFG_DBNAME))
                    {
                        oDbCfg.DbName = sCfgVal;
                    }
                    else if (sCfgKey.Equals(DBCFG_UNAME))
                    {
                        oDbCfg.UserName = sCfgRecInfo[1];
                    }
                    else
                    {
                        // Every key that is not one of the first three lands here, so Integrated
                        // Security=true would set Password to "true".
                        oDbCfg.Password = sCfgRecInfo[1];
                    }
                }
            }

            return oDbCfg;
        }

        #endregion

        #region Private members

        private String m_Source = string.Empty;

        private string m_DbName = string.Empty;

        private string m_UserName = string.Empty;

        private string m_Password = string.Empty;

        #endregion
    }
}
