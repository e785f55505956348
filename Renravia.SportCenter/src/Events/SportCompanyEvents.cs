/*
 * Hooks the sport center module into the store's company administration through event consumers.
 * When the module's setting is enabled, binding a company edit form saves the sport company data
 * attached to it, and deleting a company member passes that member to the facility service for
 * deletion. The company edit tab strip also gains sport center tabs, and which tabs appear depends
 * on whether the current customer belongs to a company. Every handler reads the settings object
 * injected at construction, and the current customer is read from the work context when the tab
 * strip event fires.
 */
using SmartStore;
using SmartStore.Core;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Events;
using SmartStore.Services.Customers;
using Renravia.SportCenter.Services;
using Renravia.SportCenter.Models;
using SmartStore.Web.Framework.Events;
using SmartStore.Web.Framework.Mvc;

namespace Renravia.SportCenter.Events
{
    /// <summary>
    /// Registers for several events: inserts, updates and deletes of companies and company members,
    /// customer registration, tab strip creation and model binding. The event system calls the
    /// matching HandleEvent overload for each message type.
    /// </summary>
    public class SportCompanyEvents : 
        IConsumer<EntityInserted<Company>>,
        IConsumer<EntityDeleted<Company>>,
        IConsumer<EntityUpdated<Company>>,
        IConsumer<EntityInserted<CompanyMember>>,
        IConsumer<EntityDeleted<CompanyMember>>,
        IConsumer<EntityUpdated<CompanyMember>>,
        IConsumer<CustomerRegisteredEvent>,
        IConsumer<TabStripCreated>,
        IConsumer<ModelBoundEvent>
    {
        private ICompanyService _companyService;
        private ISportCompanyService _spcCompanyService;
        private ISportFacilityService _spcFacilityService;
        /// <summary>
        /// Supplies the Enabled switch that every handler except the company-deleted one checks
        /// first. It also supplies the default per-day and member limits given to new sport company
        /// records.
        /// </summary>
        private SportCenterSetting _spcSetting;
        private IWorkContext _workContext;

        public SportCompanyEvents(
            ICompanyService companyService, 
            ISportCompanyService spcCompanyService,
            SportCenterSetting spcSetting, 
            IWorkContext workContext,
            ISportFacilityService spcFacilityService)
        {
            _spcFacilityService = spcFacilityService;
            _companyService = companyService;
            _spcCompanyService = spcCompanyService;
            _spcSetting = spcSetting;
            _workContext = workContext;
        }

        public void HandleEvent(EntityDeleted<Company> eventMessage)
        {
            return;
        }

        public void HandleEvent(EntityDeleted<CompanyMember> eventMessage)
        {
            if (!_spcSetting.Enabled)
                return;

            // The deleted member entity itself is what the facility service receives. Nothing else
            // here reacts to a member being removed.
            _spcFacilityService.DeleteFacilitiesByCompany(eventMessage.Entity);
        }

        public void HandleEvent(ModelBoundEvent eventMessage)
        {
            if (!_spcSetting.Enabled)
                return;

            // Only forms that carried the sport company sub-model under this key are handled.
            // Every other model binding passes through untouched.
            if (!eventMessage.BoundModel.CustomProperties.ContainsKey("SPCCOMPANY"))
                return;

            var model = eventMessage.BoundModel.CustomProperties["SPCCOMPANY"] as SportCompanyModel;

            var entity = eventMessage.EntityModel as Company;
            // A null result means the company has no sport company record yet. In that case
            // ToEntity receives null, and the mapped result is inserted rather than updated.
            var _spc = _spcCompanyService.GetSportCompanybyCompanyId(entity.Id);
            bool newSPC = (_spc == null);
            _spc = model.ToEntity(_spc);
            // The company link and limits are set only for a new record, after the mapping, so
            // they replace whatever the mapping produced for it.
            if (newSPC)
            {
                _spc.CompanyId = entity.Id;
                _spc.MaxCourtTraxPerDay = _spcSetting.MaxCourtTraxPerDay;
                _spc.MinCourtTraxPerDay = _spcSetting.MinCourtTraxPerDay;
                _spc.MaxMembers = _spcSetting.MaxMembersPerCompany;
            }

            //insert
            if (newSPC)
            {
                _spcCompanyService.InsertSportCompany(_spc);
            }
            else
            {
                _spcCompanyService.UpdateSportCompany(_spc);
            }

        }

        /// <summary>
        /// Looks up the current customer's company membership on each access. Null means the
        /// customer is not a company member.
        /// </summary>
        protected CompanyMember CurrentCustomerCompany
        {
            get
            {
                return _companyService.GetMemberByCustomerId(_workContext.CurrentCustomer.Id);
            }
        }

        public void HandleEvent(TabStripCreated eventMessage)
        {
            if (!_spcSetting.Enabled)
                return;

            // Resolved once, before the tab strip name is checked, so both membership tests below
            // see the same result.
            var customerCompany = CurrentCustomerCompany;

            if (eventMessage.TabStripName == "company-edit")
            {
                var CompanyId = (eventMessage.Model as TabbableModel).Id;
                // Tabs are added only when the bound model carries a positive company id.
                if (CompanyId > 0)
                {
                    // Customers without a company membership get four tabs, in the order Setting,
                    // Facilities, Check In, Transactions. Company members get only Facilities and
                    // Check In. Each tab loads CompanyEditTab by Ajax, and its target value
                    // matches the tab's link id.
                    if (customerCompany == null)
                    {
                        //setting
                        eventMessage.ItemFactory.Add().Text("Sport Center - Setting").Name("tab-spc-setting")
                        .Icon("fa fa-google fa-lg fa-fw")
                        .LinkHtmlAttributes(new { id = "SPC_Setting" })
                        .Route("Renravia.SportCenter.SPC.Company", new { action = "CompanyEditTab", id = CompanyId, target = "SPC_Setting" }).Ajax(true);
                    }

                    //facilities
                    eventMessage.ItemFactory.Add().Text("Sport Center - Facilities").Name("tab-spc-courts")
                    .Icon("fa fa-google fa-lg fa-fw")
                    .LinkHtmlAttributes(new { id = "SPC_Courts" })
                    .Route("Renravia.SportCenter.SPC.Company", new { action = "CompanyEditTab", id = CompanyId, target = "SPC_Courts" }).Ajax(true);

                    //check in
                    eventMessage.ItemFactory.Add().Text("Sport Center - Check In").Name("tab-spc-ci")
                    .Icon("fa fa-google fa-lg fa-fw")
                    .LinkHtmlAttributes(new { id = "SPC_CheckIn" })
                    .Route("Renravia.SportCenter.SPC.Company", new { action = "CompanyEditTab", id = CompanyId, target = "SPC_CheckIn" }).Ajax(true);

                    if (customerCompany == null)
                    {
                        //detail
                        eventMessage.ItemFactory.Add().Text("Sport Center - Transactions").Name("tab-spc-court-trx")
                        .Icon("fa fa-google fa-lg fa-fw")
                        .LinkHtmlAttributes(new { id = "SCP_Court_Transactions" })
                        .Route("Renravia.SportCenter.SPC.Company", new { action = "CompanyEditTab", id = CompanyId, target = "SCP_Court_Transactions" }).Ajax(true);
                    }
                }
            }
        }

        /// <summary>
        /// This handler and the ones after it check the module setting and then return, so the
        /// events they receive change nothing here.
        /// </summary>
        public void HandleEvent(EntityUpdated<CompanyMember> eventMessage)
        {
            if (!_spcSetting.Enabled)
                return;
        }

        public void HandleEvent(EntityInserted<CompanyMember> eventMessage)
        {
            if (!_spcSetting.Enabled)
                return;
        }

        public void HandleEvent(EntityInserted<Company> eventMessage)
        {
            if (!_spcSetting.Enabled)
                return;
        }

        public void HandleEvent(EntityUpdated<Company> eventMessage)
        {
            if (!_spcSetting.Enabled)
                return;
        }

        public void HandleEvent(CustomerRegisteredEvent eventMessage)
        {
            if (!_spcSetting.Enabled)
                return;
        }
    }
}
