/*
 * Converts between the sport center entities and their view models through AutoMapper's static
 * Mapper, so the matching maps must be configured before any of these methods runs, or AutoMapper
 * throws. Each type has a one-argument form that creates a new object and a two-argument form that
 * updates an existing one.
 */
namespace Renravia.SportCenter
{
    using AutoMapper;
    using Domain;
    using Models;
    using SmartStore.Core;
    using SmartStore.Core.Domain.Customers;
    using SmartStore.Core.Domain.Localization;
    using SmartStore.Services.Localization;

    public static class MappingExtensions
    {
        public static SportCompanyModel ToModel(this SportCompany entity)
        {
            return Mapper.Map<SportCompany, SportCompanyModel>(entity);
        }

        public static SportCompany ToEntity(this SportCompanyModel model)
        {
            return Mapper.Map<SportCompanyModel, SportCompany>(model);
        }

        /// <summary>
        /// Copies the model onto the given entity and returns that same object, so any members the
        /// map does not write keep their current values.
        /// </summary>
        public static SportCompany ToEntity(this SportCompanyModel model, SportCompany destination)
        {
            return Mapper.Map(model, destination);
        }

        public static SportFacilityModel ToModel(this SportFacility entity)
        {
            return Mapper.Map<SportFacility, SportFacilityModel>(entity);
        }

        public static SportFacility ToEntity(this SportFacilityModel model)
        {
            return Mapper.Map<SportFacilityModel, SportFacility>(model);
        }

        public static SportFacility ToEntity(this SportFacilityModel model, SportFacility destination)
        {
            return Mapper.Map(model, destination);
        }

        /// <summary>
        /// Inventory type items map to the model class nested in SportFacilityModel, following the
        /// same three-method pattern.
        /// </summary>
        public static SportFacilityModel.CourtInvTypeItemModel ToModel(this CourtInvTypeItem entity)
        {
            return Mapper.Map<CourtInvTypeItem, SportFacilityModel.CourtInvTypeItemModel>(entity);
        }

        public static CourtInvTypeItem ToEntity(this SportFacilityModel.CourtInvTypeItemModel model)
        {
            return Mapper.Map<SportFacilityModel.CourtInvTypeItemModel, CourtInvTypeItem>(model);
        }

        public static CourtInvTypeItem ToEntity(this SportFacilityModel.CourtInvTypeItemModel model, CourtInvTypeItem destination)
        {
            return Mapper.Map(model, destination);
        }



    }
}
