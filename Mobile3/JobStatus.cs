/*
 * Job states with fixed integer values from 0 to 17; Creating, being 0, is the default.
 */
namespace Mobile3
{
    public enum JobStatus
    {
        Creating = 0,
        PreDictation = 1,
        InDictation = 2,
        PhoneSaved = 3,
        SpeakeasyCreated = 4,
        RaConvertPending = 5,
        RaConvertProcessing = 6,
        WaitingForTypist = 7,
        AssignedToTypist = 8,
        WaitingForProofreading = 9,
        AssignedToProofreader = 10,
        JcsPending = 11,
        JcsProcessing = 12,
        Complete = 13,
        Canceled = 14,
        Purged = 15,
        OnHold = 16,
        /// <summary>
        /// A member added after this one without its own number would get 18.
        /// </summary>
        FailedPreProcessing = 17
    }
}
