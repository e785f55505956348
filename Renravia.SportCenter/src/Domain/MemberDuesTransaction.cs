/*
 * Records one change to a member's dues: an amount, a narration, a credit flag, the transaction
 * date, and who created the record and when.
 */
using SmartStore.Core;
using System;

namespace Renravia.SportCenter.Domain
{
    public class MemberDuesTransaction : BaseEntity
    {
        public int CompanyMemberId { get; set; }
        public decimal Amount { get; set; }
        public string Naration { get; set; }
        public bool IsCredit { get; set; }
        public DateTime TransactionDate { get; set; }
        public DateTime Created { get; set; }
        public int CreatedBy { get; set; }
    }
}
