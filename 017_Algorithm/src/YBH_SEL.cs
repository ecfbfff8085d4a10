/*
 * Holds twelve on/off selection flags and converts them to and from a single int in which bit 0 is
 * m_bE1 and bit 11 is m_Estimate, following the field order. New instances start with the first
 * six flags on, m_Diagonal following YBHFileHelper.isForPCB and the rest off. IsSameParam compares
 * all twelve flags, and Clone gives an independent copy. SetIntValue and GetIntValue use the same
 * bit order, so a value written by one is read back unchanged by the other.
 */
#region 引用
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
#endregion

namespace Algorithm
{
    public class YBH_SEL
    {
        public bool m_bE1;
        public bool m_bE2;
        public bool m_bQ1;
        public bool m_bQ2;
        public bool m_bTMax;
        public bool m_bAngle;
        public bool m_Diagonal;
        public bool m_S1;
        public bool m_S2;
        public bool m_S3;
        public bool m_S4;
        public bool m_Estimate;

        public YBH_SEL()
        {
            m_bE1 = true;
            m_bE2 = true;
            m_bQ1 = true;
            m_bQ2 = true;
            m_bTMax = true;
            m_bAngle = true;
            // m_Diagonal is the only default that depends on outside state, read from the static
            // flag at construction time.
            if (YBHFileHelper.isForPCB)
            {
                m_Diagonal = true;
            }
            else
            {
                m_Diagonal = false;
            }
            m_S1 = false;
            m_S2 = false;
            m_S3 = false;
            m_S4 = false;
            m_Estimate = false;
        }

        public bool IsSameParam(YBH_SEL param)
        {
            // Any single differing flag makes the selections unequal; param must not be null.
            if (m_bE1 != param.m_bE1)
                return false;
            if (m_bE2 != param.m_bE2)
                return false;
            if (m_bQ1 != param.m_bQ1)
                return false;
            if (m_bQ2 != param.m_bQ2)
                return false;
            if (m_bTMax != param.m_bTMax)
                return false;
            if (m_bAngle != param.m_bAngle)
                return false;
            if (m_Diagonal != param.m_Diagonal)
                return false;
            if (m_S1 != param.m_S1)
                return false;
            if (m_S2 != param.m_S2)
                return false;
            if (m_S3 != param.m_S3)
                return false;
            if (m_S4 != param.m_S4)
                return false;
            if (m_Estimate != param.m_Estimate)
                return false;
            return true;
        }

        public YBH_SEL Clone()
        {
            // A memberwise copy is fully independent here because every field is a bool.
            return this.MemberwiseClone() as YBH_SEL;
        }

        public void SetIntValue(int value)
        {
            int[] intArr1 = new int[1];
            intArr1[0] = value;
            // A BitArray built from an int maps bit k of value to index k, least significant
            // first; for example, value 65 sets m_bE1 (bit 0) and m_Diagonal (bit 6) and clears
            // the other ten. Bits 12 and above are ignored.
            BitArray ReceiveDirectionArr = new BitArray(intArr1);
            int k = 0;
            m_bE1 = ReceiveDirectionArr.Get(k++);
            m_bE2 = ReceiveDirectionArr.Get(k++);
            m_bQ1 = ReceiveDirectionArr.Get(k++);
            m_bQ2 = ReceiveDirectionArr.Get(k++);
            m_bTMax = ReceiveDirectionArr.Get(k++);
            m_bAngle = ReceiveDirectionArr.Get(k++);
            m_Diagonal = ReceiveDirectionArr.Get(k++);
            m_S1 = ReceiveDirectionArr.Get(k++);
            m_S2 = ReceiveDirectionArr.Get(k++);
            m_S3 = ReceiveDirectionArr.Get(k++);
            m_S4 = ReceiveDirectionArr.Get(k++);
            m_Estimate = ReceiveDirectionArr.Get(k++);
        }

        public int GetIntValue()
        {
            int[] intArray = new int[1];
            // This order must match the read order in SetIntValue, or values will not round-trip.
            bool[] boolValues =
            {
              m_bE1,
              m_bE2,
              m_bQ1,
              m_bQ2,
              m_bTMax,
              m_bAngle,
              m_Diagonal,
              m_S1,
              m_S2,
              m_S3,
              m_S4,
              m_Estimate
            };
            BitArray b = new BitArray(boolValues);
            Type eType = b.GetType();
            // Gets the BitArray's backing storage by reading its non-public m_array field through
            // reflection, so this depends on that private field name existing in the runtime.
            System.Reflection.FieldInfo eFieldInfo = eType.GetField("m_array", BindingFlags.NonPublic | BindingFlags.Instance);
            ICollection c = eFieldInfo.GetValue(b) as ICollection;
            // Only the first element is used, and it holds all twelve bits; with the defaults and
            // isForPCB false, bits 0 to 5 are set and the result is 1+2+4+8+16+32 = 63.
            foreach (var i in c)
            {
                intArray[0] = (int)i;
                break;
            }
            return intArray[0];
        }
    }
}
