/*
 * Keeps the list of user accounts in memory, loads it from a Users.xml file in the configuration
 * directory and writes it back there. A built-in administrator account, whose name and password
 * come from the hardware INI file, is added in memory but never written to or read from the XML.
 * The lazily created Instance loads the file and then appends that administrator. Log sets the
 * current user, and the permission properties read that user. Users added or changed take effect
 * at once, but are only written to disk when SaveLayOut is called.
 */
using System.Collections.Generic;
using System.Xml;

namespace Algorithm
{
    public class DHUserMgr
    {
        public const string Xml_Users       = "Users";
        private const string Xml_User       = "User";

        private static DHUserMgr _Instance;

        private List<DHUser>    m_lstUser;

        #region 属性
        public static DHUserMgr Instance
        {
            get
            {
                // Order matters: LoadLayOut clears the list and drops any stored entry with the
                // admin name, so appending the admin afterwards leaves exactly one admin entry, at
                // the end.
                if (_Instance == null)
                {
                    _Instance           = new DHUserMgr();
                    _Instance.LoadLayOut();

                    DHUser admin        = new DHUser();
                    admin.UserName      = AdminName;
                    admin.UserPassword  = AdminPassword;

                    _Instance.m_lstUser.Add(admin);
                }

                return _Instance;
            }
        }

        private DHUser          m_CurrentUser;

        public static readonly bool IsSupportUserMgr;
        private static readonly string AdminName;           //管理员账户的名称
        private static readonly string AdminPassword;       //管理员账户的密码

        /// <summary>
        /// Runs before any static member is used, so AdminName and AdminPassword are set before
        /// Instance builds the admin account. Only an INI value of exactly 1 turns user management
        /// on; a missing key reads as 0, which turns it off.
        /// </summary>
        static DHUserMgr()
        {
            ObdeVio.CommonIniFile file = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            IsSupportUserMgr    = file.ReadInt("SystemParameter", "IsSupportUserMgr", 0) == 1;

            string adminName    = file.ReadString("SystemParameter", "AdminName", "");
            // An empty or missing setting falls back to a fixed default name; the password below
            // is handled the same way.
            if (string.IsNullOrEmpty(adminName))
            {
                adminName       = "admin";
            }

            AdminName           = adminName;

            AdminPassword       = file.ReadString("SystemParameter", "AdminPassword", "");
            if (string.IsNullOrEmpty(AdminPassword))
            {
                AdminPassword   = "admin";
            }
        }

        /// <summary>
        /// The same path is used for both loading and saving, so a save replaces the whole file.
        /// </summary>
        private string ExportLayOut;

        public DHUserMgr()
        {
            ExportLayOut        = (System.IO.Path.Combine(ObdeVio.Utility.CfgDir, "Users.xml"));

            m_lstUser           = new List<DHUser>();
            m_CurrentUser       = null;
        }

        public bool IsLog
        {
            get { return m_CurrentUser != null; }
        }

        public bool IsAdminLog
        {
            get
            {
                if (m_CurrentUser == null)
                {
                    return false;
                }

                return m_CurrentUser.UserName == AdminName;
            }
        }

        /// <summary>
        /// With user management off this returns true even when nobody is logged in. With it on,
        /// for example, a logged-in ordinary user gets false and only the admin name gets true.
        /// </summary>
        public bool IsCanModifyParam
        {
            get 
            {
                if (!IsSupportUserMgr)
                {
                    return true;
                }

                return IsLog && (GetCurrentUser() == AdminName);
            }
        }

        #endregion

        #region 操作接口
        public string GetCurrentUser()
        {
            if (m_CurrentUser != null)
            {
                return m_CurrentUser.UserName;
            }
            return "";
        }

        /// <summary>
        /// The first entry whose name and password both match becomes the current user. A failed
        /// attempt leaves any earlier login in place rather than logging out.
        /// </summary>
        public bool Log(string userName, string userPassword)
        {
            bool rtn    = false;
            foreach (DHUser item in m_lstUser)
            {
                if (item.UserName == userName)
                {
                    if (item.UserPassword == userPassword)
                    {
                        rtn         = true;
                        m_CurrentUser   = item;
                        break;
                    }
                }
            }

            return rtn;
        }

        public bool IsExistUser(string userName)
        {
            bool     rtn    = false;
            foreach (DHUser item in m_lstUser)
            {
                if (item.UserName == userName)
                {
                    rtn     = true;
                    break;
                }
            }

            return rtn;
        }

        /// <summary>
        /// Uses the same matching as Log but never changes the current user.
        /// </summary>
        public bool IsExistUser(string userName, string userPassword)
        {
            bool     rtn    = false;
            foreach (DHUser item in m_lstUser)
            {
                if (item.UserName == userName)
                {
                    if (item.UserPassword == userPassword)
                    {
                        rtn                     = true;
                        break;
                    }
                }
            }

            return rtn;
        }

        /// <summary>
        /// A request for the admin name is ignored silently. Other names are not checked for
        /// duplicates, and the new user becomes the current user straight away.
        /// </summary>
        public void AddUser(string userName, string userPassword)
        {
            if (userName == AdminName)
            {
                return;
            }

            DHUser user         = new DHUser();
            user.UserName       = userName;
            user.UserPassword   = userPassword;

            m_lstUser.Add(user);
            m_CurrentUser       = user;
        }

        /// <summary>
        /// 修改当前账户的密码(
        ///     管理员账户的密码不能在此修改！
        /// )
        /// </summary>
        /// <param name="password"></param>
        public void ModifyPassword(string password)
        {
            if (m_CurrentUser == null)
            {
                return;
            }

            // Admin password changes are ignored, since that password comes only from the INI file
            // and is never saved to the XML.
            if (IsAdminLog)
            {
                return;
            }

            m_CurrentUser.UserPassword  = password;
        }
        #endregion

        #region 操作布局
        public void SaveLayOut()
        {
            XmlElement item     = null;
            XmlDocument xmlDoc  = ObdeVio.Utility.NewXmlDoc(Xml_Users, out item);

            foreach (DHUser user in m_lstUser)
            {
                // Skipping the admin keeps the INI file as the only source of its credentials.
                if (user.UserName == AdminName)
                {
                    continue;
                }

                XmlElement nodeuser = xmlDoc.CreateElement(Xml_User);
                user.SaveLayOut(nodeuser);
                item.AppendChild(nodeuser);
            }

            xmlDoc.Save(ExportLayOut);
        }

        private void LoadLayOut()
        {
            m_lstUser.Clear();

            XmlNode node        = ObdeVio.Utility.GetXmlNode(ExportLayOut, Xml_Users);
            if (node == null)
            {
                return;
            }

            XmlNodeList xmlNode = node.SelectNodes(Xml_User);
            for (int i = 0; i < xmlNode.Count; i++)
            {
                DHUser user     = new DHUser();
                user.LoadLayOut(xmlNode[i]);

                // Drops a stored entry carrying the admin name, so the file cannot replace the
                // admin account built from the INI settings.
                if (user.UserName == AdminName)
                {
                    continue;
                }

                m_lstUser.Add(user);
            }
        }
        #endregion
    }
}
