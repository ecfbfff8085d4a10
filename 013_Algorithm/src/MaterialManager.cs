/*
 * Converts the material records returned by MataerialCfg into Material objects used by fatigue
 * settings, one per record and in the order they are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Algorithm
{
    public class MaterialManager
    {
        public const int SNLINEDATA = 0;
        public const int ENLINEDATA = 1;
        /// <summary>
        /// 从数据库获取材料列表
        /// </summary>
        /// <returns></returns>
        public static List<Material> GetMaterialList()
        {
            List<Material> lstMaterials = new List<Material>();
            List<MaterialInfo> list = MataerialCfg.GetAllMaterial();
            // An empty configuration yields an empty list, and FatigueParam then falls back to a
            // default Material.
            if (list.Count() > 0)
            {
                foreach (MaterialInfo item in list)
                {
                    Material material = new Material();
                    // The numeric ID becomes a string and every double property is narrowed to
                    // float; m_dbPosion fills Berth and m_dbElasticity fills Spring.
                    material.MaterialID = item.m_nID.ToString();
                    material.MaterialName = item.m_strName;
                    material.ResistDraw = (float)item.m_dbResistDraw;
                    material.Berth = (float)item.m_dbPosion;
                    material.Spring = (float)item.m_dbElasticity;
                    material.FatigueIntensityE = (float)item.m_dbFatigueIntensityE;
                    material.LoopIntensityC = (float)item.m_dbLoopIntensityC;
                    material.FatigueExtendE = (float)item.m_dbFatigueExtendE;
                    material.FatigueIntensityC = (float)item.m_dbFatigueIntensityC;
                    material.FatigueExtendC = (float)item.m_dbFatigueExtendC;
                    material.LoopIndurateE = (float)item.m_dbLoopIndurateE;
                    material.GapSpringE = (float)item.m_dbGapSpringE;
                    lstMaterials.Add(material);
                }
            }            
            return lstMaterials;
        }
    }
}
