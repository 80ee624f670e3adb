/*
 * Turns life-policy data into dated cash flows and premium dates. GetCashFlowTable reads product
 * cash-flow rules from the access layer and expands each rule into rounded inflow rows, using
 * GetInflowDate for the dates and GetInflowAmount for the amounts. The mode helpers map the codes
 * Y, H, Q, M and S to a month step and a yearly count, which the amount, date and month-string
 * methods all use. CreateDALInstance builds the cached access object only for the MsAccess2003
 * database type. GetPolicyFundValues, LifePolicyMasterDataGet and GetAllPolicies instead create
 * their own access object on each call.
 */
using System;
using System.Data;
using Bralerio.Shared.VMGold.WM;
using Bralerio.Shared.VMGold;
namespace Bralerio.AppServices.BusinessLogic.VMGold.WM
{
	public class PolicyCommonLibBL
	{
		Bralerio.Shared.DataAccess.DataLib dataLibrary = null;
        Bralerio.AppServices.DataAccess.IDAL.VMGold.WM.IPolicyCommonLibDAL ipolicyCommonLibDAL = null;
        public PolicyCommonLibBL(Bralerio.Shared.DataAccess.DataLib dataLib)
		{
			dataLibrary = dataLib;
		}

		/// <summary>
		/// Returns at once when the object already exists; for any database type other than
		/// MsAccess2003 no object is assigned and the field remains null.
		/// </summary>
		private void CreateDALInstance()
		{
			try
			{
				if (ipolicyCommonLibDAL != null)
					return;

                Bralerio.Shared.DataAccess.DatabaseType dbType = dataLibrary.Database;

                switch (dbType)
				{
					case Bralerio.Shared.DataAccess.DatabaseType.MsAccess2003:
                       ipolicyCommonLibDAL = new Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM.PolicyCommonLibAccessDAL(dataLibrary);
						break;
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Returns null, not an empty table, when the access layer gives no rules, because the
		/// result table is only created inside the branch. The parameters CommDate, DOB, Term, PPT,
		/// SumAssured, Premium and Mode are read only when rules exist.
		/// </summary>
		public DataTable GetCashFlowTable(Bralerio.Shared.DBParameters parameters) 
		{
			DataTable dataTable = null;
			DataTable cashFlowTable = null;
			DataRow tempDataRow = null;
			int intIntervals = 0;
			int intAmtExpePerOf = 0;
			int intAmtExpePer = 0;
			int intReceYearFrom = 0;
			int intfromYearOf = 0;
			int intReceYearUpto = 0;
			int intReceYearUptoOf = 0;
			double dbInflAmout = 0.0;
            bool isCompnd = false;
			DateTime tempPrevInflowdate; 
			DateTime tempToInflowDate; 
			DateTime tempFromInflowDate; 
			DateTime tempCommDate; 
			DateTime tempDOB;
            int intProdID = 0 ;
            byte bytTerm=0;
            byte bytPPT=0;
            double dblSumAssured=0.0;
            double dblPremium= 0.0;
			string strMode = "";
			try
			{
				CreateDALInstance();
				dataTable = ipolicyCommonLibDAL.GetProductCashFlowRules(parameters);
				if (dataTable != null && dataTable.Rows.Count > 0) 
				{
                    tempCommDate = Convert.ToDateTime(parameters.Item("CommDate").Value);
                    tempDOB = Convert.ToDateTime(parameters.Item("DOB").Value);

                    intProdID =Convert.ToInt32 (parameters.Item("ProdID").Value);

                    bytTerm=Convert.ToByte (parameters.Item("Term").Value);
                    bytPPT=Convert.ToByte (parameters.Item("PPT").Value);
                    dblSumAssured =Convert.ToDouble (parameters.Item("SumAssured").Value);
                    dblPremium =Convert.ToDouble (parameters.Item("Premium").Value);

                    strMode = parameters.Item("Mode").Value.ToString();
                    // Create Get CashFlow Table
					cashFlowTable = new DataTable();
					cashFlowTable.Columns.Add("CashFlowKey",typeof(long));
					cashFlowTable.Columns.Add("CashFlowDate",typeof(DateTime));
					cashFlowTable.Columns.Add("CashFlowAmou",typeof(double));
                    cashFlowTable.Columns.Add("CashFlowType");
                    cashFlowTable.Columns.Add("CashFlowDesc");
                    // Every generated row is marked with RowStatus.New.
                    cashFlowTable.Columns.Add("RowStatus",typeof(byte));

					foreach (DataRow row in dataTable.Rows)
					{ 
                        intReceYearFrom	 = Convert.ToInt16(row["AmouReceFromYear"]);
                        intfromYearOf	 = Convert.ToInt16(row["AmouReceFromYearOf"]);
						intReceYearUpto	 = Convert.ToInt16(row["AmouReceUptoYear"]);
						intReceYearUptoOf = Convert.ToInt16(row["AmouReceUptoYearOf"]);
						intIntervals	 = Convert.ToInt16(row["Intervals"]);
						intAmtExpePerOf	 = Convert.ToInt16(row["AmtExpePerof"]);
						intAmtExpePer	 = Convert.ToInt16(row["AmtExpePer"]);
						isCompnd = Convert.ToBoolean(row["IsComp"]);
                        // Both ends of the rule's range go through the same function, each with
                        // its reference-point value first and its year offset second.
                        tempToInflowDate = GetInflowDate(intReceYearUptoOf,intReceYearUpto,tempCommDate,tempDOB,bytTerm,bytPPT);
						tempFromInflowDate = GetInflowDate(intfromYearOf,intReceYearFrom,tempCommDate,tempDOB,bytTerm,bytPPT);
						tempPrevInflowdate = tempFromInflowDate;
						// The loop runs (to year minus from year plus one) times and advances the
						// date by Intervals years on each pass; dates past the end are skipped but
						// the loop still finishes. Example: from year Y, to Y+10, Intervals 5
						// gives rows at Y, Y+5 and Y+10. If the end year is before the start year
						// there are no passes, and with Intervals 0 the same date is added once
						// per pass.
						for(int intIndex =0 ; intIndex<= tempToInflowDate.Year - tempFromInflowDate.Year ; intIndex ++)
						{						
							if(tempPrevInflowdate <= tempToInflowDate) 
							{
								tempDataRow  = cashFlowTable.NewRow();
                                dbInflAmout = GetInflowAmount(tempPrevInflowdate, intAmtExpePerOf, intAmtExpePer, tempCommDate, dblSumAssured, dblPremium, bytPPT, bytTerm, strMode, isCompnd);
                                tempDataRow["CashFlowDate"] = tempPrevInflowdate;
                                // Math.Round with no mode rounds midpoints to the nearest even
                                // number, so 2.5 becomes 2.
                                tempDataRow["CashFlowAmou"] = Math.Round(dbInflAmout);
                                tempDataRow["CashFlowType"] = row["CashFlowType"];
                                tempDataRow["CashFlowDesc"] = row["CashFlowDesc"]; 
								tempDataRow["RowStatus"] = Convert.ToByte(RowStatus.New);
								cashFlowTable.Rows.Add(tempDataRow);
							}
							tempPrevInflowdate = tempPrevInflowdate.AddYears(intIntervals);
						}
					}
				}
				return cashFlowTable ;
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Months between premiums: Y 12, H 6, Q 3, M 1. S and any unknown code give 0, which
		/// callers use to mean no further premium step.
		/// </summary>
		public int GetModeDiviFact(string premMode)
		{
			int divideFactor = 0;
			switch(premMode)
			{
				case "Y":
					divideFactor = 12;
					break;
				case "H":
					divideFactor = 6;
					break;
				case "Q":
					divideFactor = 3;
					break;
				case "M":
					divideFactor = 1;
					break;
				case "S":
					divideFactor = 0;
					break;					
			}
			return divideFactor;
		}

		/// <summary>
		/// Premiums per year: Y 1, H 2, Q 4, M 12. S and any unknown code give 0.
		/// </summary>
		public int GetModeMultFact(string premMode)
		{
			int multipFactor = 0; 
			switch(premMode)
			{
				case "Y":
					multipFactor = 1;
					break;
				case "H":
					multipFactor = 2;
					break;
				case "Q":
					multipFactor = 4;
					break;
				case "M":
					multipFactor = 12;
					break;
				case "S":
					multipFactor = 0;
					break;					
			}
			return multipFactor;
		}

        /// <summary>
        /// The first parameter selects the reference point and the second is the year offset. The
        /// caller passes its "YearOf" and "Year" values into these two slots. An unmatched
        /// reference value falls back to the current date and time.
        /// </summary>
        private DateTime GetInflowDate(int intYearof, int amouReceYear, DateTime commDate, DateTime DOB, byte Term, byte PPT)
        {
            DateTime inflowDate = DateTime.Now;
            switch (intYearof)
            {
                // For commencement year Y, Term 20 and offset 3: CommDate gives Y+3, PolicyTerm
                // gives Y+20 and ignores the offset, TermPre gives Y+17 and TermPost gives Y+23.
                // The PPT cases work the same way with PPT in place of Term.
                case ((int)ExpBenifitIncomeYearOf.CommDate):
                    inflowDate = commDate.AddYears(amouReceYear); 
                    break;
                case ((int)ExpBenifitIncomeYearOf.DOB):
                    inflowDate = DOB.AddYears(amouReceYear); 
                    break;
                case ((int)ExpBenifitIncomeYearOf.PolicyTerm):
                    inflowDate = commDate.AddYears(Term);
                    break;
                case ((int)ExpBenifitIncomeYearOf.TermPre):
                    inflowDate = commDate.AddYears(Term - amouReceYear);
                    break;
                case ((int)ExpBenifitIncomeYearOf.TermPost):
                    inflowDate = commDate.AddYears(Term + amouReceYear);
                    break;
                case ((int)ExpBenifitIncomeYearOf.PPt):
                    inflowDate = commDate.AddYears(PPT);
                    break;
                case ((int)ExpBenifitIncomeYearOf.PPTPre):
                    inflowDate = commDate.AddYears(PPT - amouReceYear);
                    break;
                case ((int)ExpBenifitIncomeYearOf.PPTPost):
                    inflowDate = commDate.AddYears(PPT + amouReceYear);
                    break;
            }
            return inflowDate;
        }
        public DateTime GetPremEndDate(DateTime commDate, int PremTerm)
        {
            try
            {
                // Adding 12 * PremTerm months gives the commencement date moved on by PremTerm
                // whole years.
                DateTime endDate = commDate.AddMonths(12 * PremTerm);
                return endDate;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Percentages arrive as whole numbers and are applied as AmtExpePer * 0.01. An ExpecAmtOf
        /// value that no case matches returns 0.
        /// </summary>
        private double GetInflowAmount(DateTime inflowDate, int ExpecAmtOf, int AmtExpePer, DateTime CommDate, double SumAssured, double Premium, byte PPT, byte Term, string Mode, bool IsComp)
        {
            double tempTotalPremium = 0, returnValue = 0;
            DateTime tempPremDate = CommDate;
            DateTime tempPremEndDate, tempToInflowDate;
            switch (ExpecAmtOf)
            {
                case ((int)PolicyCashFlowRuleAmountExpected.SumAssured):
                    // For example, a sum assured of 500000 at 10 gives 50000.
                    returnValue = SumAssured *(AmtExpePer * 0.01);
                    break;
                case ((int)PolicyCashFlowRuleAmountExpected.Premium):
                    // Totals the premiums paid from the commencement date up to the earlier of the
                    // inflow date and the premium end date. Example: mode Q, PPT 1, premium 1000,
                    // inflow after the end date: premiums at 0, 3, 6 and 9 months are counted and
                    // the 12-month step is not before the end, so the total is 4000.
                    tempPremEndDate = GetPremEndDate(CommDate, PPT);
                    if (inflowDate > tempPremEndDate)
                        tempToInflowDate = tempPremEndDate;
                    else
                        tempToInflowDate = inflowDate;
                    // The do-while always counts at least one premium. With mode S the step is 0
                    // months, so the single premium is the only one counted.
                    do
                    {
                        tempTotalPremium = tempTotalPremium + Premium;
                        tempPremDate = tempPremDate.AddMonths(GetModeDiviFact(Mode));
                    }
                    while (GetModeDiviFact(Mode) > 0 && tempPremDate < tempToInflowDate);
                    returnValue = tempTotalPremium * (AmtExpePer * 0.01);
                    break;
                case ((int)PolicyCashFlowRuleAmountExpected.AnnualizedPremium):
                    // Yearly premium count times premium; H mode with a premium of 5000 gives
                    // 10000 before the percentage is applied.
                    returnValue = GetModeMultFact(Mode) * Premium * (AmtExpePer * 0.01);
                    break;
                case ((int)PolicyCashFlowRuleAmountExpected.SumAssuredIncrease):
                    // Simple growth multiplies the yearly increase by the calendar-year
                    // difference: 100000 at 5 over 3 years gives 15000. The compound branch gives
                    // 100000 * 1.05^3 - 100000 = 15762.5.
                    if (IsComp == false)
                    {
                        returnValue = SumAssured * (AmtExpePer * 0.01);
                        returnValue = returnValue * (inflowDate.Year - CommDate.Year);
                    }
                    else
                    {
                        returnValue = SumAssured * (Math.Pow(1 + (AmtExpePer * 0.01), inflowDate.Year - CommDate.Year))
                            - SumAssured;
                    }
                    break;
                case ((int)PolicyCashFlowRuleAmountExpected.PremiumIncrease):
                    // The simple branch adds one annual premium to the invested total for each
                    // year that starts before the PPT end. Each year it adds the percentage of the
                    // invested total to the result. Example: annual premium 1000, PPT 2, 10,
                    // inflow three years after commencement: the passes add 100, 200 and 200,
                    // giving 500.
                    double tempTotalInvestedPremium = 0;
                    returnValue = 0;
                    tempPremEndDate = CommDate.AddYears(PPT);
                    tempToInflowDate = inflowDate;
                    tempPremDate = CommDate;
                    tempTotalPremium = GetModeMultFact(Mode) * Premium;
                    if (IsComp == false)
                    {
                        do
                        {
                            if (tempPremDate < tempPremEndDate)
                            {
                                tempTotalInvestedPremium += tempTotalPremium;
                            }
                            returnValue = returnValue + (tempTotalInvestedPremium * (AmtExpePer * 0.01));
                            tempPremDate = tempPremDate.AddYears(1);
                        }
                        while (tempPremDate < tempToInflowDate);
                    }
                    else
                    {
                        double tempPower = 0.0;
                        int tempDiffYears = 0;
                        // The compound branch counts n as the calendar-year difference plus one
                        // and returns P * ((1 + r)^n - 1) / r - P * n. With P 1000, r 0.1 and n 2
                        // this gives 2100 - 2000 = 100.
                        tempDiffYears = inflowDate.Year - CommDate.Year+1;
                        tempPower = Math.Pow(1 + (AmtExpePer * 0.01), tempDiffYears);
                        returnValue = tempTotalPremium * ((tempPower - 1) / (AmtExpePer * 0.01)) - tempTotalPremium * tempDiffYears;
                    }
                    break;
            }
            return returnValue;
        }

        public bool IsPremDepoOrRecordUpdated(int PoliKey)
        {
            // Calls CreateDALInstance without a try block, so exceptions simply propagate.
            CreateDALInstance();
            return ipolicyCommonLibDAL.IsPremDepoOrRecordUpdated(PoliKey);
        }
        /// <summary>
        /// Returns the premium end date moved back by one premium interval, with the time removed.
        /// For example, mode Q and a 10-year term give commencement plus 10 years minus 3 months.
        /// Single-premium mode returns the commencement date itself.
        /// </summary>
        public DateTime GetLastPremPayDate(DateTime commDate, string premMode, int premTerm)
        {
            DateTime endPremDate;
            try
            {
                if (premMode != "S")
                {
                    int divFact = GetModeDiviFact(premMode);
                    endPremDate = GetPremEndDate(commDate, premTerm);
                    endPremDate = endPremDate.AddMonths(-divFact).Date;
                }
                else
                {
                    endPremDate = commDate.Date;
                }
            }
            catch
            {
                throw;
            }
            return endPremDate;
        }
        public DateTime FUPDateAdvance(DateTime commDate, DateTime dueDate, DateTime premEndDate, string premMode, int premAdjusted)
        {
            try
            {
                DateTime fupDate;
                int divFact = GetModeDiviFact(premMode);
                fupDate = dueDate;
                // Moves the due date by the mode's month step times premAdjusted: H with 3
                // adjusted premiums adds 18 months. Mode S adds nothing, and a negative count
                // moves the date back.
                fupDate = fupDate.AddMonths(divFact * premAdjusted);
                return fupDate;
            }
            catch
            {
                throw;
            }
        }
        public void SaveNextPremiumDate(object fupDate, object dueDate, int policyKey)
        {
            try
            {
                CreateDALInstance();
                // Both date arguments are typed object and are passed through unconverted.
                ipolicyCommonLibDAL.SaveNextPremiumDate(fupDate, dueDate, policyKey);
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// This method gets the NAV of specified fund from the quicken database and then
        /// saves the NAV into the Magic Gold database.		
        /// </summary>
        /// <param name="mdbFilePath">The full path of the Quicken Perdiem Mode Access mdb file (including 
        /// the .mdb).
        /// </param>
        /// <param name="fundID">The Fund ID for which NAV is to be downloaded and updated.
        /// </param>
        /// <param name="transactio">The transaction under which this operation is to be 
        /// performed
        /// </param>
        /// <returns>
        /// True if NAV was successfully updated, false otherwise
        /// </returns>
        public bool TransferLIFundNAVToWMagicDB(string mdbFilePath, int fundID, IDbTransaction transactio)
        {
            try
            {
                CreateDALInstance();
                return ipolicyCommonLibDAL.TransferLIFundNAVToWMagicDB(mdbFilePath, fundID, transactio);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Builds a 12-character string with '*' in each month position where a premium falls and a
        /// space elsewhere. Example: Q with a January commencement marks months 1, 4, 7 and 10,
        /// giving "*  *  *  *  ".
        /// </summary>
        public string GetPremMonthString(DateTime commDate, string Mode)
        {
            string lstrPremMonth = "";
            try
            {
                DateTime lsptrPremDate;
                // Thirteen slots so a month number 1 to 12 can be used directly as the index; slot
                // 0 is never read.
                string[] lsptrMonths = { " ", " ", " ", " ", " ", " ", " ", " ", " ", " ", " ", " ", " " };
                lsptrPremDate = commDate;
                // The loop steps once per yearly premium; for S the count is 0, so no month is
                // marked and the result is twelve spaces. For Y the single step of 12 months lands
                // back on the commencement month.
                int lintPremMultFact = GetModeMultFact(Mode);
                for (int lIntIndex = 1; lIntIndex <= lintPremMultFact; lIntIndex++)
                {
                    lsptrPremDate = lsptrPremDate.AddMonths(GetModeDiviFact(Mode));
                    lsptrMonths[lsptrPremDate.Month] = "*";
                }
                for (int lIntIndex = 1; lIntIndex <= 12; lIntIndex++)
                {
                    lstrPremMonth = lstrPremMonth + lsptrMonths[lIntIndex];
                }
            }
            catch
            {
                throw;
            }
            return lstrPremMonth;
        }
        public DataTable GetPolicyFundValues(object policyKey)
        {
            // This method creates its own access object on each call instead of using the cached
            // field, so it does not depend on the database-type check in CreateDALInstance.
            Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM.PolicyCommonLibAccessDAL accessDAL = new Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM.PolicyCommonLibAccessDAL(dataLibrary);
            return accessDAL.GetPolicyFundValues(policyKey);
        }
        public DataSet LifePolicyMasterDataGet(object parameters)
        {
            Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM.PolicyCommonLibAccessDAL accessDAL = new Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM.PolicyCommonLibAccessDAL(dataLibrary);
            try
            {
                return accessDAL.LifePolicyMasterDataGet(parameters);
            }
            catch
            {
                throw;
            }
        }
        public DataTable GetAllPolicies()
        {
            Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM.PolicyCommonLibAccessDAL accessDAL=null;
            try
            {
                // A new access object per call, as in LifePolicyMasterDataGet; the finally block
                // only clears the local reference.
                accessDAL = new Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM.PolicyCommonLibAccessDAL(dataLibrary);
                return accessDAL.GetAllPolicies();
            }
            catch
            {
                throw;
            }
            finally
            {
                accessDAL = null;
            }
        }
    }
}
