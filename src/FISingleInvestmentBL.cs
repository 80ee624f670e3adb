using System;
using System.Data;
using Bralerio.Shared.VMGold.WM;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.WM;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold.WM;


namespace Bralerio.AppServices.BusinessLogic.VMGold.WM
{
    /// <summary>
    /// Class which contains method to get fixed income investment rate
    /// </summary>
    public class FISingleInvestmentBL
    {
        #region Private Members
        /// <summary>
        /// Shared data library passed in by the caller; the DAL instances created here use it.
        /// </summary>
        private DataLib dataLibrary = null;
        #endregion

        #region Constructor
        public FISingleInvestmentBL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }
        #endregion

        #region Get Rate Method
        /// <summary>
        /// Gets the rate details such as Rate
        /// </summary>
        /// <param name="scheCode">Scheme Code</param>
        /// <param name="investmentDate">Investment Start Date</param>
        /// <returns>returns the data row</returns>
        public DataRow GetFISingleInvestmentRate(int scheCode,DateTime investmentDate)
        {
            IFISingleInvestment fisiDAL = null;
            try
            {
                fisiDAL = new FISingleInvestmentAccessDAL(dataLibrary);
                return fisiDAL.GetFISingleInvestmentRate(scheCode, investmentDate);
            }
            catch (Exception ex)
            {
                // "throw ex" resets the stack trace to this line, so the original failure point
                // inside the DAL is lost.
                throw ex;
            }
        }

