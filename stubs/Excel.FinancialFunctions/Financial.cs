// Stand-in for the ExcelFinancialFunctions package, which the package registry here does not serve:
// only the members this library calls, with Excel's sign convention, handed to the .NET runtime's
// Microsoft.VisualBasic.Financial.
using Microsoft.VisualBasic;

namespace Excel.FinancialFunctions
{
    /// <summary>
    /// When the payments fall due in each period.
    /// </summary>
    public enum PaymentDue
    {
        EndOfPeriod
    }

    public static class Financial
    {
        /// <summary>
        /// Present value of nper payments pmt at rate per period, with the future value fv.
        /// </summary>
        public static double Pv(double rate, double nper, double pmt, double fv, PaymentDue typ)
        {
            return Microsoft.VisualBasic.Financial.PV(rate, nper, pmt, fv, (DueDate)typ);
        }

        /// <summary>
        /// Payment per period that pays off the present value pv, leaving the future value fv.
        /// </summary>
        public static double Pmt(double rate, double nper, double pv, double fv, PaymentDue typ)
        {
            return Microsoft.VisualBasic.Financial.Pmt(rate, nper, pv, fv, (DueDate)typ);
        }
    }
}
