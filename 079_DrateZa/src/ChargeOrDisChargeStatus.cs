/*
 * Five states: none, or real or default saved-cycle-number views of charge or discharge sequences.
 */
namespace DrateZa
{
    public enum ChargeOrDisChargeStatus
    {
        Non,
        RealSaveCycleNumberViewOfChargeSequence,
        DefaultSaveCycleNumberViewOfChargeSequence,
        RealSaveCycleNumberViewOfDisChargeSequence,
        DefaultSaveCycleNumberViewOfDisChargeSequence
    }
}
