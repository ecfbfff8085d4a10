/*
 * Holds the settings for one shake item: an integer ID, a type, 23 float slots Num0 to Num22, a
 * weight and a weight type. A new item is filled by calling UpdateShakeType, then UpdateNum, then
 * UpdateWeight, because UpdateNum picks its defaults from the type that UpdateShakeType sets.
 * Single slots are read and written by index through GetFltNum and UpdateNum(index, value). The
 * whole set travels to and from XML as one ShakeAlgParam element whose children are matched by
 * name. Clone gives a shallow field copy, and IsSameParam compares two items field by field.
 */
using System;
using System.Xml;

namespace Algorithm
{
    public class ShakeAlgParam
    {
        /// <summary>
        /// Leaves every value field at zero apart from m_CenterFreqNum; ShakeGroup.InitParam or
        /// ReadAlgParam then fill in the real values.
        /// </summary>
        public ShakeAlgParam()
        {

        }

        /// <summary>
        /// This is the only public name. The child names below are used only by SetValue and
        /// SaveAlgParam, so a renamed element has to change in both places.
        /// </summary>
        public const string XML_SHAKEALGPARAM = "ShakeAlgParam";
        private const string XML_SHAKEID       = "Id";
        private const string XML_SHAKETYPE    = "Type";
        /// <summary>
        /// There is one child element per slot, and its digit matches both the field suffix and the
        /// index taken by GetFltNum and UpdateNum.
        /// </summary>
        private const string XML_NUM0           = "Num0";
        private const string XML_NUM1           = "Num1";
        private const string XML_NUM2           = "Num2";
        private const string XML_NUM3           = "Num3";
        private const string XML_NUM4           = "Num4";
        private const string XML_NUM5           = "Num5";
        private const string XML_NUM6           = "Num6";
        private const string XML_NUM7           = "Num7";
        private const string XML_NUM8           = "Num8";
        private const string XML_NUM9           = "Num9";
        private const string XML_NUM10          = "Num10";
        private const string XML_NUM11          = "Num11";
        private const string XML_NUM12          = "Num12";
        private const string XML_NUM13          = "Num13";
        private const string XML_NUM14          = "Num14";
        private const string XML_NUM15          = "Num15";
        private const string XML_NUM16          = "Num16";
        private const string XML_NUM17          = "Num17";
        private const string XML_NUM18          = "Num18";
        private const string XML_NUM19          = "Num19";
        private const string XML_NUM20          = "Num20";
        private const string XML_NUM21          = "Num21";
        private const string XML_NUM22          = "Num22";
        private const string XML_WEIGHT         = "Weight";
        private const string XML_WEIGHTTYPE     = "WeightType";

        /// <summary>
        /// Item ID; UpdateShakeType and UpdateWeight act on 0 to 8 and leave other IDs untouched.
        /// </summary>
        public int m_ShakeID;
        /// <summary>
        /// Type chosen by UpdateShakeType (0, 1 or 2 for the known IDs); UpdateNum uses it as the
        /// key for default slot values.
        /// </summary>
        public int m_nShakeType;
        /// <summary>
        /// Slots Num0 to Num22 behave as a 23-entry array split over separate fields, so every
        /// index-based access goes through a switch over 0 to 22.
        /// </summary>
        public float m_fltNum0;
        public float m_fltNum1;
        public float m_fltNum2;
        public float m_fltNum3;
        public float m_fltNum4;
        public float m_fltNum5;
        public float m_fltNum6;
        public float m_fltNum7;
        public float m_fltNum8;
        public float m_fltNum9;
        public float m_fltNum10;
        public float m_fltNum11;
        public float m_fltNum12;
        public float m_fltNum13;
        public float m_fltNum14;
        public float m_fltNum15;
        public float m_fltNum16;
        public float m_fltNum17;
        public float m_fltNum18;
        public float m_fltNum19;
        public float m_fltNum20;
        public float m_fltNum21;
        public float m_fltNum22;
        /// <summary>
        /// Weight set from the ID by UpdateWeight; it is saved and loaded with the item but is not
        /// checked by IsSameParam.
        /// </summary>
        public float m_fltWeight;

