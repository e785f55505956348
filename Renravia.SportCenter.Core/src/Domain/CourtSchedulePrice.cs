using System;
using System.Runtime.Serialization;
using SmartStore.Core;

namespace Renravia.SportCenter.Domain
{
    /// <summary>
    /// Price per inventory item per playing date; Price is not nullable here, so an unset row holds
    /// zero.
    /// </summary>
    [DataContract]
    public class CourtSchedulePrice : BaseEntity
    {
        [DataMember]
        public int ProductId { get; set; }

        [DataMember]
        public decimal Price { get; set; }



        [DataMember]
        public int InvTypeItem_Id { get; set; } //refer to value of "Start_HH:mm"




        [DataMember]
        public int DayProductVariantId { get; set; } //refers to the product attribute id named "Day", maps to value of "Day"

        [DataMember]
        public DateTime DayProductVariantValue { get; set; } //playing date



        //05:45 - 06:35
        public virtual CourtInvTypeItem InvTypeItem { get; set; }
    }
}
