// Stand-in for SmartStore.NET (host entities; not the real product): only the members the plug-in and the example host use.
using System;
using System.Collections.Generic;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Common;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Directory;
using SmartStore.Core.Domain.Orders;
using SmartStore.Core.Configuration;

namespace SmartStore.Core.Domain.Stores
{
	public class Store : BaseEntity
	{
		public string Name { get; set; }
	}
}

namespace SmartStore.Core.Domain.Configuration
{
	public class Setting : BaseEntity
	{
		public string Name { get; set; }
		public string Value { get; set; }
		public int StoreId { get; set; }
	}
}

namespace SmartStore.Core.Domain.Localization
{
	public class Language : BaseEntity
	{
		public string Name { get; set; }
		public string LanguageCulture { get; set; }
	}

	public class LocaleStringResource : BaseEntity
	{
		public int LanguageId { get; set; }
		public string ResourceName { get; set; }
		public string ResourceValue { get; set; }
	}
}

namespace SmartStore.Core.Domain.Seo
{
	public interface ISlugSupported
	{
	}

	public class UrlRecord : BaseEntity
	{
		public int EntityId { get; set; }
		public string EntityName { get; set; }
		public string Slug { get; set; }
		public bool IsActive { get; set; }
		public int LanguageId { get; set; }
	}

	public class SeoSettings : ISettings
	{
		public bool LoadAllUrlAliasesOnStartup { get; set; }
	}
}

namespace SmartStore.Core.Domain.Media
{
	public class Picture : BaseEntity
	{
		public byte[] PictureBinary { get; set; }
		public string MimeType { get; set; }
		public string SeoFilename { get; set; }
	}
}

namespace SmartStore.Core.Domain.Tasks
{
	public class ScheduleTask : BaseEntity
	{
		public string Name { get; set; }
		public string CronExpression { get; set; }
		public string Type { get; set; }
		public bool Enabled { get; set; }
		public bool StopOnError { get; set; }
		public DateTime? LastStartUtc { get; set; }
		public DateTime? LastEndUtc { get; set; }
		public string LastError { get; set; }
	}
}

namespace SmartStore.Core.Domain.Messages
{
	public class QueuedEmail : BaseEntity
	{
		public string From { get; set; }
		public string To { get; set; }
		public string Subject { get; set; }
		public string Body { get; set; }
		public DateTime CreatedOnUtc { get; set; }
	}

	public class MessageTemplate : BaseEntity
	{
		public string Name { get; set; }
		public string BccEmailAddresses { get; set; }
	}
}

namespace SmartStore.Core.Domain.Security
{
	public class PermissionRecord : BaseEntity
	{
		public string Name { get; set; }
		public string SystemName { get; set; }
		public string Category { get; set; }

		private ICollection<CustomerRole> _customerRoles;
		public virtual ICollection<CustomerRole> CustomerRoles
		{
			get { return _customerRoles ?? (_customerRoles = new HashSet<CustomerRole>()); }
			protected set { _customerRoles = value; }
		}
	}
}

namespace SmartStore.Core.Domain.Logging
{
	public class ActivityLog : BaseEntity
	{
		public string ActivityLogTypeSystemName { get; set; }
		public string Comment { get; set; }
		public int CustomerId { get; set; }
		public DateTime CreatedOnUtc { get; set; }
	}
}

namespace SmartStore.Core.Domain.Common
{

	public class Address : BaseEntity
	{
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Email { get; set; }
		public string Company { get; set; }
		public int? CountryId { get; set; }
		public virtual Country Country { get; set; }
		public int? StateProvinceId { get; set; }
		public virtual StateProvince StateProvince { get; set; }
		public string City { get; set; }
		public string Address1 { get; set; }
		public string Address2 { get; set; }
		public string ZipPostalCode { get; set; }
		public string PhoneNumber { get; set; }
		public string FaxNumber { get; set; }
		public DateTime CreatedOnUtc { get; set; }
	}

	public class AdminAreaSettings : ISettings
	{
		public int GridPageSize { get; set; } = 25;
	}
}

namespace SmartStore.Core.Domain.Directory
{
	public class Country : BaseEntity
	{
		public string Name { get; set; }
		public string TwoLetterIsoCode { get; set; }
		public string ThreeLetterIsoCode { get; set; }
		public bool Published { get; set; } = true;

