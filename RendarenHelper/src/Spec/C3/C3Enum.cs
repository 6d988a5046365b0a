namespace RendarenHelper.Spec.C3
{
    /// <summary>
    /// Names of the keys of SpecListening.C3_Table and C3_Table2; used through nameof.
    /// </summary>
    public enum C3Enum
    {
        C3_HeartBeatData,
        C3_DevDisposeData,
        C3_GroupDisposeData,
        C3_BasicInfo_PTTID,
        C3_BasicInfo,
        C3_FixedInfo,
        C3_DevCommGroupData,
        C3_DevGroupData,
        C3_DevDataItem
    }
}
