/*
 * Holds one material's ID, name and mechanical and fatigue constants as public fields with no
 * behaviour of their own. The only logic is the static constructor, which fills SelfDefine once
 * from ObdeVio.MultiLanguage.GetText before any member of the type is first used.
 */
using ObdeVio;

namespace Algorithm
{
    public class MaterialInfo
    {
        #region 变量定义

        public static readonly string SelfDefine;

        public const int InitMaterialId = -2;
        public const int SelfDefineId = -1;
        /// <summary>
        /// New instances start at InitMaterialId (-2), a value kept distinct from SelfDefineId
        /// (-1).
        /// </summary>
        public int m_nID = InitMaterialId;  // 材料编号
        public string m_strName;            // 材料名称
        public int m_IsInside;             // 程序缺省引入值为L(左旋)

        public double m_dbResistDraw;       // 拉伸强度极限（MPa）  tensile strength
        public double m_dbPosion;           // 泊松比 
        public double m_dbElasticity;       // 弹性模量（GPa）         elastic Modulus

        public double m_dbFatigueIntensityE;      // 疲劳强度系数
        public double m_dbLoopIntensityC;         // 循环强度系数

        public double m_dbFatigueExtendE;         // 疲劳延性系数
        public double m_dbFatigueIntensityC;      // 疲劳强度系数   

        public double m_dbFatigueExtendC;         // 疲劳延性系数   
        public double m_dbLoopIndurateE;          // 循环硬化指数   

        public double m_dbGapSpringE;             // 间隙弹簧刚度（拉伸时）
        #endregion

        #region 构造函数

        static MaterialInfo()
        {
            SelfDefine = ObdeVio.MultiLanguage.GetText(1622);
        }
        #endregion

    }
}