        /// <summary>
        /// ShakeGroup.InitParam copies m_nShakeType in here (0 to 2), and any single-slot edit
        /// through UpdateNum(index, value) sets it to 3.
        /// </summary>
        public int m_WeightType;

        public int m_CenterFreqNum = 24;

        /// <summary>
        /// Maps an index to its slot. Indexes outside 0 to 22 fall to default and return 0.0f
        /// without throwing: GetFltNum(5) returns m_fltNum5, while GetFltNum(23) returns 0.0f.
        /// </summary>
        public float GetFltNum(int numId)
        {
            float fltNum = 0.0f;

            int Id = System.Convert.ToInt32(numId);
            switch (Id)
            {
                case 0: fltNum = m_fltNum0;
                    break;
                case 1: fltNum = m_fltNum1;
                    break;
                case 2: fltNum = m_fltNum2;
                    break;
                case 3: fltNum = m_fltNum3;
                    break;
                case 4: fltNum = m_fltNum4;
                    break;
                case 5: fltNum = m_fltNum5;
                    break;
                case 6: fltNum = m_fltNum6;
                    break;
                case 7: fltNum = m_fltNum7;
                    break;
                case 8: fltNum = m_fltNum8;
                    break;
                case 9: fltNum = m_fltNum9;
                    break;
                case 10: fltNum = m_fltNum10;
                    break;
                case 11: fltNum = m_fltNum11;
                    break;
                case 12: fltNum = m_fltNum12;
                    break;
                case 13: fltNum = m_fltNum13;
                    break;
                case 14: fltNum = m_fltNum14;
                    break;
                case 15: fltNum = m_fltNum15;
                    break;
                case 16: fltNum = m_fltNum16;
                    break;
                case 17: fltNum = m_fltNum17;
                    break;
                case 18: fltNum = m_fltNum18;
                    break;
                case 19: fltNum = m_fltNum19;
                    break;
                case 20: fltNum = m_fltNum20;
                    break;
                case 21: fltNum = m_fltNum21;
                    break;
                case 22: fltNum = m_fltNum22;
                    break;

                default: break;
            }

            return fltNum;
        }

