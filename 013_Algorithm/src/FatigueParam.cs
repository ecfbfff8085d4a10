/*
 * Holds the settings a fatigue analysis reads: method codes, bin count, work times, preprocessing
 * switches and a flat copy of the selected material's properties. The material is kept twice, as
 * the Material object and as the m_ fields that mirror it. SetSelectedMaterial copies the object
 * into the fields, SaveAlgParam writes the fields to XML, and LoadAlgParam reads them back and
 * then pushes them into the object. Every field is stored as its own child of one FatigueParam
 * element, keyed by the string constants below.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using ObdeVio;

namespace Algorithm
{
    public class FatigueParam
    {   		
        /// <summary>
        /// Name of the wrapper element; LoadAlgParam looks it up as a direct child of the node it
        /// is given.
        /// </summary>
        public const string XML_FATIGUESTREAMPARAM = "FatigueParam";
        public const string CALCULATEMETHODTYPE = "CalculateMethodType";
        public const string FATIGUEMETHODTYPE = "FatigueMethodType";
        public const string RANGENUM = "RangeNum";
        public const string WORKTIMEONEDAY = "WorkTimeOneDay";
        public const string WORKTIMEONEYEAR = "WorkTimeOneYear";
        public const string HASWORKTIME = "HasWorkTime";
        public const string ISREMOVEUNUSUALPOINT = "IsRemoveUnusualPoint";
        public const string ISREMOVETREND = "IsRemoveTrend";
        public const string ISREMOVELOOP = "IsRemoveLoop";
        public const string REMOVELOOPPER = "RemoveLoopPer";
        public const string ISEXISTPROGROUP = "IsExistProGroup";
        public const string ISANALYSISPROJECT = "IsAnalysisProject";
        public const string SELECTEDMATERIALID = "SelectedMaterialID";
        public const string MATERIALNAME = "MaterialName";
        public const string RESISTDRAW = "ResistDraw";
        public const string BERTH = "Berth";
        public const string SPRING = "Spring";
        public const string FATIGUEINTENSITYE = "FatigueIntensityE";
        public const string LOOPINTENSITYC = "LoopIntensityC";
        public const string FATIGUEEXTENDE = "FatigueExtendE";
        public const string FATIGUEINTENSITYC = "FatigueIntensityC";
        public const string FATIGUEEXTENDC = "FatigueExtendC";
        public const string LOOPINDURATEE = "LoopIndurateE";
        public const string GAPSPRINGE = "GapSpringE";
        public const string STRESSRINGDATASIZE = "StressRingDataSize";
        /// <summary>
        /// Key for m_MaxMag, which the rain-flow signal exposes as RangeMax and uses as the upper
        /// magnitude bound of its 3D read.
        /// </summary>
        public const string MAXMAG = "MaxMag";

        public const bool IsMageAutoScale = true;
        public const bool IsMeanAutoScale = true;

        /// <summary>
        /// These constant bounds feed the 3D rain-flow read: magnitude edges start at
        /// DefaultMinMag, and average edges span DefaultMinAve to DefaultMaxAve, that is -10000 to
        /// 10000.
        /// </summary>
        public const float DefaultMinMag = 0;
        public const float DefaultMaxAve = 10000;
        public const float DefaultMinAve = -10000;

        //计算方法类型
        public Int32 m_CalculateMethodType = 0;
        

        //分析算法类型
        public Int32 m_FatigueMethodType = 0;
        
        //统计的分级数目
        public int m_RangeNum = 8;

        //工作时间
        public float m_WorkTimeOneDay = 8;
        public float m_WorkTimeOneYear = 365;
        public float m_HasWorkTime = 1;

        //是否去除异常值
        public bool m_IsRemoveUnusualPoint = true;

        //是否去除趋势项
        public bool m_IsRemoveTrend = true;

        //是否去除循环段
        public bool m_IsRemoveLoop = false;

        //去除循环段百分比
        public int m_RemoveLoopPer;

        //选中材料的ID信息
        public String m_SelectedMaterialID;

        //是否存在Project类型的组
        public bool m_IsExistProGroup = false;

        //是否是分析时计算的疲劳参数
        public bool m_IsAnalysisProject = false;
        //材料信息----------------
        public String m_MaterialName;
        /// <summary>
        /// These fields mirror m_SelectedMaterial. MaterialManager fills Berth from the record's
        /// m_dbPosion and Spring from m_dbElasticity.
        /// </summary>
        public float m_ResistDraw;
        public float m_Berth;
        public float m_Spring;
        public float m_FatigueIntensityE;
        public float m_LoopIntensityC;
        public float m_FatigueExtendE;
        public float m_FatigueIntensityC;
        public float m_FatigueExtendC;
        public float m_LoopIndurateE;
        public float m_GapSpringE;


        /// <summary>
        /// The object the fields above mirror; Clone gives each copy its own instance.
        /// </summary>
        public Material m_SelectedMaterial;

        /// <summary>
        /// Set to 1024 by the constructor and not part of the saved XML, so loading never changes
        /// it.
        /// </summary>
        public int m_nAnalysisBlockSize;

        //图形分析部分的最大幅值
        public int m_MaxMag;

        /// <summary>
        /// Each construction queries MaterialManager and takes the first material, or a new default
        /// Material when the list is empty, so m_SelectedMaterial is not null once the constructor
        /// ends.
        /// </summary>
        public FatigueParam()
        {
            m_nAnalysisBlockSize = 1024;
            m_CalculateMethodType = MathDefine.SN_TYPE;
            m_FatigueMethodType = MathDefine.GENERAL_TYPE;
            List<Material> lstMaterial = MaterialManager.GetMaterialList();
            if (lstMaterial.Count > 0)
            {
                SetSelectedMaterial(lstMaterial[0]);
            }
            else
            {
                SetSelectedMaterial(new Material());
            }
        }

        public FatigueParam Clone()
        {
            // MemberwiseClone copies the value fields and shares the string references. The
            // Material is cloned separately because LoadAlgParam writes into it, and a shared
            // instance would carry those writes across copies.
            FatigueParam newObj = (FatigueParam)this.MemberwiseClone();
            newObj.m_SelectedMaterial = this.m_SelectedMaterial.Clone();
            return newObj;
        }

        public void SaveAlgParam(XmlElement node)
        {
            // The fields go under a new child element, so the same node can also hold the scale
            // layout that FatigueAttri saves beside them. Calling this twice on one node appends a
            // second FatigueParam element, and LoadAlgParam reads only the first.
            XmlElement subnode = node.OwnerDocument.CreateElement(FatigueParam.XML_FATIGUESTREAMPARAM);
            node.AppendChild(subnode);

            ExtFun.AddChild(subnode, CALCULATEMETHODTYPE, this.m_CalculateMethodType);
            ExtFun.AddChild(subnode, FATIGUEMETHODTYPE, this.m_FatigueMethodType);
            ExtFun.AddChild(subnode, RANGENUM, this.m_RangeNum);
            ExtFun.AddChild(subnode, WORKTIMEONEDAY, this.m_WorkTimeOneDay);
            ExtFun.AddChild(subnode, WORKTIMEONEYEAR, this.m_WorkTimeOneYear);
            ExtFun.AddChild(subnode, HASWORKTIME, this.m_HasWorkTime);
            ExtFun.AddChild(subnode, ISREMOVEUNUSUALPOINT,this.m_IsRemoveUnusualPoint);
            ExtFun.AddChild(subnode, ISREMOVETREND,this.m_IsRemoveTrend);
            ExtFun.AddChild(subnode, ISREMOVELOOP, this.m_IsRemoveLoop);
            ExtFun.AddChild(subnode, REMOVELOOPPER, this.m_RemoveLoopPer);
            // Only the ID identifies the material; its properties are written as separate values
            // below, so loading restores them from the XML alone and not from the material list.
            ExtFun.AddChild(subnode, SELECTEDMATERIALID, this.m_SelectedMaterialID);
            ExtFun.AddChild(subnode, ISEXISTPROGROUP, this.m_IsExistProGroup);
            ExtFun.AddChild(subnode, ISANALYSISPROJECT, this.m_IsAnalysisProject);
            ExtFun.AddChild(subnode, MATERIALNAME, this.m_MaterialName);
            ExtFun.AddChild(subnode, RESISTDRAW, this.m_ResistDraw);
            ExtFun.AddChild(subnode, BERTH, this.m_Berth);
            ExtFun.AddChild(subnode, SPRING, this.m_Spring);
            ExtFun.AddChild(subnode, FATIGUEINTENSITYE, this.m_FatigueIntensityE);
            ExtFun.AddChild(subnode, LOOPINTENSITYC, this.m_LoopIntensityC);
            ExtFun.AddChild(subnode, FATIGUEEXTENDE, this.m_FatigueExtendE);
            ExtFun.AddChild(subnode, FATIGUEINTENSITYC, this.m_FatigueIntensityC);
            ExtFun.AddChild(subnode, FATIGUEEXTENDC, this.m_FatigueExtendC);
            ExtFun.AddChild(subnode, LOOPINDURATEE, this.m_LoopIndurateE);
            ExtFun.AddChild(subnode, GAPSPRINGE, this.m_GapSpringE);
            ExtFun.AddChild(subnode, MAXMAG, this.m_MaxMag);
        }

        public void LoadAlgParam(XmlNode node)
        {
            // Without a FatigueParam element the method returns before touching any field, which
            // leaves the constructor defaults or earlier values in place.
            XmlNode subnode = node.SelectSingleNode(XML_FATIGUESTREAMPARAM);
            if (subnode == null)
            {
                return;
            }
            // Fields are read under the same keys that SaveAlgParam writes.
            ExtFun.GetValue(subnode, CALCULATEMETHODTYPE, ref this.m_CalculateMethodType);
            ExtFun.GetValue(subnode, FATIGUEMETHODTYPE, ref this.m_FatigueMethodType);
            ExtFun.GetValue(subnode, RANGENUM, ref this.m_RangeNum);
            ExtFun.GetValue(subnode, WORKTIMEONEDAY, ref this.m_WorkTimeOneDay);
            ExtFun.GetValue(subnode, WORKTIMEONEYEAR, ref this.m_WorkTimeOneYear);
            ExtFun.GetValue(subnode, HASWORKTIME, ref this.m_HasWorkTime);
            ExtFun.GetValue(subnode, ISREMOVEUNUSUALPOINT, ref this.m_IsRemoveUnusualPoint);
            ExtFun.GetValue(subnode, ISREMOVETREND, ref this.m_IsRemoveTrend);
            ExtFun.GetValue(subnode, ISREMOVELOOP, ref this.m_IsRemoveLoop);
            ExtFun.GetValue(subnode, REMOVELOOPPER, ref this.m_RemoveLoopPer);
            ExtFun.GetValue(subnode, SELECTEDMATERIALID, ref this.m_SelectedMaterialID);
            ExtFun.GetValue(subnode, ISEXISTPROGROUP, ref this.m_IsExistProGroup);
            ExtFun.GetValue(subnode, ISANALYSISPROJECT, ref this.m_IsAnalysisProject);
            ExtFun.GetValue(subnode, MATERIALNAME, ref this.m_MaterialName);
            ExtFun.GetValue(subnode, RESISTDRAW, ref this.m_ResistDraw);
            ExtFun.GetValue(subnode, BERTH, ref this.m_Berth);
            ExtFun.GetValue(subnode, SPRING, ref this.m_Spring);
            ExtFun.GetValue(subnode, FATIGUEINTENSITYE, ref this.m_FatigueIntensityE);
            ExtFun.GetValue(subnode, LOOPINTENSITYC, ref this.m_LoopIntensityC);
            ExtFun.GetValue(subnode, FATIGUEEXTENDE, ref this.m_FatigueExtendE);
            ExtFun.GetValue(subnode, FATIGUEINTENSITYC, ref this.m_FatigueIntensityC);
            ExtFun.GetValue(subnode, FATIGUEEXTENDC, ref this.m_FatigueExtendC);
            ExtFun.GetValue(subnode, LOOPINDURATEE, ref this.m_LoopIndurateE);
            ExtFun.GetValue(subnode, GAPSPRINGE, ref this.m_GapSpringE);
            ExtFun.GetValue(subnode, MAXMAG, ref this.m_MaxMag);

            // After reading, the flat fields are pushed into m_SelectedMaterial so the object
            // matches them. This edits the Material instance in place, and that instance may be
            // the one the caller passed to SetSelectedMaterial.
            this.m_SelectedMaterial.MaterialName = this.m_MaterialName;
            this.m_SelectedMaterial.ResistDraw = this.m_ResistDraw;
            this.m_SelectedMaterial.Berth = this.m_Berth;
            this.m_SelectedMaterial.Spring = this.m_Spring;
            this.m_SelectedMaterial.FatigueIntensityE = this.m_FatigueIntensityE;
            this.m_SelectedMaterial.LoopIntensityC = this.m_LoopIntensityC;
            this.m_SelectedMaterial.FatigueExtendE = this.m_FatigueExtendE;
            this.m_SelectedMaterial.FatigueIntensityC = this.m_FatigueIntensityC;
            this.m_SelectedMaterial.FatigueExtendC = this.m_FatigueExtendC;
            this.m_SelectedMaterial.LoopIndurateE = this.m_LoopIndurateE;
            this.m_SelectedMaterial.GapSpringE = this.m_GapSpringE;
            this.m_SelectedMaterial.MaterialID = this.m_SelectedMaterialID;

        }

        /// <summary>
        /// Stores the given reference rather than a copy, then copies its properties into the
        /// mirror fields. A null item throws as soon as its properties are read, after
        /// m_SelectedMaterial has already been set to null.
        /// </summary>
        public void SetSelectedMaterial(Material item)
        {
            m_SelectedMaterial = item;
            m_MaterialName = item.MaterialName;
            m_ResistDraw = item.ResistDraw;
            m_Berth = item.Berth;
            m_Spring = item.Spring;
            m_FatigueIntensityE = item.FatigueIntensityE;
            m_LoopIntensityC = item.LoopIntensityC;
            m_FatigueExtendE = item.FatigueExtendE;
            m_FatigueIntensityC = item.FatigueIntensityC;
            m_FatigueExtendC = item.FatigueExtendC;
            m_LoopIndurateE = item.LoopIndurateE;
            m_GapSpringE = item.GapSpringE;
            m_SelectedMaterialID = item.MaterialID;
        }

    }
}
