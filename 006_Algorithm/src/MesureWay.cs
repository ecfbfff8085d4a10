/*
 * Named Int32 codes for a measuring way: 0 marks an unknown way, and 1 to 5 are distinct values
 * under SP and SI prefixes.
 */
using System;
namespace Algorithm
{
    class MesureWay
    {
        public const Int32 UNKNOWN = 0;
        public const Int32 MESUREWAY_SP_PROJECT = 1;
        public const Int32 MESUREWAY_SP_EASY = 2;
        public const Int32 MESUREWAY_SP_PRECISION = 3;
        public const Int32 MESUREWAY_SI_DISCRETED = 4;
        public const Int32 MESUREWAY_SI_CONTINOUS = 5;


    }
}