        /// <summary>
        /// CarOctave helper that supplies the default slot values for UpdateNum; a Clone shares
        /// this same instance with the copy.
        /// </summary>
        CarOctave co = new CarOctave();
        /// <summary>
        /// Sets m_nShakeType from m_ShakeID: IDs 0, 1, 4 and 5 give 0, IDs 2, 6, 7 and 8 give 1,
        /// and ID 3 gives 2. Any other ID keeps the current type. Call it after m_ShakeID is set
        /// and before UpdateNum.
        /// </summary>
        public void UpdateShakeType()
        {
            switch (m_ShakeID)
            {
                // The default label comes first, but C# matches cases by value, so its position
                // changes nothing.
                default:
                    break;
                // 位移
                case 0:
                    m_nShakeType = 0;
                    break;
                // 速度
                case 1:
                    m_nShakeType = 0;
                    break;
                // 加速度
                case 2:
                    m_nShakeType = 1;
                    break;
                // 峭度
                case 3:
                    m_nShakeType = 2;
                    break;
                // 波峰因数
                case 4:
                    m_nShakeType = 0;
                    break;
                // 峰值
                case 5:
                    m_nShakeType = 0;
                    break;
                // 特征频率
                case 6:
                    m_nShakeType = 1;
                    break;
                // 特征幅值
                case 7:
                    m_nShakeType = 1;
                    break;
                // 有效值
                case 8:
                    m_nShakeType = 1;
                    break;
            }
        }
        /// <summary>
        /// Overwrites all 23 slots with the defaults CarOctave gives for m_nShakeType, so earlier
        /// per-slot edits are lost, while m_WeightType stays as it was. The returned array must
        /// hold at least 23 entries, or the indexing below throws IndexOutOfRangeException.
        /// </summary>
        public void UpdateNum()
        {
            float[] fltNums = new float[23];
            co.GetDefaultWeightValue(m_nShakeType, out fltNums);
            m_fltNum0 = fltNums[0];
            m_fltNum1 = fltNums[1];
            m_fltNum2 = fltNums[2];
            m_fltNum3 = fltNums[3];
            m_fltNum4 = fltNums[4];
            m_fltNum5 = fltNums[5];
            m_fltNum6 = fltNums[6];
            m_fltNum7 = fltNums[7];
            m_fltNum8 = fltNums[8];
            m_fltNum9 = fltNums[9];
            m_fltNum10 = fltNums[10];
            m_fltNum11 = fltNums[11];
            m_fltNum12 = fltNums[12];
            m_fltNum13 = fltNums[13];
            m_fltNum14 = fltNums[14];
            m_fltNum15 = fltNums[15];
            m_fltNum16 = fltNums[16];
            m_fltNum17 = fltNums[17];
            m_fltNum18 = fltNums[18];
            m_fltNum19 = fltNums[19];
            m_fltNum20 = fltNums[20];
            m_fltNum21 = fltNums[21];
            m_fltNum22 = fltNums[22];
        }
        /// <summary>
        /// Sets m_fltWeight from m_ShakeID: 1.0 for IDs 0 to 2, 0.8 for 3, 0.5 for 4, 0.4 for 5 and
        /// 8, and 0.25 for 6 and 7; other IDs keep the current weight. For example, ID 3 ends up
        /// with type 2 and weight 0.8.
        /// </summary>
        public void UpdateWeight()
        {
            switch (m_ShakeID)
            {
                default:
                    break;
                case 0:
                    m_fltWeight = 1.0f;
                    break;
                case 1:
                    m_fltWeight = 1.0f;
                    break;
                case 2:
                    m_fltWeight = 1.0f;
                    break;
                case 3:
                    m_fltWeight = 0.8f;
                    break;
                case 4:
                    m_fltWeight = 0.5f;
                    break;
                case 5:
                    m_fltWeight = 0.4f;
                    break;
                case 6:
                    m_fltWeight = 0.25f;
                    break;
                case 7:
                    m_fltWeight = 0.25f;
                    break;
                case 8:
                    m_fltWeight = 0.4f;
                    break;
            }
        }
        /// <summary>
        /// Writes one slot by index, the counterpart of GetFltNum; an index outside 0 to 22 changes
        /// no slot.
        /// </summary>
        public void UpdateNum(int index, float value)
        {
            int id = System.Convert.ToInt32(index);
            switch (id)
            {
                case 0:
                    m_fltNum0 = value;
                    break;
                case 1:
                    m_fltNum1 = value;
                    break;
                case 2:
                    m_fltNum2 = value;
                    break;
                case 3:
                    m_fltNum3 = value;
                    break;
                case 4:
                    m_fltNum4 = value;
                    break;
                case 5:
                    m_fltNum5 = value;
                    break;
                case 6:
                    m_fltNum6 = value;
                    break;
                case 7:
                    m_fltNum7 = value;
                    break;
                case 8:
                    m_fltNum8 = value;
                    break;
                case 9:
                    m_fltNum9 = value;
                    break;
                case 10:
                    m_fltNum10 = value;
                    break;
                case 11:
                    m_fltNum11 = value;
                    break;
                case 12:
                    m_fltNum12 = value;
                    break;
                case 13:
                    m_fltNum13 = value;
                    break;
                case 14:
                    m_fltNum14 = value;
                    break;
                case 15:
                    m_fltNum15 = value;
                    break;
                case 16:
                    m_fltNum16 = value;
                    break;
                case 17:
                    m_fltNum17 = value;
                    break;
                case 18:
                    m_fltNum18 = value;
                    break;
                case 19:
                    m_fltNum19 = value;
                    break;
                case 20:
                    m_fltNum20 = value;
                    break;
                case 21:
                    m_fltNum21 = value;
                    break;
                case 22:
                    m_fltNum22 = value;
                    break;

                default: break;
            }

            // Runs for every index, out-of-range ones included. It sets weight type 3, which
            // differs from the 0 to 2 that ShakeGroup.InitParam copies from the type.
            m_WeightType = 3;
        }

        /// <summary>
        /// MemberwiseClone copies each value field, so the copy's ID, type, slots and weight can
        /// change without touching this item. The reference field co is shared rather than copied.
        /// </summary>
        public ShakeAlgParam Clone()
        {
            return (ShakeAlgParam)MemberwiseClone();
        }

