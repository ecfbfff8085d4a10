/*
 * Named Int32 codes for measurement surfaces and paths. 0 marks an unknown value, and 1 to 18 are
 * distinct kinds, the last marked by its comment as continuous measurement data. The class holds
 * only constants and is internal to its assembly, so code elsewhere in that assembly compares
 * stored integers against these names.
 */
using System;
namespace Algorithm
{
    class SurfaceOrPath
    {
        public const Int32 UNKNOWN = 0;
        public const Int32 SURFACEORPATH_HEMISHERE = 1;
        public const Int32 SURFACEORPATH_QUARTER = 2;
        public const Int32 SURFACEORPATH_HEXAHEDRON_ONE = 3;
        public const Int32 SURFACEORPATH_HEXAHEDRON_TWO = 4;
        public const Int32 SURFACEORPATH_HEXAHEDRON_THREE = 5;
        public const Int32 SURFACEORPATH_COAXIAL_PATH = 6;
        public const Int32 SURFACEORPATH_HEXAHEDRON_PATH = 7;
        public const Int32 SURFACEORPATH_SPHERE = 8;
        public const Int32 SURFACEORPATH_HEMISHERE_ANECHOIC = 9;
        public const Int32 SURFACEORPATH_COAXIAL_PATH_ANECHOIC = 10;
        public const Int32 SURFACEORPATH_COAXIAL_PATH_ANECHOIC_HALF = 11;
        public const Int32 SURFACEORPATH_MERIDIONAL_ANECHOIC = 12;
        public const Int32 SURFACEORPATH_MERIDIONAL_ANECHOIC_HALF = 13;
        public const Int32 SURFACEORPATH_SPIRALITY_ANECHOIC = 14;
        public const Int32 SURFACEORPATH_SPIRALITY_ANECHOIC_HALF = 15;
        public const Int32 SURFACEORPATH_HEXAHEDRON_SI = 16;
        public const Int32 SURFACEORPATH_DODE = 17;
        public const Int32 SURFACEORPATH_CONTINOUS = 18;          //连续测量数据
    }
}
