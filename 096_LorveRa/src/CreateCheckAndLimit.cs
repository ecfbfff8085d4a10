/*
 * Picks which sample-checking mode and sample-limit parameter objects to create, using two
 * hardware-control queries and one main-controller setting. Both factory methods test the same
 * three conditions in the same order: the grouping flag first, then the multi-hardware flag only
 * when grouping is off, then the instant-sample setting. Both public fields must be assigned
 * before either factory is called, because every call queries them again instead of caching
 * results.
 */
using LorveRa;
using Common; 

namespace LorveRa
{
    public class CreateCheckAndLimit
    {
        public AxDHHardWareLib.AxRenbeTo m_HardWareControl;
        public Common.IMainController m_MainController;

        /// <summary>
        /// Example: grouping off, multi-hardware on and instant allowed gives
        /// CheckSampleMode_MultiHardWareManage. With grouping on, the multi-hardware flag is never
        /// queried, and only the instant setting picks between the two group variants.
        /// </summary>
        public ICheckSampleMode CreateSampleMode()
        {

            if (!IsUsingGrouping())
            {
                if (IsMultiHardWareManage())
                {
                    if (m_MainController.IsUseGroupAllowInstantSample())
                    {
                        return new CheckSampleMode_MultiHardWareManage();
                    }
                    else
                    {
                        return new CheckSampleMode_MultiHardWareManage_Common_Group();
                    }
                }
                else
                {
                    return new CheckSampleMode_Common();
                }
            }
            else
            {
                if (m_MainController.IsUseGroupAllowInstantSample())
                {
                    return new CheckSampleMode_Common_Group_Instant();
                }
                else
                {
                    return new CheckSampleMode_Common_Group();
                }
            }
        }

        /// <summary>
        /// Uses the same three checks as CreateSampleMode. For example, grouping on with instant
        /// allowed gives LimitSampleParam_Common_Group_Instant, and grouping off without
        /// multi-hardware gives LimitSampleParam_Common.
        /// </summary>
        public ILimitSampleParam CreateLimitSampleParam()
        {
            if (!IsUsingGrouping())
            {
                if (IsMultiHardWareManage())
                {
                    if (m_MainController.IsUseGroupAllowInstantSample())
                    {
                        return new LimitSampleParam_MultiHardWareManage_Instant();
                    }
                    else
                    {
                        return new LimitSampleParam_MultiHardWareManage();
                    }
                }
                else
                {
                    return new LimitSampleParam_Common();
                }
            }
            else
            {
                if (m_MainController.IsUseGroupAllowInstantSample())
                {
                  return new LimitSampleParam_Common_Group_Instant();
                }
                else
                {
                    return new LimitSampleParam_Common_Group();
                }
            }
        }
        /// <summary>
        /// Only an out value of exactly 1 counts as multi-hardware; 0 or any other value gives
        /// false. The serial number out value is discarded.
        /// </summary>
        private bool IsMultiHardWareManage()
        {
            int isMulti;
            string sreialNumber;

            m_HardWareControl.IsMultiHardWareManage(out sreialNumber, out isMulti);

            if (isMulti == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Grouping counts as on only when GetUseTeam reports exactly 1.
        /// </summary>
        private bool IsUsingGrouping()
        {
            int isUsing;
            m_HardWareControl.GetUseTeam(out isUsing);

            if (isUsing == 1)
            {
                return true;
            }

            return false;
        }

    }
}
