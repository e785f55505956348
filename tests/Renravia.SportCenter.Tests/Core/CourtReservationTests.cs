/*
 * Checks how a court reservation's total comes from the rates of the slots in its court_play
 * fields, using in-memory objects only. Field builds one availability whose schedules share a tax
 * percent. The tests read total and compare its base, pre-tax and taxed amounts, and expect a null
 * total for an empty reservation.
 */
extern alias core;

using core::Renravia.SportCenter.Domain;
using Xunit;

namespace Renravia.SportCenter.Tests.Core
{
    public class CourtReservationTests
    {
        /// <summary>
        /// Adds one schedule per amount, all at the same tax percent, so a test can mix tax rates
        /// by adding several fields.
        /// </summary>
        static CourtAvailability Field(float tax, params decimal[] amounts)
        {
            var field = new CourtAvailability();
            foreach (var amount in amounts)
                field.schedules.Add(new AvailSchedule { rate = new Rate { amount = amount, tax_percent = tax } });
            return field;
        }

        [Fact]
        public void Total_sums_slots_of_all_fields_with_tax_discounts_and_fees()
        {
            var reservation = new CourtReservation();
            reservation.court_play.Add(Field(10F, 150000M, 150000M));
            reservation.court_play.Add(Field(10F, 200000M));

            // The discount and fee go onto the object that total already returned, and the asserts
            // below read that object's amounts afterwards.
            var total = reservation.total;
            total.discounts.Add(new Discount { amount = 50000M, tax_percent = 10F });
            total.fees.Add(new Fee { amount = 5000M });

            // Worked: 150000 + 150000 + 200000 = 500000 base; 500000 − 50000 − 5000 = 445000
            // before tax; with 10% tax, 550000 − 55000 − 5000 = 490000, the fee being untaxed.
            Assert.Equal(500000M, total.base_amount.amount);
            Assert.Equal(445000M, total.total_amount);
            Assert.Equal(550000M - 55000M - 5000M, total.total_amount_at);

            // each slot is taxed at its own rate
            var mixed = new CourtReservation();
            mixed.court_play.Add(Field(10F, 100000M));
            mixed.court_play.Add(Field(0F, 100000M));
            // Worked: 100000 × 1.1 + 100000 × 1.0 = 210000.
            Assert.Equal(210000M, mixed.total.total_amount_at);
        }

        [Fact]
        public void Total_is_null_without_court_play_and_untaxed_when_tax_is_zero()
        {
            Assert.Null(new CourtReservation().total);

            var reservation = new CourtReservation();
            reservation.court_play.Add(Field(0F, 120000M));
            Assert.Equal(120000M, reservation.total.total_amount_at);
        }
    }
}
