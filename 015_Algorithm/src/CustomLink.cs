/*
 * Base class for linking algorithms identified by serial strings. Link refuses a pair that would
 * form a loop and otherwise hands it to the link server, while DelLink only forwards the removal.
 * Subclasses supply saving, loading and cloning, and they also supply GetSourceGroup, which the
 * loop check walks. LinkServer must be set before linking or unlinking has any effect.
 */
namespace Algorithm
{
    /// <summary>
    /// 自定义联动接口
    /// </summary>
    public abstract class CustomLink : ILink
    {
        private ILinkServer linkServer;

        /// <summary>
        /// 保存配置
        /// </summary>
        public abstract bool Save(System.Xml.XmlElement node);

        /// <summary>
        /// 加载配置
        /// </summary>
        public abstract bool Load(System.Xml.XmlNode node);

        /// <summary>
        /// 克隆自身的方法
        /// </summary>
        public abstract CustomLink Clone(ILinkServer linkServer);

        
        /// <summary>
        /// 联动服务管理接口对象
        /// </summary>
        public ILinkServer LinkServer
        {
            get { return linkServer; }
            set { linkServer = value; }
        }

        /// <summary>
        /// 联动指定的两个算法
        /// </summary>
        public virtual int Link(string sourceSerial, string desSerial)
        {
            // With no server, Link returns 0 and nothing is linked. This is distinct from the -1
            // returned for a loop; any other result is whatever AutoLink reports.
            if (LinkServer == null)
            {
                return 0;
            }

            bool res = IsGroupLinkCyc(sourceSerial, desSerial);
            if (res == true)
            {
                return -1;
            }
            else
            {
                return LinkServer.AutoLink(sourceSerial, desSerial);
            }
        }
        /// <summary>
        /// 删除算法间联动
        /// </summary>
        public virtual bool DelLink(string sourceSerial, string desSerial)
        {
            if (LinkServer == null)
            {
                return false;
            }

            return LinkServer.DelAutoLink(sourceSerial, desSerial);
        }

        /// <summary>
        /// 获取指定算法源算法组
        /// </summary>
        public virtual System.Collections.Generic.List<string> GetSourceGroup(string groupSerialNumber)
        {
            // The default reports no sources, so unless it is overridden, the loop check only
            // catches a link from a serial to itself.
            return new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// 获取指定算法目的算法组
        /// </summary>
        public virtual System.Collections.Generic.List<string> GetDesGroup(string groupSerialNumber)
        {
            return new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// 是否回路
        /// </summary>
        protected bool IsGroupLinkCyc(string sourceSerial, string desSerial)
        {
            if (sourceSerial == desSerial)
            {
                return true;
            }
            // The check walks sources depth-first. For example, if A's sources are [B] and B's are
            // [C], linking A to C recurses A, then B, then C and returns true at C.
            System.Collections.Generic.List<string> sourcelist = GetSourceGroup(sourceSerial);
            for (int i = 0; i < sourcelist.Count; i++)
            {
                if(IsGroupLinkCyc(sourcelist[i], desSerial))
                {
                    return true;
                }
            }
            return false;
        }

        protected CustomLink()
        {
        }
    }
}
