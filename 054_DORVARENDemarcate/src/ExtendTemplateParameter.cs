/*
 * Abstract base for extra template parameters. Subclasses load themselves from an XML node. The
 * base writes a "Type" entry naming the concrete class and its assembly, and turns the hardware's
 * current sample mode into localized text.
 */
using System;
using System.Xml;
using DH.Xml;

namespace DORVAREN.Demarcate
{
    public abstract class ExtendTemplateParameter
    {
        /// <summary>
        /// 从XML载入
        /// </summary>
        public abstract void FromXmlNode(XmlNode node);

        /// <summary>
        /// 记录到XML
        /// </summary>
        public virtual void FillXmlNode(ref XmlNode node)
        {
            string sObjFullName = this.GetType().FullName;
            // Keeps only the simple name before the first comma of the assembly's full name, so
            // "Type" reads "Namespace.Class,AssemblyName", the assembly-qualified form without
            // version or key.
            string sAssemblyName = this.GetType().Assembly.FullName.Split(new char[] { ',' })[0];
            node.WriteValue<string>("Type", sObjFullName + "," + sAssemblyName); 
        }

        public virtual string GetStrSampleMode()
        {
            string sSampleMode = "";
            // Modes 1, 2 and 3 map to localized text; any other value returns an empty string.
            switch (DemarcateEnv.Instance.HardWare.GetSampleMode())
            {
                case 1:
                    sSampleMode = ObdeVio.MultiLanguage.GetText(35409);//同步
                    break;
                case 2:
                    sSampleMode = ObdeVio.MultiLanguage.GetText(35410);//分段
                    break;
                case 3:
                    sSampleMode = ObdeVio.MultiLanguage.GetText(35411);//降频
                    break;
                default:
                    break;
            }
            return sSampleMode;
        }
    }
}
