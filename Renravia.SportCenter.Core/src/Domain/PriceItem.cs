/*
 * Rate holds a pre-tax amount and a tax percent. Discount and Fee inherit both the amount and the
 * tax-inclusive total.
 */
using SmartStore.Core;

namespace Renravia.SportCenter.Domain
{
    public class Rate
    {
        public decimal amount { get; set; }
        /// <summary>
        /// A positive tax is added as a fraction of the amount: 100 at 7.5 gives 107.5. Zero or a
        /// negative percent returns the amount unchanged.
        /// </summary>
        public decimal amount_at
        {
            get
            {
                if (tax_percent > 0F)
                {
                    return amount + amount * ((decimal)tax_percent / 100);
                }
                else
                {
                    return amount;
                }
            }
        }
        public float tax_percent { get; set; }
    }

    public class Discount : Rate
    {
        public string discount_code { get; set; }
        public float discount_rate { get; set; }
        public string discount_reason { get; set; }
    }

    public class Fee : Rate
    {
        public string fee_code { get; set; }
        public string fee_remark { get; set; }
    }
}
