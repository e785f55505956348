/*
 * TotalPrice combines a base rate with lists of discounts and fees to produce pre-tax and
 * tax-inclusive totals.
 */
using System.Collections.Generic;
using System.Linq;
using SmartStore.Core;

namespace Renravia.SportCenter.Domain
{
    public class TotalPrice
    {
        /// <summary>
        /// The constructor leaves base_amount unset, so it must be assigned before either total is
        /// read.
        /// </summary>
        public TotalPrice()
        {
            discounts = new List<Discount>();
            fees = new List<Fee>();
        }
        public Rate base_amount { get; set; }
        public List<Discount> discounts { get; set; }
        public List<Fee> fees { get; set; }

        public decimal total_amount
        {
            get
            {
                // Both discounts and fees are subtracted from the base. A base of 150 with a 10
                // discount and a 5 fee gives 135, and total_amount_at applies the same rule to
                // tax-inclusive amounts.
                return base_amount.amount - (discounts.Sum(o => o.amount) + fees.Sum(o => o.amount));
            }
        }

        public decimal total_amount_at
        {
            get
            {
                return base_amount.amount_at - (discounts.Sum(o => o.amount_at) + fees.Sum(o => o.amount_at));
            }
        }
    }
}
