using System.Linq;

namespace Renravia.SportCenter.Domain
{
    /// <summary>
    /// The entities store this as an int through AvailStatusId casts, so changing a number changes
    /// what existing rows mean.
    /// </summary>
    public enum AvailStatus
    {
        /// <summary>
        /// Zero, so a new or unset status reads as Available.
        /// </summary>
        Available = 0,
        /* offline sold or disabled from bookings
         * no need to validate schedule availability against events before confirming this
         * facility management site or sysadmin can create new records
         */
        NotAvailable = 1,//not avail but can update to Reserved, can update to sold out after order paid - condition first when checking schedules

        /*a basket is started
         * stock only locked for 2 minutes only, but stay in basket table
         * as long as data is still present, it can be refreshed whether it is fulfilled by any orders.
         * can be sold out by other orders, if conflict with basket records, failure by design. retention 30 mins.
         * records marked for archival, then delete from cart, then archival. after the order is placed, record to order, remove from cart.
        */
        Reserved = 2,

        /* merchant can declare to close this record
         * don't allow new reservation or fulfillment
         * precedence: sold out > available > close sale
         * have to send email notifications to affected customers
         */
        CloseSale = 3,

        SoldOut = 4,        
    }
}