        public DataRow GetFISinglePreMatuWithAmt(int scheCode, DateTime investmentDate, DateTime withdrawalDate)
        {
            IFISingleInvestment fisiDAL = null;
            try
            {
                fisiDAL = new FISingleInvestmentAccessDAL(dataLibrary);
                return fisiDAL.GetFISinglePreMatuWithAmt(scheCode, investmentDate, withdrawalDate); 
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Counts whole years or months between the dates and then uses the recurring-deposit
        /// formula. Only "Y" and "M" frequencies set a term; any other frequency leaves term 0 and
        /// returns 0. termUnit is ignored, and the frequency doubles as the term unit.
        /// </summary>
        public double GetCurrentRDMaturityValue(DateTime rdStartDate, DateTime rdEndDate, double installmentValue, string installmentFreq, double interestRate, string termUnit, string compoundingMode)
        {
            CommonFunctionsBL commonFunctionBL = null;
            int term = 0;
            double maturityValue = 0;
            string termUnitType = "";

            try
            {
                commonFunctionBL = new CommonFunctionsBL(dataLibrary);                
                
                if (installmentFreq == "Y")
                {
                    // Year and month counts come from CommonFunctionsBL.DateDiff, so any rounding
                    // of partial periods follows that method.
                    term = commonFunctionBL.DateDiff(DateDiffType.Year, rdStartDate, rdEndDate);                
                    termUnitType = installmentFreq;
                }
                else if (installmentFreq == "M")
                {
                    term = commonFunctionBL.DateDiff(DateDiffType.Month, rdStartDate, rdEndDate);
                    termUnitType = installmentFreq;
                }

                maturityValue = GetRDMaturityValue(installmentValue, installmentFreq, interestRate, term, termUnitType, compoundingMode);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                commonFunctionBL = null;
            }
            return maturityValue;
        }

        /// <summary>
        /// Compound interest, P * (1 + r/(n*100))^(n*term), with n = 4, 2 or 1 for Q, H or Y.
        /// Example: 10000 at 8% quarterly for 1 year gives 10000 * 1.02^4 ≈ 10824.32. Only termUnit
        /// "Y" is handled; anything else returns 0. An unknown mode leaves basic and compTerm at
        /// 0, and 0^0 is 1, so the result is P.
        /// </summary>
        public double GetMaturityValue(double principalValue, double interestRate, int term, string termUnit, string compoundingMode)
        {
            double maturityValue = 0;
            double compTerm = 0;
            double basic = 0;
            
            try
            {
                if (termUnit == "Y")
                {
                    if (compoundingMode == "Q")
                    {
                        compTerm = term * 4;
                        basic = 1 + interestRate / (4 * 100);
                    }
                    else if (compoundingMode == "H")
                    {
                        compTerm = term * 2;
                        basic = 1 + interestRate / (2 * 100);
                    }
                    else if (compoundingMode == "Y")
                    {
                        compTerm = term;
                        basic = 1 + interestRate / (1 * 100);
                    }

                    maturityValue = principalValue * Math.Pow(basic, compTerm);                    
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return maturityValue;
        }

        /// <summary>
        /// Adds up the value of each instalment period. compTerm is the number of months per
        /// compounding period (1/3/6/12), and basic is the growth factor per compounding period.
        /// The loop walks "months" instalment periods, which are true months only for monthly
        /// instalments.
        /// </summary>
        public double GetRDMaturityValue(double installmentValue, string installmentFreq, double interestRate, int term, string termUnit, string compoundingMode)
        {
            double maturityValue = 0;
            double compTerm = 0;
            double basic = 0;
            double time = 0;            
            int months = 0;

            try
            {
                if (termUnit == "Y" || termUnit == "M")
                {
                    if (compoundingMode == "M")
                    {
                        compTerm = 1;
                        basic = 1 + interestRate / (12 * 100);
                    }
                    else if (compoundingMode == "Q")
                    {
                        compTerm = 3;
                        basic = 1 + interestRate / (4 * 100);
                    }
                    else if (compoundingMode == "H")
                    {
                        compTerm = 6;
                        basic = 1 + interestRate / (2 * 100);
                    }
                    else if (compoundingMode == "Y")
                    {
                        compTerm = 12;
                        basic = 1 + interestRate / (1 * 100);
                    }
                }

                // "months" is really the instalment count: Y gives term, H gives term*2, Q gives
                // term*4. Only term unit "Y" sets it for non-monthly frequencies; otherwise it
                // stays 0 and the result is 0.
                if (installmentFreq == "M")
                {
                    if (termUnit == "Y")
                    {
                        months = term * 12;
                    }
                    if (termUnit == "M")
                    {
                        months = term;
                    }
                }
                else if (installmentFreq == "Y")
                {
                    if (termUnit == "Y")
                    {
                        months = term;
                    }
                }
                else if (installmentFreq == "H")
                {
                    if (termUnit == "Y")
                    {
                        months = term * 2;
                    }
                }
                else if (installmentFreq == "Q")
                {
                    if (termUnit == "Y")
                    {
                        months = term * 4;
                    }
                }

                // At every compTerm-th period, the compTerm instalments of that block are
                // compounded for the remaining periods, and the compTerm-1 plain instalments
                // already added are taken away. All other periods add the instalment flat.
                // Example: monthly 1000, 12% quarterly, 3 months: 1000 + 1000 + (3000*1.03^(1+1-1)
                // - 2000) = 3090.
                for (int noOfMonths = 1; noOfMonths <= months; noOfMonths++)
                {
                    // IEEERemainder with compTerm 0 returns NaN, so an unknown compounding mode
                    // never matches and the result is just instalment times months.
                    if (Math.IEEERemainder(noOfMonths, compTerm) == 0)
                    {
                        // months / compTerm is double division, since compTerm is a double; with
                        // an int divisor it would truncate.
                        time = installmentValue * compTerm * Math.Pow(basic, (months / compTerm + 1 - noOfMonths / compTerm));
                        time = time - (installmentValue * (compTerm - 1));
                        maturityValue += time;                        
                    }
                    else
                    {
                        maturityValue += installmentValue;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return maturityValue;
        }

        /// <summary>
        /// Total paid in, instaAmt times the number of deposit periods between the dates, as
        /// counted by the DAL.
        /// </summary>
        public double GetRDInvestmentValue(DateTime rdStartDate, DateTime rdEndDate, int instaAmt, string depoFreq)
        {
            int diffrence = 0;
            double investmentValue = 0;
            CommonFunctionsAccessDAL commonFunctionAccessDAL = null;

            try
            {
                commonFunctionAccessDAL = new CommonFunctionsAccessDAL(dataLibrary);
                // The period count comes back through the ref parameter; how depoFreq maps to a
                // unit is decided by the DAL.
                commonFunctionAccessDAL.GetDateDiffrence(depoFreq, rdStartDate, rdEndDate, ref diffrence);

                investmentValue = instaAmt * diffrence;
                
                return investmentValue;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        #endregion

        #region  GetFixedIncomeTransactionRow
        /// <summary>
        /// Gets Matured investment Row to have an update
        /// </summary>
        /// <param name="inveTranID">
        /// Value of Investment tranaction id
        /// </param>
        /// <returns>
        /// Returns Schemecode, MaturityCheque No, MaturityCheque Date,
        /// Maturity Instructions, Matured data row
        /// </returns>
        public DataRow GetFixedIncomeTransactionRow(object inveTranID)
        {
            IFISingleInvestment fixedIncomeTranDAL = null;

            try
            {
                // May return null for SQL Server and Oracle, which would then throw
                // NullReferenceException on the next line.
                fixedIncomeTranDAL = CreateFixedIncomeDALInstance();
                return fixedIncomeTranDAL.GetFixedIncomeTransactionRow(inveTranID);
            }
            catch
            {
                throw;
            }
            finally
            {
                fixedIncomeTranDAL = null;
            }
            
        }
        #endregion   

        #region SaveFixedIncomeTransaction
        /// <summary>
        /// Saves Fixed Income Renewal details (Archive rows and insert new row)
        /// </summary>
        /// <param name="fixedIncomeRow">
        /// Fixed Income datarow to save
        /// </param>
        /// <param name="investmentID">
        /// InvestId to archive
        /// </param>
        /// <param name="transaction">
        /// local transaction object to be passed to the data base 
        /// for the current operation
        /// </param>
        /// <returns>
        /// Returns true if data is successfully saved, else false
        /// </returns>
        public bool SaveFixedIncomeTransaction(DataRow fixedIncomeRow, int investmentID, IDbTransaction transaction, SITranType siTranType, int modiBy, bool isUpdateECSStatus)
        {
            IFISingleInvestment fixedIncomeTranDAL = null;

            try
            {
                fixedIncomeTranDAL = CreateFixedIncomeDALInstance();
                // The caller's transaction is passed through, so commit or rollback stays with the
                // caller; this method neither opens nor closes it.
                return fixedIncomeTranDAL.SaveFixedIncomeTransaction(fixedIncomeRow, investmentID, transaction, siTranType, modiBy, isUpdateECSStatus);
            }
            catch
            {
                throw;
            }
            finally
            {
                fixedIncomeTranDAL = null;
            }
        }
        #endregion

        #region CreateFixedIncomeDALInstance
        /// <summary>
        /// Creates instance of Fixed Income DAL class
        /// </summary>
        /// <returns>
        /// Returns instance of fixed Income DAL class
        /// </returns>
        private IFISingleInvestment CreateFixedIncomeDALInstance()
        {
            // Factory on the configured database type. Only Access has an implementation; every
            // other type returns null.
            try
            {
                switch (dataLibrary.Database)
                {
                    case DatabaseType.SqlServer:
                        break;                    

                    case DatabaseType.Oracle:
                        break;

                    case DatabaseType.Access:
                        return new FISingleInvestmentAccessDAL(dataLibrary);
                }
                return null;
            }
            catch
            {
                throw;
            }
        }
        #endregion  
    }
}
