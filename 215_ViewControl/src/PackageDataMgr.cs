/*
 * Holds the drawing data for one XY package chart: three envelope lines (m_Impersonate,
 * m_UpPackage, m_DownPackage) with red, green and blue default pens, plus a list of hand lines
 * given by K and B values. Callers size the envelope buffers with CheckMemory, replace the hand
 * lines with SetHandPackage and recompute their drawing points with CalXYDrawData for the current
 * axis range. SaveLayOut and LoadLayOut store the same state as child XML elements, and Dispose
 * releases it all.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using System.Xml;
namespace ViewControl
{
    public class PackageDataMgr
    {
        public const string XML_PACKAGEDATAMGR="PackageDataMgr";
        #region xml
        private const string XML_IMPERSONATE = "Impersonate";
        private const string XML_UPPACKAGE = "UpPackage";
        private const string XML_DOWNPACKAGE = "DownPackage";

        private const string XML_HANDPACKAGE = "HandPackage";
        #endregion
        //包络
        public PackageData m_Impersonate;
        public PackageData m_UpPackage;
        public PackageData m_DownPackage;
        //手画线
        public List<HandPackageData> m_lstHandPackageData;

        public PackageDataMgr()
        {
            m_Impersonate = new PackageData();
            m_UpPackage = new PackageData();
            m_DownPackage = new PackageData();
            m_lstHandPackageData = new List<HandPackageData>();

            m_Impersonate.SetPenColor(System.Drawing.Color.Red);
            m_UpPackage.SetPenColor(System.Drawing.Color.Green);
            m_DownPackage.SetPenColor(System.Drawing.Color.Blue);
        }
        #region public
        #region static
        /// <summary>
        /// Localized label texts, looked up once when the class is first used.
        /// </summary>
        public static readonly string NiHe=MultiLanguage.GetText(30609);
        public static readonly string UpLine=MultiLanguage.GetText(30610);
        public static readonly string DownLine=MultiLanguage.GetText(30611);
        #endregion
        /// <summary>
        /// Applies the same grow-only sizing to all three envelope buffers.
        /// </summary>
        public void CheckMemory(int length)
        {
            CheckData(length,ref m_Impersonate.m_YRealData);
            CheckData(length,ref m_UpPackage.m_YRealData);
            CheckData(length,ref m_DownPackage.m_YRealData);
        }
        /// <summary>
        /// The buffer is replaced only when it is missing or shorter than length, so it never
        /// shrinks, and a replacement starts zero-filled with the old values lost. For example, a
        /// 100-element buffer is kept for length 80, but a new 120-element array is assigned for
        /// length 120.
        /// </summary>
        private void CheckData(int length, ref float[] data)
        {
            if (data == null || data.Length < length)
            {
                data = new float[length];
            }
        }
        /// <summary>
        /// The three lists are parallel: lstK.Count sets how many lines are built, and lstB and
        /// lstColor need at least that many entries. Colors are packed ARGB ints. Old hand lines
        /// are disposed first, so an empty lstK leaves no hand lines.
        /// </summary>
        public void SetHandPackage(List<float> lstK, List<float> lstB, List<int> lstColor)
        {
            DisposeHandPackageData();
            for (int i = 0; i < lstK.Count; i++)
            {
                HandPackageData handPackageData = new HandPackageData();
                handPackageData.SetKBValue(lstK[i], lstB[i]);
                handPackageData.SetPenColor(System.Drawing.Color.FromArgb(lstColor[i]));
                m_lstHandPackageData.Add(handPackageData);
            }
        }
        /// <summary>
        /// Returns at once when there are no hand lines; otherwise each line fills its own draw
        /// arrays for the given axis range.
        /// </summary>
        public void CalXYDrawData(float xCoorMin, float xCoorMax, float yCoorMin, float yCoorMax)
        {
            if (m_lstHandPackageData.Count == 0)
                return;

            foreach (var handPackageData in m_lstHandPackageData)
            {
                handPackageData.CalXYDrawData(xCoorMin, xCoorMax, yCoorMin, yCoorMax,
                    ref handPackageData.m_XDrawData, ref handPackageData.m_YDrawData);
            }
        }
        #region xml
        /// <summary>
        /// Children are written in a fixed order: the three envelope elements, then one HandPackage
        /// element per hand line in list order. The element must belong to a document, because
        /// OwnerDocument creates the children.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            XmlElement eleImpersonate = element.OwnerDocument.CreateElement(XML_IMPERSONATE);
            m_Impersonate.SaveLayOut(eleImpersonate);
            element.AppendChild(eleImpersonate);

            XmlElement eleUpPackage = element.OwnerDocument.CreateElement(XML_UPPACKAGE);
            m_UpPackage.SaveLayOut(eleUpPackage);
            element.AppendChild(eleUpPackage);

            XmlElement eleDownPackage = element.OwnerDocument.CreateElement(XML_DOWNPACKAGE);
            m_DownPackage.SaveLayOut(eleDownPackage);
            element.AppendChild(eleDownPackage);

            foreach (var handPackage in m_lstHandPackageData)
            {
                XmlElement eleHandPackage = element.OwnerDocument.CreateElement(XML_HANDPACKAGE);
                handPackage.SaveLayOut(eleHandPackage);
                element.AppendChild(eleHandPackage);
            }
        }
        /// <summary>
        /// Bare names passed to SelectSingleNode and SelectNodes match only direct children. A
        /// missing envelope element leaves that envelope's current settings in place.
        /// </summary>
        public void LoadLayOut(XmlNode node)
        {
            XmlNode impersonateNode = node.SelectSingleNode(XML_IMPERSONATE);
            if (impersonateNode != null)
            {
                m_Impersonate.LoadLayOut(impersonateNode);
            }
            XmlNode upNode = node.SelectSingleNode(XML_UPPACKAGE);
            if (upNode != null)
            {
                m_UpPackage.LoadLayOut(upNode);
            }
            XmlNode downNode = node.SelectSingleNode(XML_DOWNPACKAGE);
            if (downNode != null)
            {
                m_DownPackage.LoadLayOut(downNode);
            }
            // The hand lines are always cleared, then rebuilt from every HandPackage child in
            // document order; with none present the list stays empty.
            m_lstHandPackageData.Clear();
            XmlNodeList nodes = node.SelectNodes(XML_HANDPACKAGE);
            if (nodes != null && nodes.Count > 0)
            {
                for (int i=0;i<nodes.Count;i++)
                {
                    XmlNode tempNode = nodes[i];
                    HandPackageData handPackage = new HandPackageData();
                    handPackage.LoadLayOut(tempNode);

                    m_lstHandPackageData.Add(handPackage);
                }
            }
        }
        #endregion
        public void Dispose()
        {
            m_Impersonate.Dispose();
            m_UpPackage.Dispose();
            m_DownPackage.Dispose();
            DisposeHandPackageData();
        }
        #endregion
        #region private
        /// <summary>
        /// Each hand line is disposed before the list is cleared, so neither SetHandPackage nor
        /// Dispose leaves undisposed lines in the list.
        /// </summary>
        private void DisposeHandPackageData()
        {
            foreach (var package in m_lstHandPackageData)
            {
                package.Dispose();
            }
            m_lstHandPackageData.Clear();
        }
        private void DisposePen()
        {
            m_Impersonate.DisposePen();
            m_UpPackage.DisposePen();
            m_DownPackage.DisposePen();
            foreach (var package in m_lstHandPackageData)
            {
                package.DisposePen();
            }
        }
        private System.Drawing.Color[] GetRandomColors(int count)
        {
            int times = 255 / count;
            Random random = new Random();

            System.Drawing.Color[] pColors = new System.Drawing.Color[count];
            for (int i = 0; i < count; i++)
            {
                int minV = i * times;
                if (minV == 0)
                    minV = 1;
                int maxV = (i + 1) * times;

                int color1 = random.Next(minV,maxV);
                int color2 = random.Next(minV, maxV);
                int color3 = random.Next(minV, maxV);

                pColors[i] = System.Drawing.Color.FromArgb(color1, color2, color3);
            }
            return pColors;
        }
        #endregion
    }
}
