using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using ExtFun = ObdeVio.ExtFun;

namespace Algorithm 
{
    public class DataBaseParam
    {
        public const string DataBasePARAM = "DataBaseParam";
        protected const string XML_DbName = "DbName";

        protected const string XML_SvrName = "SvrName";
        protected const string XML_UserName = "UserName";
        protected const string XML_PassWord = "PassWord";

        public string DbName;
        public string SvrName;
        public string UserName;
        public string PassWord;
        /// <summary>
        /// The comparison is ordinal and case sensitive, so "Server" and "server" count as
        /// different settings. It reads param's fields, so param and its fields must not be null.
        /// </summary>
        public bool IsSameParam(DataBaseParam param)
        {
            if (param.DbName.Equals(DbName)
                && param.SvrName.Equals(SvrName)
                && param.UserName.Equals(UserName)
                && param.PassWord.Equals(PassWord)
                )
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// Every field is an immutable string, so the shallow copy is enough to keep the two
        /// instances independent.
        /// </summary>
        public DataBaseParam Clone()
        {
            return (DataBaseParam)this.MemberwiseClone();
        }

        public void LoadAlgParam(XmlNode node)
        {
            ExtFun.GetValue(node, XML_DbName, ref DbName);
            ExtFun.GetValue(node, XML_SvrName, ref SvrName);
            ExtFun.GetValue(node, XML_UserName, ref UserName);
            ExtFun.GetValue(node, XML_PassWord, ref PassWord);
            // A file saved before passwords were protected holds it as typed and keeps it so.
            try
            {
                PassWord = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(PassWord), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Writes one child element per field under the names that LoadAlgParam reads back; the
        /// password is written protected for the current Windows user, so the file does not show it.
        /// </summary>
        public void SaveAlgParam(XmlElement node)
        {
            ExtFun.AddChild(node, XML_DbName, DbName);
            ExtFun.AddChild(node, XML_SvrName, SvrName);
            ExtFun.AddChild(node, XML_UserName, UserName);
            ExtFun.AddChild(node, XML_PassWord, Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(PassWord), null, DataProtectionScope.CurrentUser)));

        }

        /// <summary>
        /// Fields start as empty strings rather than null, so IsSameParam and saving work before
        /// anything is loaded.
        /// </summary>
        public DataBaseParam()            
        {
            DbName = "";
            SvrName = "";
            UserName = "";
            PassWord = "";
        }
    }
}
