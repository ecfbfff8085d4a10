/*
 * Steps whose value chooses which view the main panel shows.
 */
namespace ViewControl
{
    public enum VibrationShockStep
    {
        ParamSetup = 0,
        Result = 1,
    }
}
