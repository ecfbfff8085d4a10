/*
 * Keeps the editable list of linear amplitude points for sensor calibration, along with the point
 * count and the maximum values. The constructor fills the list from the sensor configuration file.
 * UpdateLinearAmplitudeList and CreateLinearAmplitude then grow, shrink or regenerate it from
 * AmplitudeNum and MaxG, and SortLinearAmplitudeList renumbers it. Save and Load write and read
 * the settings as child elements named by the XML_ constants, which are also the property-change
 * names. CheckLinearAmplitudeParam reports points whose G lies outside 0 to 20.
 */
using ObdeVio;

using System;
using System.Xml;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace DORVAREN.Demarcate.Sensor.Model
{
    /// <summary>
    /// 线性振幅参数
    /// </summary>
    public class LinearAmplitudeParam : NotifyPropertyChanged
    {
        //线性振幅的点数
        protected const string XML_AMPLITUDENUM = "AmplitudeNum";

        //线性振幅列表
        protected const string XML_LINEARAMPLITUDELIST = "LinearAmplitudeList";

        //施加最大振动速度
        protected const string XML_MAXM = "MaxM";

        //最大幅值
        protected const string XML_MAXG = "MaxG";

        //振幅点数
        int amplitudeNum;
        //施加最大振动速度
        float maxM;
        //施加最大加速度
        float maxG;
        /// <summary>
        /// The constructor replaces this empty list with the configured points.
        /// </summary>
        private ObservableCollection<AmplitudeParam> linearAmplitudeList = new ObservableCollection<AmplitudeParam>();

        /// <summary>
        /// 构造函数-创建线性振幅参数
        /// </summary>
        public LinearAmplitudeParam()
        {
            linearAmplitudeList = GetAmpFromXml();
            // The count matches the configured points, so a later update call starts with no
            // change to make.
            AmplitudeNum = linearAmplitudeList.Count;
        }

        /// <summary>
        /// 线性振幅列表
        /// </summary>
        public ObservableCollection<AmplitudeParam> LinearAmplitudeList
        {
            get
            {
                return linearAmplitudeList;
            }
            set
            {
                linearAmplitudeList = value;
                OnPropertyChanged(XML_LINEARAMPLITUDELIST);
            }
        }

        //振幅点数
        public int AmplitudeNum
        {
            get { return amplitudeNum; }
            set
            {
                amplitudeNum = value;
                OnPropertyChanged(XML_AMPLITUDENUM);
            }
        }

        //施加最大振动速度
        public float MaxM
        {
            get { return maxM; }
            set
            {
                if (maxM != value)
                {
                    maxM = value;
                    OnPropertyChanged(XML_MAXM);
                }
            }
        }

        //施加最大加速度
        public float MaxG
        {
            get { return maxG; }
            set
            {
                if (maxG != value)
                {
                    maxG = value;
                    OnPropertyChanged(XML_MAXG);
                }
                OnPropertyChanged(XML_MAXG); 
            }
        }

        /// <summary>
        /// 更新线性振幅列表
        /// </summary>
        public void UpdateLinearAmplitudeList()
        {
            int updatePointNum = AmplitudeNum;
            // New points get G = 1 and no Id; the sort gives them their places and numbers.
            // Example: points with G 0.5 and 2 plus one new point sort to 0.5, 1, 2, with Ids 1,
            // 2, 3 and M 4.9, 9.8, 19.6.
            if (updatePointNum > linearAmplitudeList.Count)//新增
            {
                int addPointCount = updatePointNum - linearAmplitudeList.Count;
                for (int i = 0; i < addPointCount; i++)
                {
                    AmplitudeParam addParam = new AmplitudeParam() { M = 9.8f, G = 1f};
                    linearAmplitudeList.Add(addParam);
                }
                SortLinearAmplitudeList();
            }
            else if (updatePointNum < linearAmplitudeList.Count)//删除
            {
                // Removal relies on Ids running from 1 to Count: with five points and AmplitudeNum
                // 3, Ids 4 and 5 go. The matches are copied to a list first so the collection is
                // not changed while it is being enumerated.
                var needRemoveParams = linearAmplitudeList.Where(s => s.Id > updatePointNum).ToList();
                for (int i = 0; i < needRemoveParams.Count; i++)
                {
                    linearAmplitudeList.Remove(needRemoveParams[i]);
                }
            }
        }

        /// <summary>
        /// 线性振动列表排序
        /// </summary>
        public void SortLinearAmplitudeList()
        {
            // OrderBy keeps points with equal G in their current order.
            List<AmplitudeParam> SortList = linearAmplitudeList.OrderBy(s => s.G).ToList();
            // The collection is cleared and refilled in place rather than replaced, so bindings to
            // the same instance see the new order.
            linearAmplitudeList.Clear();
            for (int i = 0; i < SortList.Count; i++)
            {
                // Ids are reassigned as 1..n and M is recomputed from G, so any M edited on its
                // own is overwritten here.
                SortList[i].Id = i + 1;
                SortList[i].M = SortList[i].G * 9.8f;//重力加速度
                linearAmplitudeList.Add(SortList[i]);
            }
        }

        /// <summary>
        /// 创建等差线性振幅列表
        /// </summary>
        public void CreateLinearAmplitude()
        {
            int pointnum = AmplitudeNum;
            linearAmplitudeList.Clear();
            for (int i = 0; i < pointnum; i++)
            {
                // Points are evenly spaced from 0 up to MaxG. With five points and MaxG 20, G = 0,
                // 5, 10, 15, 20 and M = 0, 49, 98, 147, 196. A single point gets MaxG, and zero
                // points leave the list empty.
                float phase_accel = pointnum > 1 ? i * MaxG / (pointnum - 1) : MaxG;
                AmplitudeParam param = new AmplitudeParam() { G = phase_accel, M = 9.8f * phase_accel };
                linearAmplitudeList.Add(param);
            }
            // The sort gives the new points their Ids.
            SortLinearAmplitudeList();
        }

        /// <summary>
        /// 从配置文件获取线性振幅参数
        /// 读取配置文件: \Sensors\Linear
        /// </summary>
        /// <returns>配置文件中的线性振幅参数</returns>
        private ObservableCollection<AmplitudeParam> GetAmpFromXml()
        {
            ObservableCollection<AmplitudeParam> linearAmplitudeParam = new ObservableCollection<AmplitudeParam>();
            //> 1. 读取配置文件
            XmlDocument doc = ObdeVio.Utility.NewXmlDoc(DemarcateCfgFile.DemarcateSensorCfg);
            // Reads the Linear node under the root Sensors element; its text is a comma-separated
            // list of G values.
            XmlNode ndSensors = doc.SelectSingleNode("Sensors");
            XmlNode nd = ndSensors.SelectSingleNode("Linear");

            //> 2. 拆分配置内容
            //01. 2.1 线性振幅字符串
            string Temp = nd.InnerText;
            //02. 2.2 拆分线性振幅字符串
            int id = 1;
            foreach (string item in Temp.Split(','))
            {
                // Empty pieces, such as the one after a trailing comma, are skipped without using
                // up an Id, so Ids stay consecutive.
                if (!string.IsNullOrEmpty(item))
                {
                    AmplitudeParam param = new AmplitudeParam();
                    param.Id = id;
                    // Parsed with the current culture, while SetValue parses the list with the
                    // invariant culture.
                    param.G = float.Parse(item.ToString());
                    param.M = (float)(param.G * 9.8);
                    linearAmplitudeParam.Add(param);
                    id++;
                }
            }

            return linearAmplitudeParam;
        }

        /// <summary>
        /// 保存线性振幅的设置
        /// </summary>
        /// <param name="node">配置文件中的节点</param>
        public void Save(XmlElement node)
        {
            // Each value goes into its own child of node, named by the matching XML_ constant, so
            // Load can match the elements back by name.
            XmlElement subNode = node.OwnerDocument.CreateElement(XML_AMPLITUDENUM);
            subNode.InnerText = AmplitudeNum.ToString();
            node.AppendChild(subNode);

            subNode = node.OwnerDocument.CreateElement(XML_LINEARAMPLITUDELIST);
            // Each point is written as "M,G;" with invariant-culture numbers, so a decimal comma
            // never meets the separator. For example, two points give "9.8,1;19.6,2;".
            // SetValue reads back this same form.
            string subText = "";
            foreach (AmplitudeParam item in LinearAmplitudeList)
            {
                subText = subText + item.M.ToString(CultureInfo.InvariantCulture) + "," + item.G.ToString(CultureInfo.InvariantCulture) + ";";
            }
            subNode.InnerText = subText;
            node.AppendChild(subNode);

            subNode = node.OwnerDocument.CreateElement(XML_MAXM);
            // MaxM and MaxG are written with the current culture, and SetValue reads them back
            // through SensorParam.ReadNumber.
            subNode.InnerText = MaxM.ToString();
            node.AppendChild(subNode);

            subNode = node.OwnerDocument.CreateElement(XML_MAXG);
            subNode.InnerText = MaxG.ToString();
            node.AppendChild(subNode);
        }

        /// <summary>
        /// 加载线性振动参数
        /// </summary>
        /// <param name="node">加载的节点</param>
        public void Load(XmlNode node)
        {
            // Each child is handed to SetValue by its element name; names not listed there are
            // ignored.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }

        /// <summary>
        /// 设置节点
        /// </summary>
        /// <param name="node">节点</param>
        /// <param name="strName">节点名称</param>
        /// <param name="strValue">节点值</param>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case XML_AMPLITUDENUM:
                    // Writes the field directly, so no change notification is raised; text that is
                    // not an integer leaves the count at 0.
                    int.TryParse(strValue, out amplitudeNum);
                    break;
                case XML_LINEARAMPLITUDELIST:
                    // Assigning through the property raises a notification for the new list.
                    // Points keep their stored order and get Ids from 1 upward without sorting,
                    // and M is taken as stored rather than recomputed.
                    LinearAmplitudeList = new ObservableCollection<AmplitudeParam>();
                    int id = 1;
                    foreach (var item in strValue.Split(';'))
                    {
                        if (string.IsNullOrEmpty(item))
                        {
                            // The piece after the final ';' is empty, and it ends parsing here;
                            // "9.8,1;19.6,2;" gives two points. An empty strValue adds none.
                            return;
                        }
                        AmplitudeParam param = new AmplitudeParam();
                        param.Id = id;
                        param.M = float.Parse(item.Split(',')[0], CultureInfo.InvariantCulture);
                        param.G = float.Parse(item.Split(',')[1], CultureInfo.InvariantCulture);
                        LinearAmplitudeList.Add(param);
                        id++;
                    }
                    break;
                case XML_MAXM:
                    MaxM = SensorParam.ReadNumber(strValue);
                    break;
                case XML_MAXG:
                    MaxG = SensorParam.ReadNumber(strValue);
                    break;
            }
        }

        /// <summary>
        /// 检查线性振幅设置
        /// </summary>
        /// <returns>线性振幅是否超出范围</returns>
        public string CheckLinearAmplitudeParam()
        {
            string Temp = "";
            foreach (AmplitudeParam param in linearAmplitudeList)
            {
                float fAmpValue = param.G;
                // Each point with G above 20 or below 0 adds one line; an empty result means all
                // points are in range.
                if (fAmpValue > 20|| fAmpValue < 0)
                {
                    Temp = Temp + string.Format(MultiLanguage.GetText(37974),param.M,param.G) + Environment.NewLine;
                }
            }
            return Temp;
        }
    }
}
