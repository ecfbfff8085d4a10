/*
 * Keeps one StableAlgParam set for a group of stable algorithms, reads and writes it under a
 * StableAlgParam XML child, and passes each parameter change on to every StableAlgorithm in the
 * group. New algorithms get a Clone of the group parameters, so later edits reach them only
 * through the setters, which update the group copy first and then forward the value. The GPS speed
 * and Rennelia queries read only the first StableAlgorithm. Every lookup filters m_Algorithms by
 * type, so other DHAlgorithm kinds in the list are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Algorithm;

namespace AnalysisStable
{
    public class StableGroup : Group
    {
        /// <summary>
        /// Group-level parameters: LoadGroup reads this copy, SaveGroup writes it, and Clone copies
        /// it; algorithms hold their own Clone, so setters must forward each change to keep them in
        /// step.
        /// </summary>
        StableAlgParam m_StableParam = new StableAlgParam();

        public StableGroup()
            : base()
        {
            this.m_GroupName = ObdeVio.MultiLanguage.GetText(6209);
            this.m_GroupType = 0; //运算组设为必须运算组，这类组可直接通过配置文件细化算法参数设置
        }

        public StableAlgorithm CreateStableAlgorithm()
        {
            StableAlgorithm stableAlg = new StableAlgorithm();
            // Assigns a Clone of the group parameters rather than the group's own field, before
            // base initialization runs.
            stableAlg.m_StableParam = this.m_StableParam.Clone();
            base.InitialAlgorithm(stableAlg);

            // Initialization happens before the algorithm joins m_Algorithms.
            base.AddAlgorithm(stableAlg);

            return stableAlg;
        }
        /// <summary>
        /// Type code 1 yields a new StableAlgorithm, which is also added to the group; any other
        /// value returns null and adds nothing.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm dhalg = null;
            if (t == 1)
            {
                dhalg = this.CreateStableAlgorithm();
            }
            return dhalg;
        }

        /// <summary>
        /// Removes every algorithm in the group through DeleteAllAlgorithm, not only
        /// StableAlgorithm instances.
        /// </summary>
        public void DeleteStableAlgorithm()
        {
            base.DeleteAllAlgorithm();
        }

        /// <summary>
        /// Hands the signal to each existing StableAlgorithm; the group stores nothing, so
        /// algorithms created later do not get it from here.
        /// </summary>
        public void SetSpeedChannel(Signal signal)
        {
            // When nothing matches, FindAll returns an empty list, so the loop below does no work.
            List<DHAlgorithm> stableAlgs = this.m_Algorithms.FindAll((DHAlgorithm F) =>
            {
                return F is StableAlgorithm;
            });
            if (stableAlgs != null && stableAlgs.Count > 0)
            {
                foreach (StableAlgorithm alg in stableAlgs)
                {
                    alg.SetSpeedSignal(signal);
                }
            }
        }

        /// <summary>
        /// 查找算法是否存在对走行机构信号是否内置，
        /// </summary>
        /// <returns></returns>
        public bool FindAlgRenneliaSignalInside()
        {
            List<DHAlgorithm> stableAlgs = this.m_Algorithms.FindAll((DHAlgorithm F) =>
                {
                    return F is StableAlgorithm;
                });
            if (stableAlgs == null || stableAlgs.Count <= 0)
            {
                return false;
            }
            // Starts true and can only turn false: with two algorithms, a single destination
            // signal in either one whose m_IsInside is false makes the result false, even if every
            // signal of the other is inside.
            bool bOK = true;

            foreach (StableAlgorithm stableAlg in stableAlgs)
            {
                StableAlgorithm alg = stableAlg;
                for (int i = 0; i < alg.DesSignals.Count; i++)
                {
                    StableSignal fz = alg.DesSignals[i] as StableSignal;
                    if (fz.GetStableAttri().m_IsInside == false)
                    {
                        bOK = false;
                        break;
                    }
                }
            }

            return bOK;

        }

        public void SetRenneliaSignalInside(bool bRenneliaInside)
        {
            if (bRenneliaInside)
            {
                return;
            }
            List<DHAlgorithm> stableAlgs = this.m_Algorithms.FindAll((DHAlgorithm F) =>
            {
                return F is StableAlgorithm;
            });
            if (stableAlgs == null || stableAlgs.Count <= 0)
            {
                return;
            }
            foreach (StableAlgorithm stableAlg in stableAlgs)
            {
                StableAlgorithm alg = stableAlg;
                alg.SetRenneliaSignalInside(bRenneliaInside);
                break;
            }
        }

        /// <summary>
        /// Reads the StableAlgParam child before handing the rest of the node to the base; when
        /// that child is absent the current parameters stay as they are.
        /// </summary>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            XmlNode stablenode = node.SelectSingleNode("StableAlgParam");
            if (stablenode != null)
            {
                this.m_StableParam.ReadAlgParam(stablenode);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
        public override void SaveGroup(XmlElement node)
        {
            // The child is created through OwnerDocument because an XmlElement can only be
            // appended within the document that created it; LoadGroup looks for this same child
            // name.
            XmlElement stablenode = node.OwnerDocument.CreateElement("StableAlgParam");
            this.m_StableParam.SaveAlgParam(stablenode);
            node.AppendChild(stablenode);

            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base builds the copy, then its parameters are replaced with a Clone so that it
            // does not hold the source group's parameter object.
            Group g = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            StableGroup stableGroup = g as StableGroup;
            stableGroup.m_StableParam = this.m_StableParam.Clone();
            return stableGroup;
        }

        /// <summary>
        /// 获取车型结构
        /// </summary>
        /// <returns></returns>
        public TRAIN_SORT GetTrainSort()
        {
            return this.m_StableParam.m_nTrainSort;
        }

        /// <summary>
        /// Each setter follows one pattern: store the value in the group parameters, which
        /// SaveGroup persists and new algorithms clone, then pass it to every existing
        /// StableAlgorithm.
        /// </summary>
        public void SetTrainSort(TRAIN_SORT sortTrain)
        {
            this.m_StableParam.m_nTrainSort = sortTrain;
            List<DHAlgorithm> stableAlgs = this.GetStableAlgorithms();
            if (stableAlgs != null && stableAlgs.Count > 0)
            {
                foreach (StableAlgorithm alg in stableAlgs)
                {
                    alg.SetTrainSort(sortTrain);
                }
            }
        }

        public float GetAxesWeight()
        {
            return this.m_StableParam.m_fltAxesWeight;
        }
        public void SetAxesWeight(float AxesWeight)
        {
            this.m_StableParam.m_fltAxesWeight = AxesWeight;
            List<DHAlgorithm> stableAlgs = this.GetStableAlgorithms();
            if (stableAlgs != null && stableAlgs.Count > 0)
            {
                foreach (StableAlgorithm alg in stableAlgs)
                {
                    alg.SetAxesWeight(AxesWeight);
                }
            }
        }

        public int GetMaxTestSpeed()
        {
            return this.m_StableParam.m_nMaxTestSpeed;
        }
        public void SetMaxTestSpeed(int maxTestSpeed)
        {
            this.m_StableParam.m_nMaxTestSpeed = maxTestSpeed;
            List<DHAlgorithm> stableAlgs = this.GetStableAlgorithms();
            if (stableAlgs != null && stableAlgs.Count > 0)
            {
                foreach (StableAlgorithm alg in stableAlgs)
                {
                    alg.SetMaxTestSpeed(maxTestSpeed);
                }
            }
        }

        public float GetWheelbase()
        {
            return this.m_StableParam.m_fltWheelbase;
        }
        public void SetWheelbase(float Wheelbase)
        {
            this.m_StableParam.m_fltWheelbase = Wheelbase;
            List<DHAlgorithm> stableAlgs = this.GetStableAlgorithms();
            if (stableAlgs != null && stableAlgs.Count > 0)
            {
                foreach (StableAlgorithm alg in stableAlgs)
                {
                    alg.SetWheelbase(Wheelbase);
                }
            }
        }

        public int GetSpeedLevel()
        {
            return this.m_StableParam.m_nSpeedLevel;
        }

        public void SetSpeedLevel(int SpeedLevel)
        {
            this.m_StableParam.m_nSpeedLevel = SpeedLevel;
            List<DHAlgorithm> stableAlgs = this.GetStableAlgorithms();
            if (stableAlgs != null && stableAlgs.Count > 0)
            {
                foreach (StableAlgorithm alg in stableAlgs)
                {
                    alg.SetSpeedLevel(SpeedLevel);
                }
            }
        }

        public AXES_STYLE GetAxesStyle()
        {
            return this.m_StableParam.m_nAxesStyle;
        }

        public void SetAxesStyle(AXES_STYLE AxesStyle)
        {
            this.m_StableParam.m_nAxesStyle = AxesStyle;
            List<DHAlgorithm> stableAlgs = this.GetStableAlgorithms();
            if (stableAlgs != null && stableAlgs.Count > 0)
            {
                foreach (StableAlgorithm alg in stableAlgs)
                {
                    alg.SetAxesStyle(AxesStyle);
                }
            }
        }


        public float GetWheelDiameter()
        {
            return this.m_StableParam.m_fltWheelDiameter;
        }
        /// <summary>
        /// Stores the diameter as float but forwards the original double, so the group copy can
        /// differ slightly; for example, 0.8400000001 is saved as about 0.84f.
        /// </summary>
        public void SetWheelDiameter(double dbWheelDiameter)
        {
            this.m_StableParam.m_fltWheelDiameter = (float)dbWheelDiameter;
            List<DHAlgorithm> stableAlgs = this.GetStableAlgorithms();
            if (stableAlgs != null && stableAlgs.Count > 0)
            {
                foreach (StableAlgorithm alg in stableAlgs)
                {
                    alg.SetWheelDiameter(dbWheelDiameter);
                }
            }
        }

        /// <summary>
        /// Returns the first StableAlgorithm's answer, or false when the group has none.
        /// </summary>
        public bool IsUseGpsSpeed()
        {
            bool bUseGpsSpeed = false;
            List<DHAlgorithm> stableAlgs = this.GetStableAlgorithms();
            if (stableAlgs != null && stableAlgs.Count > 0)
            {
                foreach (StableAlgorithm alg in stableAlgs)
                {
                    bUseGpsSpeed = alg.IsUseGpsSpeed();
                    break; 
                }
            }
            return bUseGpsSpeed;
        }

        /// <summary>
        /// When the group has no StableAlgorithm, the result is false and renneliaSignal is null;
        /// otherwise both come from the first one.
        /// </summary>
        public bool IsUseRennelia(out Signal renneliaSignal)
        {
            bool bIsRennelia = false;
            renneliaSignal = null;
            List<DHAlgorithm> stableAlgs = this.GetStableAlgorithms();
            if (stableAlgs != null && stableAlgs.Count > 0)
            {
                foreach (StableAlgorithm alg in stableAlgs)
                {
                    bIsRennelia = alg.IsUseRennelia(out renneliaSignal);
                    break;
                }
            }
            return bIsRennelia;
        }

        /// <summary>
        /// Shared type filter for the setters and queries; each call builds a new list.
        /// </summary>
        private List<DHAlgorithm> GetStableAlgorithms()
        {
            return this.m_Algorithms.FindAll((DHAlgorithm F) =>
            {
                return F is StableAlgorithm;
            });
        }
    }
}
