/*
 * Wraps an Algorithm.MaterialInfo for editing in a bound view. The constructor copies each
 * material value into a backing field and keeps the MaterialInfo. Each editable property's setter
 * then writes the new value both to its field and to the matching MaterialInfo field, marks the
 * entity as modified and raises a change notification. IsModifyParam starts false and is only ever
 * set to true here, so it records whether any edit has happened since construction. ID is for
 * display only and is never written into MaterialInfo.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace ParamCommonControl
{
    public class MaterialEntity : INotifyPropertyChanged
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="material"></param>
        public MaterialEntity(Algorithm.MaterialInfo material)
        {
            // The constructor fills backing fields directly rather than through the setters, so
            // loading the values does not count as a modification.
            this.IsModifyParam = false;
            // The setters write into this stored object, so it stays in step with the properties.
            this.MaterialInfo = material;
            // Only a stored value of exactly 1 means the material is built in; 0 or any other
            // value gives false.
            this.IsInside = material.m_IsInside == 1;
            this._MaterialID = material.m_nID;
            this._materialName = material.m_strName;
            this._resistDraw = material.m_dbResistDraw;
            this._Posion = material.m_dbPosion;
            this._Elasticity = material.m_dbElasticity;
            this._fatigueIntensityE = material.m_dbFatigueIntensityE;
            this._loopIntensityC = material.m_dbLoopIntensityC;
            this._fatigueExtendE = material.m_dbFatigueExtendE;
            this._fatigueIntensityC = material.m_dbFatigueIntensityC;
            this._fatigueExtendC = material.m_dbFatigueExtendC;
            this._loopIndurateE = material.m_dbLoopIndurateE;
            this._gapSpringE = material.m_dbGapSpringE;
        }
        /// <summary>
        /// 参数是否进行修改
        /// </summary>
        public bool IsModifyParam { get; set; }

        /// <summary>
        /// 是否为应用自带的材料
        /// </summary>
        public bool IsInside { get; set; }

        private int _MaterialID;
        public int MaterialID
        {
            get { return _MaterialID; }
            set
            {
                // Unlike the other setters, this one has no equality check and raises no
                // notification, so assigning even the current ID marks the entity modified.
                this.IsModifyParam = true;
                this._MaterialID = value;
                this.MaterialInfo.m_nID = value;
            }
        }

        private int id;
        /// <summary>
        /// UI中使用的ID
        /// </summary>
        public int ID
        {
            get { return id; }
            // Raises a notification but does not set IsModifyParam.
            set { id = value;OnPropertyChanged("ID"); }
        }

        private string _materialName;
        /// <summary>
        /// 材料名称
        /// </summary>
        public string MaterialName
        {
            get { return _materialName; }
            set
            {
                // Because of this check, assigning the current name again neither marks the entity
                // modified nor notifies; a changed name is written to MaterialInfo before
                // listeners are told.
                if (_materialName != value)
                {
                    this.IsModifyParam = true;
                    this._materialName = value;
                    this.MaterialInfo.m_strName = _materialName;
                    OnPropertyChanged("MaterialName");
                }
            }
        }

        private double _resistDraw;
        /// <summary>
        /// 抗张强度
        /// </summary>
        public double ResistDraw
        {
            get { return _resistDraw; }
            set
            {
                // Every numeric setter below follows this pattern with an exact double comparison:
                // an unchanged value is ignored, any difference however small counts as a
                // modification, and assigning NaN always counts because NaN never equals itself.
                if (_resistDraw != value)
                {
                    this.IsModifyParam = true;
                    this._resistDraw = value;
                    this.MaterialInfo.m_dbResistDraw = _resistDraw;
                    OnPropertyChanged("ResistDraw");
                }
            }
        }

        private double _Posion;
        /// <summary>
        /// 泊松比
        /// </summary>
        public double Posion
        {
            get { return _Posion; }
            set
            {
                if (_Posion != value)
                {
                    this.IsModifyParam = true;
                    this._Posion = value;
                    this.MaterialInfo.m_dbPosion = _Posion;
                    OnPropertyChanged("Posion");
                }
            }
        }

        private double _Elasticity;
        /// <summary>
        /// 杨氏模量
        /// </summary>
        public double Elasticity
        {
            get { return _Elasticity; }
            set
            {
                if (_Elasticity != value)
                {
                    IsModifyParam = true;
                    _Elasticity = value;
                    this.MaterialInfo.m_dbElasticity = _Elasticity;
                    OnPropertyChanged("Elasticity");
                }
            }
        }

        private double _fatigueIntensityE;
        /// <summary>
        /// E疲劳极限（疲劳强度）
        /// </summary>
        public double FatigueIntensityE
        {
            get { return _fatigueIntensityE; }
            set
            {
                if (_fatigueIntensityE != value)
                {
                    IsModifyParam = true;
                    _fatigueIntensityE = value;
                    this.MaterialInfo.m_dbFatigueIntensityE = _fatigueIntensityE;
                    OnPropertyChanged("FatigueIntensityE");
                }
            }
        }

        private double _loopIntensityC;
        /// <summary>
        /// 循环应力幅极限
        /// </summary>
        public double LoopIntensityC
        {
            get { return _loopIntensityC; }
            set
            {
                if (_loopIntensityC != value)
                {
                    IsModifyParam = true;
                    _loopIntensityC = value;
                    this.MaterialInfo.m_dbLoopIntensityC = _loopIntensityC;
                    OnPropertyChanged("LoopIntensityC");
                }
            }
        }

        private double _fatigueExtendE;
        /// <summary>
        /// E疲劳极限（疲劳延性）
        /// </summary>
        public double FatigueExtendE
        {
            get { return _fatigueExtendE; }
            set
            {
                if (_fatigueExtendE != value)
                {
                    IsModifyParam = true;
                    _fatigueExtendE = value;
                    this.MaterialInfo.m_dbFatigueExtendE = _fatigueExtendE;
                    OnPropertyChanged("FatigueExtendE");
                }
            }
        }

        private double _fatigueIntensityC;
        /// <summary>
        /// 静疲劳极限（疲劳强度）
        /// </summary>
        public double FatigueIntensityC
        {
            get { return _fatigueIntensityC; }
            set
            {
                if (_fatigueIntensityC != value)
                {
                    IsModifyParam = true;
                    _fatigueIntensityC = value;
                    this.MaterialInfo.m_dbFatigueIntensityC = _fatigueIntensityC;
                    OnPropertyChanged("FatigueIntensityC");
                }
            }
        }

        private double _fatigueExtendC;
        /// <summary>
        /// 静疲劳极限（疲劳延性）
        /// </summary>
        public double FatigueExtendC
        {
            get { return _fatigueExtendC; }
            set
            {
                if (_fatigueExtendC != value)
                {
                    IsModifyParam = true;
                    _fatigueExtendC = value;
                    this.MaterialInfo.m_dbFatigueExtendC = _fatigueExtendC;
                    OnPropertyChanged("FatigueExtendC");
                }
            }
        }

        private double _loopIndurateE;
        /// <summary>
        /// 循环硬化指数
        /// </summary>
        public double LoopIndurateE
        {
            get { return _loopIndurateE; }
            set
            {
                if (_loopIndurateE != value)
                {
                    IsModifyParam = true;
                    _loopIndurateE = value;
                    this.MaterialInfo.m_dbLoopIndurateE = _loopIndurateE;
                    OnPropertyChanged("LoopIndurateE");
                }
            }
        }

        private double _gapSpringE;
        /// <summary>
        /// 周期跳跃线
        /// </summary>
        public double GapSpringE
        {
            get { return _gapSpringE; }
            set
            {
                if (_gapSpringE != value)
                {
                    IsModifyParam = true;
                    _gapSpringE = value;
                    this.MaterialInfo.m_dbGapSpringE = _gapSpringE;
                    OnPropertyChanged("GapSpringE");
                }
            }
        }
        /// <summary>
        /// 算法中的材料信息
        /// </summary>
        public Algorithm.MaterialInfo MaterialInfo { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            // Raises the event only when a listener is attached.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }
    }
}
