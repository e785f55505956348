using System;
using SmartStore.Core;

namespace Renravia.SportCenter.Domain
{
    //paying by users as traders will create new record whereas paying by traders only update monthDue column of corresponding trader.
    public class MemberDuesTransaction : BaseEntity
    {
        public int CompanyMemberId { get; set; }
        /// <summary>
        /// IsCredit records the direction of each row separately from Amount, which is a plain
        /// decimal.
        /// </summary>
        public decimal Amount { get; set; }
        public string Naration { get; set; }
        public bool IsCredit { get; set; }
        public DateTime TransactionDate { get; set; }
        public DateTime Created { get; set; }
        public int CreatedBy { get; set; }
    }
}
