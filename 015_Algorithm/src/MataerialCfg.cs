/*
 * Keeps an in-memory list of material records in step with an XML file and answers lookups by ID
 * or by name from that list. The static constructor fills the list once, before any member is
 * used. DelMaterial and SaveMaterial edit the file through XmlDocument, save it, then call
 * ReadMaterial, which rebuilds the same list object through XDocument. GetMaterialInfo,
 * GetMaterialType, GetMaterialTypeName and GetMaterialNameList read only the cached list, while
 * CheckMaterialNameExists reads the file itself. Records are matched by comparing the MaterialID
 * attribute with the integer ID's decimal text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using System.Xml;
using System.IO;
using Algorithm;
using System.Xml.Linq;

namespace Algorithm
{
    /// <summary>
    /// Holds the material library as a static cache loaded from ValteRio.MaterialFilePath. Every
    /// write goes straight to the XML file and then reloads the whole cache, so the file stays the
    /// source of truth.
    /// </summary>
    public class MataerialCfg
    {
        /// <summary>
        /// The one list object shared by every caller; ReadMaterial clears and refills it rather
        /// than replacing it, so references handed out by GetAllMaterial stay current after each
        /// reload.
        /// </summary>
        static List<MaterialInfo> m_lstMaterialInfo = new List<MaterialInfo>();
        //static 构造函数一定没有任何访问修饰符，测试节点，如果有，编译器会报错，是c#的规定所致        
        static MataerialCfg()
        {
            // Runs once per process, before the first static member is touched; if loading throws
            // here, the type fails to initialise and later uses of the class also throw.
            ReadMaterial();
        }

        /// <summary>
        /// Loads every Material element under LORDELIX/Materials into the cache. If the file does
        /// not exist, it is first created with that empty skeleton.
        /// </summary>
        static void ReadMaterial()
        {
            // Creating the skeleton here means the Load below, and the Load calls in the other
            // methods, always find the LORDELIX and Materials elements.
            if (!File.Exists(ValteRio.MaterialFilePath))
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode rootNode = xmlDoc.CreateElement("LORDELIX");
                xmlDoc.AppendChild(rootNode);
                XmlNode materialsNode = rootNode.OwnerDocument.CreateElement("Materials");
                rootNode.AppendChild(materialsNode);
                // After this save, the file exists with an empty Materials list, so the load below
                // finds no records and leaves the cache empty.
                xmlDoc.Save(ValteRio.MaterialFilePath);
            }

            ////清理运行缓存
            m_lstMaterialInfo.Clear();

            // If the file lacks a LORDELIX root or a Materials child, Element returns null and the
            // next access throws NullReferenceException.
            XDocument xDoc = XDocument.Load(ValteRio.MaterialFilePath);
            XElement materials = xDoc.Element("LORDELIX").Element("Materials");
            // The cache was already cleared, so an empty Materials element leaves it empty rather
            // than keeping stale records.
            if (materials.Elements("Material").Count() <= 0)
            {
                return;
            }

            IEnumerator<XElement> enumerator = materials.Elements("Material").GetEnumerator();

            while (enumerator.MoveNext())
            {
                XElement element = enumerator.Current;
                MaterialInfo material = new MaterialInfo();
                // IsInside is optional; when it is absent or empty, m_IsInside keeps whatever
                // default MaterialInfo gives it.
                if (element.Attribute("IsInside") != null)
                {
                    String strIsInside = element.Attribute("IsInside").Value;
                    if (!String.IsNullOrEmpty(strIsInside))
                    {
                        material.m_IsInside = ExtFun.ToInt(strIsInside);
                    }
                }

                // Every attribute from here on except IsInside is required: a missing one makes
                // Attribute return null and .Value throw, leaving the cache holding only the
                // records read before that element.
                material.m_dbElasticity = ExtFun.ToDouble(element.Attribute("Elasticity").Value);
                material.m_dbFatigueIntensityE = ExtFun.ToDouble(element.Attribute("FatigueIntensityE").Value);
                material.m_dbFatigueIntensityC = ExtFun.ToDouble(element.Attribute("FatigueIntensityC").Value);
                material.m_dbFatigueExtendE = ExtFun.ToDouble(element.Attribute("FatigueExtendE").Value);
                material.m_dbFatigueExtendC = ExtFun.ToDouble((element.Attribute("FatigueExtendC")).Value);
                material.m_dbLoopIntensityC = ExtFun.ToDouble((element.Attribute("LoopIntensityC")).Value);
                material.m_dbLoopIndurateE = ExtFun.ToDouble((element.Attribute("LoopIndurateE")).Value);
                material.m_dbGapSpringE = ExtFun.ToDouble((element.Attribute("GapSpringE")).Value);
                material.m_dbPosion = ExtFun.ToDouble(element.Attribute("Posion").Value);
                material.m_strName = element.Attribute("MaterialName").Value;
                material.m_nID = ExtFun.ToInt(element.Attribute("MaterialID").Value);
                // The explicit string cast of an XAttribute yields null when the attribute is
                // absent, so this line gives the same result as the block above and keeps the
                // earlier value for a missing or empty IsInside.
                material.m_IsInside = String.IsNullOrEmpty((String)element.Attribute("IsInside")) ? material.m_IsInside : ExtFun.ToInt(element.Attribute("IsInside").Value);
                material.m_dbResistDraw = ExtFun.ToDouble(element.Attribute("ResistDraw").Value);
                m_lstMaterialInfo.Add(material);
            }
        }

        /// <summary>
        /// Returns the cached list itself, not a copy, so a caller that adds or removes items
        /// changes what every other lookup sees until the next reload.
        /// </summary>
        public static List<MaterialInfo> GetAllMaterial()
        {
            return m_lstMaterialInfo;
        }

        /// <summary>
        /// Removes the stored element whose MaterialID equals the given material's ID; only m_nID
        /// is used, so the other fields of the argument do not matter.
        /// </summary>
        public static void DelMaterial(MaterialInfo material)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(ObdeVio.ValteRio.MaterialFilePath);
            XmlElement root = xDoc.DocumentElement;

            // Takes the root's first child as the Materials element, which holds for the skeleton
            // ReadMaterial creates; the file must keep Materials as the first child for this to
            // work.
            XmlNode node = root.OwnerDocument.DocumentElement.FirstChild;
            foreach (XmlElement element in node.SelectNodes("Material"))
            {
                // Compares as text, so ID 7 matches MaterialID="7" but not "07" or " 7".
                if (material.m_nID.ToString() != element.GetAttribute("MaterialID"))
                {
                    continue;
                }
                node.RemoveChild(element);
            }
            // Reloading after the save keeps the cache identical to the file; without it, lookups
            // would still return the deleted material.
            xDoc.Save(ObdeVio.ValteRio.MaterialFilePath);
            ReadMaterial();
        }

        /// <summary>
        /// Upsert keyed by m_nID: appends a new Material element when no stored element has that
        /// ID, otherwise overwrites the attributes of the matching one, then saves and reloads.
        /// </summary>
        public static void SaveMaterial(MaterialInfo material)
        {
            bool bNeedNew = true;
            XmlDocument xDoc = new XmlDocument();
            XmlElement root = null;
            XmlNode node;
            XmlElement element = null;
            XmlAttribute attri = null;
            String strValue = null;

            xDoc.Load(ValteRio.MaterialFilePath);
            root = xDoc.DocumentElement;

            node = root.OwnerDocument.DocumentElement.FirstChild;
            // This first pass only decides between insert and update; it stops at the first
            // element whose ID matches.
            foreach (XmlElement childElement in node.SelectNodes("Material"))
            {
                if (material.m_nID.ToString() != childElement.GetAttribute("MaterialID"))
                {
                    continue;
                }

                bNeedNew = false;
                break;
            }

            if (bNeedNew)
            {
                // A new record gets all thirteen attributes, including MaterialID, so ReadMaterial
                // can later parse it without hitting a missing attribute.
                element = node.OwnerDocument.CreateElement("Material");
                node.AppendChild(element);

                attri = element.OwnerDocument.CreateAttribute("MaterialID");
                attri.Value = material.m_nID.ToString();
                element.Attributes.Append(attri);

                attri = element.OwnerDocument.CreateAttribute("MaterialName");
                attri.Value = material.m_strName;
                element.Attributes.Append(attri);

                attri = element.OwnerDocument.CreateAttribute("IsInside");
                attri.Value = material.m_IsInside.ToString();
                element.Attributes.Append(attri);

                attri = element.OwnerDocument.CreateAttribute("ResistDraw");
                attri.Value = material.m_dbResistDraw.ToString();
                element.Attributes.Append(attri);

                attri = element.OwnerDocument.CreateAttribute("Posion");
                attri.Value = material.m_dbPosion.ToString();
                element.Attributes.Append(attri);

                attri = element.OwnerDocument.CreateAttribute("Elasticity");
                attri.Value = material.m_dbElasticity.ToString();
                element.Attributes.Append(attri);

                attri = element.OwnerDocument.CreateAttribute("FatigueIntensityE");
                attri.Value = material.m_dbFatigueIntensityE.ToString();
                element.Attributes.Append(attri);

                attri = element.OwnerDocument.CreateAttribute("LoopIntensityC");
                attri.Value = material.m_dbLoopIntensityC.ToString();
                element.Attributes.Append(attri);

                attri = element.OwnerDocument.CreateAttribute("FatigueExtendE");
                attri.Value = material.m_dbFatigueExtendE.ToString();
                element.Attributes.Append(attri);

                attri = element.OwnerDocument.CreateAttribute("FatigueIntensityC");
                attri.Value = material.m_dbFatigueIntensityC.ToString();
                element.Attributes.Append(attri);

                attri = element.OwnerDocument.CreateAttribute("FatigueExtendC");
                attri.Value = material.m_dbFatigueExtendC.ToString();
                element.Attributes.Append(attri);

                attri = element.OwnerDocument.CreateAttribute("LoopIndurateE");
                attri.Value = material.m_dbLoopIndurateE.ToString();
                element.Attributes.Append(attri);

                attri = element.OwnerDocument.CreateAttribute("GapSpringE");
                attri.Value = material.m_dbGapSpringE.ToString();
                element.Attributes.Append(attri);
            }
            else
            {
                // Update branch: MaterialID itself is never rewritten, and every stored element
                // that carries this ID is overwritten, not just the first.
                foreach (XmlElement childElement in node.SelectNodes("Material"))
                {
                    if (material.m_nID.ToString() != childElement.GetAttribute("MaterialID"))
                    {
                        continue;
                    }

                    strValue = material.m_strName.ToString();
                    childElement.SetAttribute("MaterialName", strValue);

                    strValue = material.m_IsInside.ToString();
                    childElement.SetAttribute("IsInside", strValue);

                    strValue = material.m_dbResistDraw.ToString();
                    childElement.SetAttribute("ResistDraw", strValue);

                    strValue = material.m_dbPosion.ToString();
                    childElement.SetAttribute("Posion", strValue);

                    strValue = material.m_dbElasticity.ToString();
                    childElement.SetAttribute("Elasticity", strValue);

                    strValue = material.m_dbFatigueIntensityE.ToString();
                    childElement.SetAttribute("FatigueIntensityE", strValue);

                    strValue = material.m_dbLoopIntensityC.ToString();
                    childElement.SetAttribute("LoopIntensityC", strValue);

                    strValue = material.m_dbFatigueExtendE.ToString();
                    childElement.SetAttribute("FatigueExtendE", strValue);

                    strValue = material.m_dbFatigueIntensityC.ToString();
                    childElement.SetAttribute("FatigueIntensityC", strValue);

                    strValue = material.m_dbFatigueExtendC.ToString();
                    childElement.SetAttribute("FatigueExtendC", strValue);

                    strValue = material.m_dbLoopIndurateE.ToString();
                    childElement.SetAttribute("LoopIndurateE", strValue);

                    strValue = material.m_dbGapSpringE.ToString();
                    childElement.SetAttribute("GapSpringE", strValue);
                }
            }

            // The save comes before the reload because ReadMaterial builds the cache from the file
            // rather than from this in-memory document.
            xDoc.Save(ValteRio.MaterialFilePath);
            ReadMaterial();
        }

        /// <summary>
        /// Reports whether another stored material already uses materialName, reading the file
        /// directly rather than the cache. An ID of -1 means a new material; any other ID is an
        /// existing material being edited.
        /// </summary>
        public static bool CheckMaterialNameExists(int materialId, String materialName)
        {
            bool bExists = false;

            XmlDocument xDoc = new XmlDocument();
            XmlElement root;

            xDoc.Load(ValteRio.MaterialFilePath);

            if (-1 != materialId) //更新材料
            {
                root = xDoc.DocumentElement;
                XmlNode node = root.OwnerDocument.DocumentElement.FirstChild;
                IEnumerator enumerator = node.SelectNodes("Material").GetEnumerator();

                while (enumerator.MoveNext())
                {
                    XmlElement element = (XmlElement)enumerator.Current;
                    // Skipping the material's own element lets an edit keep its current name: with
                    // ID 3 stored as "Steel", (3, "Steel") returns false while (-1, "Steel")
                    // returns true.
                    if (materialId.ToString() == element.GetAttribute("MaterialID"))//除去当前
                    {
                        continue;
                    }

                    if (materialName == element.GetAttribute("MaterialName"))
                    {
                        bExists = true;
                        break;
                    }
                }
            }
            else//新建材料
            {
                root = xDoc.DocumentElement;
                XmlNode node = root.OwnerDocument.DocumentElement.FirstChild;
                IEnumerator enumerator = node.SelectNodes("Material").GetEnumerator();

                while (enumerator.MoveNext())
                {
                    XmlElement element = (XmlElement)enumerator.Current;
                    // For a new material, any element with the same name is a clash; the name
                    // comparison is exact and case-sensitive.
                    if (materialName != element.GetAttribute("MaterialName"))
                    {
                        continue;
                    }

                    bExists = true;
                }
            }

            return bExists;

        }

        /// <summary>
        /// Maps an ID to its name using the cache; -1 is reserved for MaterialInfo.SelfDefine and
        /// is answered before any lookup.
        /// </summary>
        public static String GetMaterialTypeName(int nType)
        {
            if (nType == -1)
            {
                return MaterialInfo.SelfDefine;
            }

            List<MaterialInfo> lstMaterialInfo = GetAllMaterial();
            
            foreach (MaterialInfo info in lstMaterialInfo)
            {
                if (info.m_nID == nType)
                {
                    String strTypeName = info.m_strName;

                    return strTypeName;
                }
            }

            // An ID not found in the cache gives an empty string, not null.
            return "";
        }


        /// <summary>
        /// Returns the ID of the first cached material with exactly this name, in file order, or -1
        /// when none matches, the same value GetMaterialTypeName maps to SelfDefine.
        /// </summary>
        public static int GetMaterialType(String name)
        {
            List<MaterialInfo> lstMaterialInfo = GetAllMaterial();
            int nType;

            foreach (MaterialInfo info in lstMaterialInfo)
            {
                nType = info.m_nID;

                if (info.m_strName != name)
                {
                    continue;
                }

                return nType;
            }

            return -1;
        }

        /// <summary>
        /// Builds a fresh list, so callers may change it freely; names come in file order and
        /// duplicates are kept.
        /// </summary>
        public static List<String> GetMaterialNameList()
        {
            List<String> lstMnameList = new List<string>();
            List<MaterialInfo> lstMaterialInfo = GetAllMaterial();

            foreach (MaterialInfo info in lstMaterialInfo)
            {
                lstMnameList.Add(info.m_strName);
            }

            return lstMnameList;
        }

        /// <summary>
        /// Looks up by ID in the cache; a found result is the cached instance itself, so changing
        /// its fields alters the cache until the next reload.
        /// </summary>
        public static MaterialInfo GetMaterialInfo(int nType)
        {
            List<MaterialInfo> lstMaterialInfo = GetAllMaterial();
            MaterialInfo matInfo = null;
            
            foreach (MaterialInfo info in lstMaterialInfo)
            {
                if (info.m_nID != nType)
                {
                    continue;
                }
                matInfo = info;
                break;
            }

            // Never returns null: an unknown ID gives a new MaterialInfo with default field
            // values.
            return matInfo == null? new MaterialInfo():matInfo;
        }

        /// <summary>
        /// Same as the ID overload, but matches on exact name, taking the first match in file
        /// order.
        /// </summary>
        public static MaterialInfo GetMaterialInfo(String name)
        {
            List<MaterialInfo> lstMaterialInfo = GetAllMaterial();
            MaterialInfo matInfo = null;

            foreach (MaterialInfo info in lstMaterialInfo)
            {
                if (info.m_strName != name)
                {
                    continue;
                }
                matInfo = info; 
                break;
            }

            // As above, a missing name gives a fresh default MaterialInfo instead of null.
            return matInfo == null ? new MaterialInfo() : matInfo ;
        }
    }
}
