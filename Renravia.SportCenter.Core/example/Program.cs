/*
 * Builds a sample reservation in memory and prints its amounts to the console. Main creates one
 * Court and two CourtAvailability entries for it, one per field, and fills their schedules through
 * Slot. It attaches both entries to a CourtReservation, reads the total once, and adds a discount
 * and a fee to that same object. It then prints the figures with fixed formatting.
 */
using System;
using System.Globalization;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Example
{
    /// <summary>
    /// Prices a court reservation: two fields of one court, each with its booked slots and rates,
    /// 10% tax on every rate, then a discount and a fee added to the reservation's totals.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Builds one reserved slot on court 1 that lasts 50 minutes from the given hour on a fixed
        /// date. For example, hour 18 gives 18:00 to 18:50. An hour outside 0–23 makes the DateTime
        /// constructor throw.
        /// </summary>
        static AvailSchedule Slot(int fieldId, int hour, decimal amount)
        {
            var start = new DateTime(2024, 6, 1, hour, 0, 0);
            return new AvailSchedule
            {
                court_id = 1,
                field_id = fieldId,
                start = start,
                end = start.AddMinutes(50),
                avail_status_code = AvailStatus.Reserved,
                rate = new Rate { amount = amount, tax_percent = 10F }
            };
        }

        public static void Main(string[] args)
        {
            var court = new Court { id = 1, name = "Cydatra Sport Center" };

            var field1 = new CourtAvailability { court = court, currency_code = "IDR" };
            field1.fields.Add(new CourtField { id = 11, court_id = 1, name = "Futsal A" });
            // Field 11 gets two back-to-back slots at 18:00 and 19:00, each at 150,000. Field 12
            // below gets one slot at 18:00 for 200,000.
            field1.schedules.Add(Slot(11, 18, 150000M));
            field1.schedules.Add(Slot(11, 19, 150000M));

            var field2 = new CourtAvailability { court = court, currency_code = "IDR" };
            field2.fields.Add(new CourtField { id = 12, court_id = 1, name = "Futsal B" });
            field2.schedules.Add(Slot(12, 18, 200000M));

            // Both availabilities are attached before total is read below.
            var reservation = new CourtReservation { res_code = "RES-0001" };
            reservation.court_play.Add(field1);
            reservation.court_play.Add(field2);

            // total builds a new TotalPrice on every call: keep one and add to it
            TotalPrice total = reservation.total;
            // The discount and the fee carry the same 10 percent tax as the slot rates. The lines
            // below read each one back at index 0, so these lists must hold them first.
            total.discounts.Add(new Discount { discount_code = "EARLY", discount_reason = "early booking", amount = 50000M, tax_percent = 10F });
            total.fees.Add(new Fee { fee_code = "SVC", fee_remark = "service fee", amount = 5000M, tax_percent = 10F });

            // With the invariant culture, "N0" prints whole numbers with comma grouping whatever
            // the machine's locale is, so 150000 prints as 150,000.
            var ci = CultureInfo.InvariantCulture;
            // The slot count adds the two availabilities' schedules directly: 2 + 1 = 3. The field
            // count is court_play.Count, which is 2.
            Console.WriteLine("reservation {0}: {1} fields, {2} slots", reservation.res_code, reservation.court_play.Count,
                field1.schedules.Count + field2.schedules.Count);
            Console.WriteLine("base amount:     {0} (with tax {1})", total.base_amount.amount.ToString("N0", ci), total.base_amount.amount_at.ToString("N0", ci));
            Console.WriteLine("discount:        {0} (with tax {1})", total.discounts[0].amount.ToString("N0", ci), total.discounts[0].amount_at.ToString("N0", ci));
            Console.WriteLine("fee:             {0} (with tax {1})", total.fees[0].amount.ToString("N0", ci), total.fees[0].amount_at.ToString("N0", ci));
            Console.WriteLine("total_amount:    {0} IDR", total.total_amount.ToString("N0", ci));
            Console.WriteLine("total_amount_at: {0} IDR", total.total_amount_at.ToString("N0", ci));
        }
    }
}