        /// <summary>
        /// Hands each child of node to SetValue by element name and inner text, so node is the
        /// ShakeAlgParam element itself and child order does not matter. Children with unknown
        /// names are ignored, and fields with no matching child keep their current values.
        /// </summary>
        public void ReadAlgParam(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; ++i)
            {
                SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }
        /// <summary>
        /// Parses one named value into its field with TryParse, which stores 0 when the text is not
        /// a valid number, so a bad entry zeroes the field instead of throwing. Parsing here and
        /// ToString in SaveAlgParam both use the current culture, so a file reads back as written
        /// under the same culture setting.
        /// </summary>
        protected void SetValue(string strName, string strValue)
        {
            switch (strName)
            {
                case XML_SHAKEID:           int.TryParse(strValue, out m_ShakeID);      break;
                case XML_SHAKETYPE:         int.TryParse(strValue, out m_nShakeType);     break;
                case XML_NUM0:              float.TryParse(strValue, out m_fltNum0);    break;
                case XML_NUM1:              float.TryParse(strValue, out m_fltNum1);    break;
                case XML_NUM2:              float.TryParse(strValue, out m_fltNum2);    break;
                case XML_NUM3:              float.TryParse(strValue, out m_fltNum3);    break;
                case XML_NUM4:              float.TryParse(strValue, out m_fltNum4);    break;
                case XML_NUM5:              float.TryParse(strValue, out m_fltNum5);    break;
                case XML_NUM6:              float.TryParse(strValue, out m_fltNum6);    break;
                case XML_NUM7:              float.TryParse(strValue, out m_fltNum7);    break;
                case XML_NUM8:              float.TryParse(strValue, out m_fltNum8);    break;
                case XML_NUM9:              float.TryParse(strValue, out m_fltNum9);    break;
                case XML_NUM10:             float.TryParse(strValue, out m_fltNum10);   break;
                case XML_NUM11:             float.TryParse(strValue, out m_fltNum11);   break;
                case XML_NUM12:             float.TryParse(strValue, out m_fltNum12);   break;
                case XML_NUM13:             float.TryParse(strValue, out m_fltNum13);   break;
                case XML_NUM14:             float.TryParse(strValue, out m_fltNum14);   break;
                case XML_NUM15:             float.TryParse(strValue, out m_fltNum15);   break;
                case XML_NUM16:             float.TryParse(strValue, out m_fltNum16);   break;
                case XML_NUM17:             float.TryParse(strValue, out m_fltNum17);   break;
                case XML_NUM18:             float.TryParse(strValue, out m_fltNum18);   break;
                case XML_NUM19:             float.TryParse(strValue, out m_fltNum19);   break;
                case XML_NUM20:             float.TryParse(strValue, out m_fltNum20);   break;
                case XML_NUM21:             float.TryParse(strValue, out m_fltNum21);   break;
                case XML_NUM22:             float.TryParse(strValue, out m_fltNum22);   break;
                case XML_WEIGHT:            float.TryParse(strValue, out m_fltWeight); break;

                case XML_WEIGHTTYPE:        int.TryParse(strValue, out m_WeightType); break;
            }
        }
        /// <summary>
        /// Builds a ShakeAlgParam element with one child per field, in the order Id, Type, Num0 to
        /// Num22, Weight, WeightType, and appends it to node. node must belong to a document,
        /// because every element is created through node.OwnerDocument. ReadAlgParam reads these
        /// same names back.
        /// </summary>
        public void SaveAlgParam(XmlElement node)
        {
            XmlElement item = node.OwnerDocument.CreateElement(XML_SHAKEALGPARAM);

            XmlElement element = node.OwnerDocument.CreateElement(XML_SHAKEID);
            element.InnerText = m_ShakeID.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_SHAKETYPE);
            element.InnerText = m_nShakeType.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM0);
            element.InnerText = m_fltNum0.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM1);
            element.InnerText = m_fltNum1.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM2);
            element.InnerText = m_fltNum2.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM3);
            element.InnerText = m_fltNum3.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM4);
            element.InnerText = m_fltNum4.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM5);
            element.InnerText = m_fltNum5.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM6);
            element.InnerText = m_fltNum6.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM7);
            element.InnerText = m_fltNum7.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM8);
            element.InnerText = m_fltNum8.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM9);
            element.InnerText = m_fltNum9.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM10);
            element.InnerText = m_fltNum10.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM11);
            element.InnerText = m_fltNum11.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM12);
            element.InnerText = m_fltNum12.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM13);
            element.InnerText = m_fltNum13.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM14);
            element.InnerText = m_fltNum14.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM15);
            element.InnerText = m_fltNum15.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM16);
            element.InnerText = m_fltNum16.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM17);
            element.InnerText = m_fltNum17.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM18);
            element.InnerText = m_fltNum18.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM19);
            element.InnerText = m_fltNum19.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM20);
            element.InnerText = m_fltNum20.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM21);
            element.InnerText = m_fltNum21.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_NUM22);
            element.InnerText = m_fltNum22.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_WEIGHT);
            element.InnerText = m_fltWeight.ToString();
            item.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_WEIGHTTYPE);
            element.InnerText = m_WeightType.ToString();
            item.AppendChild(element);

            // Each call appends a new sibling, so saving the same item twice under one node writes
            // two elements.
            node.AppendChild(item);
        }

        /// <summary>
        /// Returns true when ID, type and all 23 slots match, with each slot compared through
        /// SignalAttri.IsValueEqual. m_fltWeight and m_WeightType are not compared, so two items
        /// differing only there count as the same. param must not be null;
        /// ShakeGroup.IsSameParamGroup calls this for each pair of items.
        /// </summary>
        public bool IsSameParam(ShakeAlgParam param)
        {
            // The first mismatch short-circuits the chain and returns false.
            if (m_ShakeID != param.m_ShakeID ||
                m_nShakeType != param.m_nShakeType ||
                !SignalAttri.IsValueEqual(m_fltNum0, param.m_fltNum0) ||
                !SignalAttri.IsValueEqual(m_fltNum1, param.m_fltNum1) ||
                !SignalAttri.IsValueEqual(m_fltNum2, param.m_fltNum2) ||
                !SignalAttri.IsValueEqual(m_fltNum3, param.m_fltNum3) ||
                !SignalAttri.IsValueEqual(m_fltNum4, param.m_fltNum4) ||
                !SignalAttri.IsValueEqual(m_fltNum5, param.m_fltNum5) ||
                !SignalAttri.IsValueEqual(m_fltNum6, param.m_fltNum6) ||
                !SignalAttri.IsValueEqual(m_fltNum7, param.m_fltNum7) ||
                !SignalAttri.IsValueEqual(m_fltNum8, param.m_fltNum8) ||
                !SignalAttri.IsValueEqual(m_fltNum9, param.m_fltNum9) ||
                !SignalAttri.IsValueEqual(m_fltNum10, param.m_fltNum10) ||
                !SignalAttri.IsValueEqual(m_fltNum11, param.m_fltNum11) ||
                !SignalAttri.IsValueEqual(m_fltNum12, param.m_fltNum12) ||
                !SignalAttri.IsValueEqual(m_fltNum13, param.m_fltNum13) ||
                !SignalAttri.IsValueEqual(m_fltNum14, param.m_fltNum14) ||
                !SignalAttri.IsValueEqual(m_fltNum15, param.m_fltNum15) ||
                !SignalAttri.IsValueEqual(m_fltNum16, param.m_fltNum16) ||
                !SignalAttri.IsValueEqual(m_fltNum17, param.m_fltNum17) ||
                !SignalAttri.IsValueEqual(m_fltNum18, param.m_fltNum18) ||
                !SignalAttri.IsValueEqual(m_fltNum19, param.m_fltNum19) ||
                !SignalAttri.IsValueEqual(m_fltNum20, param.m_fltNum20) ||
                !SignalAttri.IsValueEqual(m_fltNum21, param.m_fltNum21) ||
                !SignalAttri.IsValueEqual(m_fltNum22, param.m_fltNum22))
            {
                return false;
            }

            return true;
        }
    }

}
