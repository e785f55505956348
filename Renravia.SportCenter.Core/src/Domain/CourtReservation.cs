/*
 * CourtReservation holds a reservation code, the courts and slots being played, and untyped
 * customer and address objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renravia.SportCenter.Domain
{
    public class CourtReservation
    {
        public CourtReservation()
        {
            court_play = new List<CourtAvailability>();
        }
        public string res_code { get; set; }

        public List<CourtAvailability> court_play { get; set; }

        /// <summary>
        /// The total is rebuilt on every read, and it is null when court_play is empty. It sums
        /// each slot's rate amount into base_amount, and sums each slot's tax as amount_at minus
        /// amount. It then expresses that tax as a percent of the base: slots of 100 at 10% and 50
        /// at 0% give a base of 150, tax of 10 and tax_percent of about 6.67.
        /// </summary>
        public TotalPrice total
        {
            get
            {
                if (court_play.Any())
                {
                    TotalPrice totals = new TotalPrice();
                    totals.base_amount = new Rate() { amount = 0M, tax_percent = 0 }; //tax part of each rate
                    var tax = 0M;
                    foreach (CourtAvailability c in court_play)
                    {
                        c.schedules.ForEach(sch =>
                        {
                            totals.base_amount.amount += sch.rate.amount;
                            tax += sch.rate.amount_at - sch.rate.amount;
                        });
                    }
                    // The zero check avoids a divide-by-zero error when every slot's rate is zero.
                    if (totals.base_amount.amount != 0M)
                        totals.base_amount.tax_percent = (float)(tax * 100 / totals.base_amount.amount);

                    return totals;
                }
                else
                {
                    return null;
                }
                        
            }
        }

        public Object customer { get; set; }

        public Object billing_address { get; set; }

        public Object shipping_address { get; set; }
    }
}
