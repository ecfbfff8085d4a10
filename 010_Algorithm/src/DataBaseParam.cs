using System;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;
using ObdeVio;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 数据库参数结构体
    /// </summary>
    public class DataBaseParam
    {
        public const string XML_DATABASEPARAM = "DataBaseParam";

        private const string XML_DBNAME = "DbName";    //数据库名
        private const string XML_SERNAME = "SerName";  //服务器名
        private const string XML_USERNAME = "UserName";//用户名
        private const string XML_PASSWORD = "PassWord";//密码

        /// <summary>
        /// Defaults used until a saved layout overrides them; the empty server and password make
        /// LinkDataBase fail until the user enters them.
        /// </summary>
        public string DbName = "master";                           //数据库名
        public string SerName = "";                           //服务器名
        public string UserName = "sa";                           //用户名
        public string PassWord = ""; 
 
        private const string  DBCFG_SOURCE = "Data Source";
        private const string  DBCFG_DBNAME =  "Initial Catalog";
        private const string  DBCFG_UNAME = "User Id";
        private const string DBCFG_PWORD = "Password"; 

        /// <summary>
        /// 连接字符串
        /// </summary>
        /// <returns>连接字符串</returns>
        public override string ToString()
        {
            // The builder quotes values, so a semicolon in a field cannot add extra keywords to
            // the string.
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder[DBCFG_SOURCE] = SerName;
            builder[DBCFG_DBNAME] = DbName;
            builder[DBCFG_UNAME] = UserName;
            builder[DBCFG_PWORD] = PassWord;
            return builder.ConnectionString;
        }


        public DataBaseParam Clone()
        {
            // A shallow copy is enough here because every field is a string.
            return (DataBaseParam)this.MemberwiseClone();
        }

        /// <summary>
        /// 保存参数
        /// </summary>
        /// <param name="element"></param>
        public void SaveLayOut(XmlElement element)
        {
            ExtFun.AddChild(element, XML_DBNAME, DbName);
            ExtFun.AddChild(element, XML_SERNAME, SerName);
            ExtFun.AddChild(element, XML_USERNAME, UserName);
            // The password is written protected for the current Windows user, so the layout file
            // does not show it.
            ExtFun.AddChild(element, XML_PASSWORD, Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(PassWord), null, DataProtectionScope.CurrentUser)));
        }
        /// <summary>
        /// 加载参数
        /// </summary>
        /// <param name="element"></param>
        public void LoadLayOut(XmlNode element)
        {
            // Fields keep their defaults when an element is absent, as long as GetValue leaves the
            // ref unchanged.
            ExtFun.GetValue(element, XML_DBNAME,ref DbName);
            ExtFun.GetValue(element, XML_SERNAME, ref SerName);
            ExtFun.GetValue(element, XML_USERNAME, ref UserName);
            ExtFun.GetValue(element, XML_PASSWORD, ref PassWord);
            // A layout saved before passwords were protected holds it as typed and keeps it so.
            try
            {
                PassWord = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(PassWord), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception)
            {
            }
        }
    }
}
