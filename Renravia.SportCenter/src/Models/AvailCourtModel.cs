/*
 * Defines the serializable shapes for court availability, booking results and cart contents, plus
 * a grid row of seven day slots and a court search context. AvailCourtModel carries one product's
 * availability for a day as CourtSchedule and CourtSchedulePrice lists. BookingRequest inherits
 * that shape without adding members, and BookingResponse reports its outcome only through its
 * Warnings map. CourtScheduleRateModel repeats one property group per day slot, D1 to D7, and each
 * group derives its own status name. ShoppingCartModel groups ShoppingCartItemModel entries, which
 * reuse the same schedule and price list types, under one parent product.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Web.Mvc;
using Renravia.SportCenter.Domain;
using SmartStore;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Services.Catalog;
using SmartStore.Web.Framework;
using SmartStore.Web.Framework.Mvc;

namespace Renravia.SportCenter.Models
{
    /// <summary>
    /// With DataContract, serialization is opt-in: DataContractSerializer writes and reads only the
    /// members marked DataMember.
    /// </summary>
    [DataContract]
    public class AvailCourtModel
    {
        [DataMember]
        public int ProductId { get; set; }

        [DataMember]
        public string ProductName { get; set; }

        /// <summary>
        /// The internal setter leaves ProductType read-only to code outside this assembly.
        /// </summary>
        [DataMember]
        public ProductType ProductType { get; internal set; }

        [DataMember]
        public string CategoryName { get; set; }

        /// <summary>
        /// CategoryId is a string while ProductId is an int, so code comparing ids has to convert
        /// one side.
        /// </summary>
        [DataMember]
        public string CategoryId { get; set; }

        [DataMember]
        public string[] Images { get; set; }

        [DataMember]
        public int AvailHours { get; set; }
        /// <summary>
        /// Nullable, so an unset field count stays distinct from a count of zero.
        /// </summary>
        [DataMember]
        public int? AvailCourtFields { get; set; }

        [DataMember]
        public DateTime NowCourt { get; set; }
        [DataMember]
        public DateTime Day { get; set; }
        [DataMember]
        public IList<CourtSchedule> Avails { get; set; }
        [DataMember]
        public IList<CourtSchedulePrice> Prices { get; set; }
    }

    /// <summary>
    /// The DataContract attribute is repeated because a type derived from a data contract must
    /// carry its own attribute to be serialized; all of its members are inherited.
    /// </summary>
    [DataContract]
    public class BookingRequest : AvailCourtModel
    {
    }

    [DataContract]
    public partial class BookingResponse
    {
        /// <summary>
        /// Computed from Warnings with no backing field: true when Warnings is null or has no keys.
        /// A map holding one key with an empty list still has a Count of 1, so Success is false.
        /// </summary>
        [DataMember]
        public bool Success { get { return Warnings == null || Warnings.Count == 0; } }

        [DataMember]
        public Dictionary<string, List<string>> Warnings { get; set; }
    }

    [DataContract]
    public class CourtDetailModel
    {
        /// <summary>
        /// Product has no DataMember attribute, so it is left out whenever this model is
        /// serialized, unlike the two counts below.
        /// </summary>
        public Product Product { get; set; }

        [DataMember]
        public int AvailHours { get; set; }
        [DataMember]
        public int? AvailCourtFields { get; set; }
    }

    public partial class CourtScheduleRateModel : ModelBase
    {
        /// <summary>
        /// Each row lays out seven day slots side by side as property groups D1 to D7 with
        /// identical members. Nothing indexes them as a collection, so a change to one group's
        /// layout has to be copied to all seven.
        /// </summary>
        public int Id { get; set; }
        public int InvTypeItemId { get; set; }

        public string D1_Day { get; set; }
        public int D1_Schedule_Id { get; set; }
        public int D1_Rate_Id { get; set; }
        public string D1_Schedules { get; set; }
        public decimal? D1_Price { get; set; }
        /// <summary>
        /// UIHint picks the AvailStatus editor or display template for this property instead of the
        /// default one for a nullable enum.
        /// </summary>
        [UIHint("AvailStatus")]
        public AvailStatus? D1_Status { get; set; }
        /// <summary>
        /// Derived on each read: null when D1_Status is null, otherwise the friendly name of the
        /// status value. Each of the other six groups repeats this for its own status.
        /// </summary>
        public string D1_StatusName { get { return D1_Status == null ? null : D1_Status.Value.GetFriendlyName(); } }
        public DateTime D1_Start { get; set; }
        public DateTime D1_End { get; set; }
        public bool D1_CanUpdate { get; set; }

        public string D2_Day { get; set; }
        public int D2_Schedule_Id { get; set; }
        public int D2_Rate_Id { get; set; }
        public string D2_Schedules { get; set; }
        public decimal? D2_Price { get; set; }
        [UIHint("AvailStatus")]
        public AvailStatus? D2_Status { get; set; }
        public string D2_StatusName { get { return D2_Status == null ? null : D2_Status.Value.GetFriendlyName(); } }
        public DateTime D2_Start { get; set; }
        public DateTime D2_End { get; set; }
        public bool D2_CanUpdate { get; set; }

        public string D3_Day { get; set; }
        public int D3_Schedule_Id { get; set; }
        public int D3_Rate_Id { get; set; }
        public string D3_Schedules { get; set; }
        public decimal? D3_Price { get; set; }
        [UIHint("AvailStatus")]
        public AvailStatus? D3_Status { get; set; }
        public string D3_StatusName { get { return D3_Status == null ? null : D3_Status.Value.GetFriendlyName(); } }
        public DateTime D3_Start { get; set; }
        public DateTime D3_End { get; set; }
        public bool D3_CanUpdate { get; set; }

        public string D4_Day { get; set; }
        public int D4_Schedule_Id { get; set; }
        public int D4_Rate_Id { get; set; }
        public string D4_Schedules { get; set; }
        public decimal? D4_Price { get; set; }
        [UIHint("AvailStatus")]
        public AvailStatus? D4_Status { get; set; }
        public string D4_StatusName { get { return D4_Status == null ? null : D4_Status.Value.GetFriendlyName(); } }
        public DateTime D4_Start { get; set; }
        public DateTime D4_End { get; set; }
        public bool D4_CanUpdate { get; set; }

        public string D5_Day { get; set; }
        public int D5_Schedule_Id { get; set; }
        public int D5_Rate_Id { get; set; }
        public string D5_Schedules { get; set; }
        public decimal? D5_Price { get; set; }
        [UIHint("AvailStatus")]
        public AvailStatus? D5_Status { get; set; }
        public string D5_StatusName { get { return D5_Status == null ? null : D5_Status.Value.GetFriendlyName(); } }
        public DateTime D5_Start { get; set; }
        public DateTime D5_End { get; set; }
        public bool D5_CanUpdate { get; set; }

        public string D6_Day { get; set; }
        public int D6_Schedule_Id { get; set; }
        public int D6_Rate_Id { get; set; }
        public string D6_Schedules { get; set; }
        public decimal? D6_Price { get; set; }
        [UIHint("AvailStatus")]
        public AvailStatus? D6_Status { get; set; }
        public string D6_StatusName { get { return D6_Status == null ? null : D6_Status.Value.GetFriendlyName(); } }
        public DateTime D6_Start { get; set; }
        public DateTime D6_End { get; set; }
        public bool D6_CanUpdate { get; set; }

        public string D7_Day { get; set; }
        public int D7_Schedule_Id { get; set; }
        public int D7_Rate_Id { get; set; }
        public string D7_Schedules { get; set; }
        public decimal? D7_Price { get; set; }
        [UIHint("AvailStatus")]
        public AvailStatus? D7_Status { get; set; }
        public string D7_StatusName { get { return D7_Status == null ? null : D7_Status.Value.GetFriendlyName(); } }
        public DateTime D7_Start { get; set; }
        public DateTime D7_End { get; set; }
        public bool D7_CanUpdate { get; set; }
    }

    /// <summary>
    ///     Represents a customer sport model
    /// </summary>
    public partial class CustomerSPCModel
    {
        /// <summary>
        /// The internal setter means only code in this assembly can assign CustomerId.
        /// </summary>
        public int CustomerId { get; internal set; }
    }

    /// <summary>
    /// Adds optional date bounds and an inventory flag to the inherited product search options; the
    /// nullable dates let a search leave any of them unset.
    /// </summary>
    public class CourtSearchContext : ProductSearchContext
    {
        public DateTime? CheckIn { get; set; }
        public DateTime? ShowAvailFrom { get; set; }
        public DateTime? ShowAvailTo { get; set; }

        public bool ShowInventory { get; set; }
    }

    [DataContract]
    public class ShoppingCartModel
    {
        [DataMember]
        public int ProductParentId { get; set; }
        [DataMember]
        public string ProductParentName { get; set; }
        /// <summary>
        /// Courts holds the cart items grouped under the parent product named above. Nothing here
        /// creates the list, so it is null until assigned.
        /// </summary>
        [DataMember]
        public IList<ShoppingCartItemModel> Courts { get; set; }
    }

    [DataContract]
    public class ShoppingCartItemModel
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int ProductId { get; set; }
        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public IList<CourtSchedule> Schedules { get; set; }
        [DataMember]
        public IList<CourtSchedulePrice> Prices { get; set; }
    }
}
