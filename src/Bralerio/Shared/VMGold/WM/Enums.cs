namespace Bralerio.Shared.VMGold.WM
{
    public enum DateDiffType
    {
        Year = 1,
        Month = 2
    }

    /// <summary>
    /// Product groups, stored as ProdGrouID.
    /// </summary>
    public enum ProductCategory : byte
    {
        PensionContri = 1,
        PensionWithdraw = 2
    }

    /// <summary>
    /// The date that a policy cash-flow rule counts its years from.
    /// </summary>
    public enum ExpBenifitIncomeYearOf
    {
        CommDate = 1,
        DOB = 2,
        PolicyTerm = 3,
        TermPre = 4,
        TermPost = 5,
        PPt = 6,
        PPTPre = 7,
        PPTPost = 8
    }

    /// <summary>
    /// The amount that a policy cash-flow rule takes its percentage of.
    /// </summary>
    public enum PolicyCashFlowRuleAmountExpected
    {
        SumAssured = 1,
        Premium = 2,
        AnnualizedPremium = 3,
        SumAssuredIncrease = 4,
        PremiumIncrease = 5
    }

    /// <summary>
    /// Investment categories, each with its own transaction table; also an ECS plan's category.
    /// </summary>
    public enum Category
    {
        FixedIncome = 1,
        LifeInsurance = 2,
        MutualFund = 3
    }

    /// <summary>
    /// Kinds of alert, each made from the items of its own table that fall due.
    /// </summary>
    public enum WMAlertTypes
    {
        ECSDebit = 1,
        PremiumDue = 2,
        FIMaturity = 3
    }

    public enum WMAlertStatus
    {
        Dismissed = 1
    }

    /// <summary>
    /// Kind of a fixed-income transaction row.
    /// </summary>
    public enum SITranType
    {
        Renewal = 1
    }

    public enum WMEditionType
    {
        Standard = 1
    }
}
