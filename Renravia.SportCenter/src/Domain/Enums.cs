/*
 * Enumerations of availability states, facility and court kinds, and court transaction states.
 * Several members have gaps between their values, such as Equipment = 5 and Timeout = 15, so code
 * must use the named members and not assume consecutive numbers.
 */
namespace Renravia.SportCenter.Domain
{
    using System.ComponentModel.DataAnnotations;

    public enum AvailStatus
    {
        [Display(Name = "Available")]
        Available = 0,
        [Display(Name = "NotAvailable")]
        NotAvailable = 1,
        [Display(Name = "Reserved")]
        Reserved = 2,
        [Display(Name = "CloseSale")]
        CloseSale = 3
    }

    public enum FacilityType
    {
        None = 0,
        Court = 1,
        Equipment = 5,

        SportCenterBuilding = 10
    }
    public enum CourtType
    {
        None = 0,

        Futsal = 1,
        Basketball = 2,
        Badminton = 3,
        Golf = 4
    }

    /// <summary>
    /// The states are grouped by tens: 10–15 pending or timed out, 20 processing, 30 complete, and
    /// 40–41 cancelled.
    /// </summary>
    public enum CourtTransactionStatus
    {
        Pending = 10,
        PendingPayment = 11,
        Timeout = 15,

        Processing = 20,

        Complete = 30,
        Cancelled = 40,

        CancelledBeforePayment = 41
    }
}