		private ICollection<StateProvince> _stateProvinces;
		public virtual ICollection<StateProvince> StateProvinces
		{
			get { return _stateProvinces ?? (_stateProvinces = new List<StateProvince>()); }
			protected set { _stateProvinces = value; }
		}
	}

	public class StateProvince : BaseEntity
	{
		public int CountryId { get; set; }
		public virtual Country Country { get; set; }
		public string Name { get; set; }
	}

	public class Currency : BaseEntity
	{
		public string Name { get; set; }
		public string CurrencyCode { get; set; }
		public string DisplayLocale { get; set; }
		public decimal Rate { get; set; }
		public string CustomFormatting { get; set; }
		public bool Published { get; set; }
		public int DisplayOrder { get; set; }
		public DateTime CreatedOnUtc { get; set; }
		public DateTime UpdatedOnUtc { get; set; }
	}

	public class DeliveryTime : BaseEntity
	{
		public string Name { get; set; }
		public int DisplayOrder { get; set; }
	}
}

namespace SmartStore.Core.Domain.Customers
{
	public static class SystemCustomerRoleNames
	{
		public const string Administrators = "Administrators";
		public const string Registered = "Registered";
		public const string Guests = "Guests";
	}

	public enum PasswordFormat
	{
		Clear = 0,
		Hashed = 1,
		Encrypted = 2
	}

	public class CustomerRole : BaseEntity
	{
		public string Name { get; set; }
		public bool Active { get; set; }
		public bool IsSystemRole { get; set; }
		public string SystemName { get; set; }
	}

	public class Customer : BaseEntity
	{
		public Guid CustomerGuid { get; set; }
		public string Username { get; set; }
		public string Email { get; set; }
		public string Password { get; set; }
		public PasswordFormat PasswordFormat { get; set; }
		public string PasswordSalt { get; set; }
		public bool Active { get; set; }
		public bool Deleted { get; set; }
		public DateTime CreatedOnUtc { get; set; }
		public DateTime LastActivityDateUtc { get; set; }
		public int? BillingAddressId { get; set; }
		public virtual Address BillingAddress { get; set; }
		public int? ShippingAddressId { get; set; }
		public virtual Address ShippingAddress { get; set; }

		private ICollection<CustomerRole> _customerRoles;
		public virtual ICollection<CustomerRole> CustomerRoles
		{
			get { return _customerRoles ?? (_customerRoles = new List<CustomerRole>()); }
			protected set { _customerRoles = value; }
		}

		private ICollection<Address> _addresses;
		public virtual ICollection<Address> Addresses
		{
			get { return _addresses ?? (_addresses = new List<Address>()); }
			protected set { _addresses = value; }
		}

		private ICollection<ShoppingCartItem> _shoppingCartItems;
		public virtual ICollection<ShoppingCartItem> ShoppingCartItems
		{
			get { return _shoppingCartItems ?? (_shoppingCartItems = new List<ShoppingCartItem>()); }
			protected set { _shoppingCartItems = value; }
		}
	}

	/// <summary>Contact types of a company member (customised edition of the host).</summary>
	public enum CompanyContactType
	{
		Undefined = 0,
		General = 1,
		ContactReservation = 2
	}

	/// <summary>A company (customised edition of the host).</summary>
	public class Company : BaseEntity
	{
		public string Name { get; set; }
		public string SystemName { get; set; }
		public bool IsSystemCompany { get; set; }
		public bool Active { get; set; }
		public int? Country_Id { get; set; }
		public string City { get; set; }
		public string StateName { get; set; }
		public string Street { get; set; }
		public string Salutation { get; set; }
		public string Firstname { get; set; }
		public string Lastname { get; set; }

		private ICollection<CompanyMember> _companyMembers;
		public virtual ICollection<CompanyMember> CompanyMembers
		{
			get { return _companyMembers ?? (_companyMembers = new List<CompanyMember>()); }
			protected set { _companyMembers = value; }
		}
	}

	public class CompanyMember : BaseEntity
	{
		public int Company_Id { get; set; }
		public virtual Company Company { get; set; }
		public int Customer_Id { get; set; }
		public virtual Customer Customer { get; set; }
		public CompanyContactType ContactType { get; set; }
	}
}
