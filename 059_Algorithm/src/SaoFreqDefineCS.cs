/*
 * Holds integer codes for sweep type (linear 0, log 1) and sweep direction, plus size limits for
 * calculation blocks and speed steps.
 */
namespace Algorithm
{
    public class SaoFreqDefineCS
    {
        public SaoFreqDefineCS() {  }
        public const int LINE_SWEP_TYPE = 0;
        public const int LOG_SWEP_TYPE = 1;
        public const int POSITIVE_SWEP_DIR = 0;
        public const int RESERVE_SWEP_DIR = 1;
        public const int POSITIVERESERVE_SWEP_DIR = 2;
            
        public const int MAX_PER_CALC_BLOCK = 2048;
        public const int MAX_SPEED_STEP_COUNT = 15;
    };
}
