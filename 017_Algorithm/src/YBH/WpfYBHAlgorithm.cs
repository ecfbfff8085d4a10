/*
 * Presents a YBHAlgorithm to WPF bindings: a display name, a selected type, up to MaxCount signal
 * slots and a derived material label with its text colour. The constructor fills per-instance
 * choice lists and slots, then calls ForceSetEU and Refresh. ForceSetEU writes elasticity and
 * Poisson coefficients into the algorithm. Refresh copies name, type and sorted source signals
 * into the bound properties. Both rely on CheckMaterial, which reads MaterialType, Elasticity and
 * Posion from every time signal and reduces them to one material or a mixed result. Each property
 * setter raises PropertyChanged so bound controls update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Algorithm.YBH
{
    class WpfYBHAlgorithm : INotifyPropertyChanged
    {
        /// <summary>
        /// Number of signal slots; the constructor creates exactly this many WpfItem entries, and
        /// Refresh fills slot i from dictionary key i.
        /// </summary>
        private const int MaxCount = 4;


        public static readonly List<string> YBHTypes;
        public static readonly List<string> MaterialTypes;

        /// <summary>
        /// Runs once per AppDomain. YBHTypes gets five entries, and Refresh indexes it with
        /// GetYBHType(), so the order here must match those type values. MaterialTypes starts with
        /// SelfDefine, so index 0 is always the self-defined choice.
        /// </summary>
        static WpfYBHAlgorithm()
        {
            YBHTypes = new List<string>();
            YBHTypes.Add(ObdeVio.MultiLanguage.GetText(5490));
            YBHTypes.Add(ObdeVio.MultiLanguage.GetText(5491));
            YBHTypes.Add(ObdeVio.MultiLanguage.GetText(5492));
            YBHTypes.Add(ObdeVio.MultiLanguage.GetText(5493));
            YBHTypes.Add(ObdeVio.MultiLanguage.GetText(5494));

            MaterialTypes = new List<string>();
            MaterialTypes.Add(MaterialInfo.SelfDefine);
            MaterialTypes.AddRange(MataerialCfg.GetMaterialNameList());
        }
 
        public WpfYBHAlgorithm(YBHAlgorithm ybhAlg, out bool isForceSet)
        {
            _YBHAlgorithm = ybhAlg;
            _YBHName = "";

            // new List copies the static lists, so changing one instance's items leaves the shared
            // lists and other instances untouched.
            YBHItems = new List<string>(YBHTypes);
            MaterialItems = new List<string>(MaterialTypes);

            Items = new List<WpfItem>();
            for (int i = 0; i < MaxCount; i++)
            {
                var item = new WpfItem(ybhAlg, i);
                Items.Add(item);
            }

            Material = MaterialItems[0];
            SelectYBHType = YBHItems[0];

            // isForceSet reports whether ForceSetEU changed the algorithm's coefficients.
            isForceSet = ForceSetEU();
            Refresh();
        }

        /// <summary>
        /// 获得信号的材质名称，未设置时返回自定义
        /// </summary>
        public static string GetMaterialName(Signal signal)
        {
            // Missing MaterialType yields SelfDefine; otherwise the stored value goes through
            // ToString and ExtFun.ToInt and is mapped to a configured name.
            Object v;
            bool bRet = signal.GetParamValue("MaterialType", null, out v);
            if (bRet)
            {
                int iRet = ObdeVio.ExtFun.ToInt(v.ToString());
                return MataerialCfg.GetMaterialTypeName(iRet);
            }
            return MaterialInfo.SelfDefine;
        }

        //得到弹性模量
        private static double GetElasticity(Signal signal)
        {
            // A missing parameter counts as 0, so signals without it all compare equal to each
            // other. The stored value must be a boxed double for the cast to succeed.
            object v;
            bool bRet = signal.GetParamValue("Elasticity", null, out v);
            if (bRet)
            {
                return (double)v;
            }
            return 0.0f;
        }

        //得到泊松比
        private static double GetPosion(Signal signal)
        {
            // Same lookup as GetElasticity for the Poisson ratio; missing means 0.
            object v;
            bool bRet = signal.GetParamValue("Posion", null, out v);
            if (bRet)
            {
                return (double)v;
            }
            return 0.0f;
        }

        /// <summary>
        /// Returns true when all time signals agree on one material. With no algorithm or no
        /// signals, it returns true, SelfDefine and no forced set. A single named material forces
        /// the values from MataerialCfg. All SelfDefine signals force a set only if their values
        /// agree; for example, E=210000 and 0.3 on both signals gives one entry per list. If one
        /// signal has 0.28, the Poisson list holds two entries, so the method returns false and
        /// uses text 5647.
        /// </summary>
        private bool CheckMaterial(out string materialName, out bool isNeedForceSet,
            out double forceSetElasticity, out double forceSetposition)
        {
            materialName = MaterialInfo.SelfDefine;
            isNeedForceSet = false;
            forceSetElasticity = 0;
            forceSetposition = 0;

            if (_YBHAlgorithm == null || _YBHAlgorithm.SourceSignals.Count == 0)
            {
                return true;
            }

            List<Signal> signalList = _YBHAlgorithm.GetTimeSignals();
            if (signalList.Count <= 0)
            {
                return true;
            }

            var materialNames = new List<string>();
            foreach (var item in signalList)
            {
                string materialType = GetMaterialName(item);
                if (!materialNames.Contains(materialType))
                {
                    materialNames.Add(materialType);
                }
            }

            //多种材料
            if (materialNames.Count >= 2)
            {
                materialName = ObdeVio.MultiLanguage.GetText(5647);
                return false;
            }

            string name = materialNames[0];
            if (name != MaterialInfo.SelfDefine)
            {
                materialName = name;
                isNeedForceSet = true;

                MaterialInfo multiInfo = MataerialCfg.GetMaterialInfo(name);

                forceSetElasticity = multiInfo.m_dbElasticity;
                forceSetposition = multiInfo.m_dbPosion;
                return true;
            }

            var elas = new List<double>();
            var posions = new List<double>();

            // Distinct elasticity and Poisson values are collected with SignalAttri.IsValueEqual
            // rather than ==, so close floating values merge into one entry.
            foreach (var item in signalList)
            {
                //选中的信号
                var curSelectSignal = item;


                //选中信号的弹姓模量
                double curElasticity = GetElasticity(curSelectSignal);
                //选中信号泊松比
                double curPosion = GetPosion(curSelectSignal);

                bool bFind = false;

                //看与现有已经存在杨氏模量是否相同
                for (int i = 0; i < elas.Count; i++)
                {
                    if (SignalAttri.IsValueEqual(elas[i], curElasticity))
                    {
                        bFind = true;
                        break;
                    }
                }

                //不存在，新加杨氏模量
                if (!bFind)
                {
                    elas.Add(curElasticity);
                }

                //看与现有的泊松比是否相同
                bFind = false;
                for (int i = 0; i < posions.Count; i++)
                {
                    if (SignalAttri.IsValueEqual(posions[i], curPosion))
                    {
                        bFind = true;
                        break;
                    }
                }

                //与已有的泊松比不相同
                if (bFind == false)
                {
                    posions.Add(curPosion);
                }
            }

            isNeedForceSet = (elas.Count == 1 && posions.Count == 1);

            if (isNeedForceSet)
            {
                forceSetElasticity = elas[0];
                forceSetposition = posions[0];
                materialName = MaterialInfo.SelfDefine;
            }
            else
            {
                materialName = ObdeVio.MultiLanguage.GetText(5647);
            }

            return isNeedForceSet;
        }

        /// <summary>
        /// Updates the bound name first, then pushes it into the algorithm when one exists.
        /// </summary>
        public void ChangeYBHName(string ybhName)
        {
            YBHName = ybhName;
            if (_YBHAlgorithm != null)
            {
                _YBHAlgorithm.SetYBHName(ybhName);
            }
        }

        /// <summary>
        /// Reloads the bound state from the algorithm. Slots with no signal at their index are
        /// cleared with null, so signals removed since the last refresh disappear from the view.
        /// </summary>
        public void Refresh()
        {
            if (_YBHAlgorithm == null)
            {
                return;
            }

            YBHName = _YBHAlgorithm.GetYBHName();
            // GetYBHType() must return 0 to 4, since YBHItems holds five entries.
            SelectYBHType = YBHItems[_YBHAlgorithm.GetYBHType()];
            Dictionary<int ,Signal> dicSigs = _YBHAlgorithm.GetSortedDicSourceSignals();
            for (int i = 0; i < Items.Count; i++)
            {
                if (dicSigs.ContainsKey(i))
                {
                    Items[i].SetSelectSignal(dicSigs[i]);
                }
                else
                {
                    Items[i].SetSelectSignal(null);
                }
            }

            string materialStr;

            bool result = CheckMaterial(out materialStr, out bool b, out double e, out double f);
            Material = materialStr;
            // Red marks a mixed material, either several material names or differing SelfDefine
            // values.
            MaterialForeground = result ? Brushes.Black : Brushes.Red;


        }


        /// <summary>
        /// Both setters are always called because | on bools evaluates both sides; the result is
        /// true if either reported true. When _YBHAlgorithm is null, CheckMaterial returns
        /// isNeedForceSet false, so the setters are not reached.
        /// </summary>
        public bool ForceSetEU()
        {
            var eu = false;
            CheckMaterial(out string materialStr, out bool isNeedForceSet, out double fltE, out double fltU);

            if (isNeedForceSet)
            {
                var r1 =  _YBHAlgorithm.SetfltECoief(fltE);

                var r2 = _YBHAlgorithm.SetfltUCoief(fltU);

                eu = r1 | r2;
            }


            return eu;
        }
        /// <summary>
        /// 当编辑已选项时
        /// </summary>
        public bool GetIsCanEdit(int index)
        {

            // index must lie within Items (0 to MaxCount-1), and the slot's SelectedSignal is
            // expected to be a WpfSelectedSignal.
            var item = Items[index];
            var selectItem = item.SelectedSignal as WpfSelectedSignal;

            return selectItem.GetIsCanEdit();
        }

        public int GroupId
        {
            get { return _GroupId; }
            set
            {
                _GroupId = value;
                OnPropertyChanged("GroupId");
            }
        }

        public string YBHName
        {
            get { return _YBHName; }
            set
            {
                _YBHName = value;
                OnPropertyChanged("YBHName");
            }
        }

        /// <summary>
        /// 应变花的种类
        /// </summary>
        public string YBHDetail
        {
            get { return _YBHDetail; }
            set
            {
                _YBHDetail = value;
                OnPropertyChanged("YBHDetail");
            }
        }
        /// <summary>
        /// 应变花的种类项目
        /// </summary>
        public List<string> YBHItems { get; set; }
        /// <summary>
        /// 选择的应变花种类
        /// </summary>
        public string SelectYBHType
        {
            get
            {
                return _SelectYBHType;
            }
            set
            {
                _SelectYBHType = value;
                OnPropertyChanged("SelectYBHType");
            }

        }

        /// <summary>
        /// 材料类型项目
        /// </summary>
        public List<string> MaterialItems { get; set; }

        /// <summary>
        /// 及时计算的材料类型（可能不是最终结果，后面可能会根据情况进行调整）
        /// </summary>
        public string Material
        {
            get { return _Material; }
            set
            {
                _Material = value;
                OnPropertyChanged("Material");
            }
        }
        /// <summary>
        /// 材料类型显示颜色
        /// </summary>
        public Brush MaterialForeground
        {
            get { return _MaterialForeground; }
            set
            {
                _MaterialForeground = value;
                OnPropertyChanged("MaterialForeground");
            }
        }

        public YBHAlgorithm YBHAlgorithm
        {
            get { return _YBHAlgorithm; }
        }
      
        /// <summary>
        /// MaxCount = 4 
        /// </summary>
        public List<WpfItem> Items { get; set; }

        private int _GroupId;
        private string _YBHName;
        private string _YBHDetail;
        private string _SelectYBHType;
        private string _Material;
        private Brush _MaterialForeground;
        /// <summary>
        /// Set only in the constructor and may be null; Refresh and CheckMaterial check for null
        /// before using it.
        /// </summary>
        private YBHAlgorithm _YBHAlgorithm;



        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // Skips raising the event when no handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
