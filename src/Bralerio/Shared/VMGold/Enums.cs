namespace Bralerio.Shared.VMGold
{
    /// <summary>
    /// State of a row that a business class builds for the caller to save.
    /// </summary>
    public enum RowStatus : byte
    {
        New = 1
    }

    /// <summary>
    /// Add-ons that need a licence row of their own.
    /// </summary>
    public enum AddonLicenseType
    {
        WebVersion = 1
    }
}
