/*
 * Registers the AutoMapper maps between the sport-center entities and their view models at
 * application startup, plus one global conversion from int to int?. Each entity/model pair is
 * mapped both ways by name convention. Members listed with Ignore are skipped in that direction,
 * so select lists, display text and navigation collections are neither read nor overwritten. The
 * nested OptionalFkConverter handles the int to int? step wherever any map here meets that member
 * pair.
 */
using AutoMapper;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Models;
using SmartStore;
using SmartStore.Core;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Infrastructure;
using System;
using System.Reflection;

namespace Renravia.SportCenter.Infrastructure
{
    public class AutoMapperStartupTask : IStartupTask
    {
        // Ensure that Mapper initializes *after* the main SmartStore start task
        public int Order
        {
            get { return 1; }
        }

        public void Execute()
        {
            // Mapper.Initialize sets the static configuration in a single call, so every map below
            // has to be declared inside this one lambda.
            Mapper.Initialize(cfg =>
            {
            // This applies to every int-to-int? member in all the maps here, not only to foreign
            // keys.
            cfg.CreateMap<int, int?>().ConvertUsing(new OptionalFkConverter());

            /* SportCompany -> SportCompanyModel */

            cfg.CreateMap<SportCompany, SportCompanyModel>()
                .ForMember(dest => dest.ContractStatusTypeList, mo => mo.Ignore());

            /* SportCompanyModel -> SportCompany */

            cfg.CreateMap<SportCompanyModel, SportCompany>()
                .ForMember(dest => dest.ContractStatus, mo => mo.Ignore());


            /* SportFacility -> SportFacilityModel */

            // SportFacility -> SportFacilityModel
            cfg.CreateMap<SportFacility, SportFacilityModel>()
                .ForMember(dest => dest.Cities, mo => mo.Ignore())
                .ForMember(dest => dest.AvailableCountries, mo => mo.Ignore())
                .ForMember(dest => dest.Areas, mo => mo.Ignore());


            // SportFacilityModel -> SportFacility
            cfg.CreateMap<SportFacilityModel, SportFacility>()
                .ForMember(dest => dest.CourtType, mo => mo.Ignore())
                .ForMember(dest => dest.FacilityType, mo => mo.Ignore());
            

            /* CourtInvTypeItem -> CourtInvTypeItemModel */

            cfg.CreateMap<CourtInvTypeItem, SportFacilityModel.CourtInvTypeItemModel>()
                .ForMember(dest => dest.ViewEditUrl, mo => mo.Ignore())
                .ForMember(dest => dest.ViewEditText, mo => mo.Ignore());

            // CourtInvTypeItemModel -> CourtInvTypeItem
            cfg.CreateMap<SportFacilityModel.CourtInvTypeItemModel, CourtInvTypeItem>()
                .ForMember(dest => dest.Schedules, mo => mo.Ignore())
                .ForMember(dest => dest.Rates, mo => mo.Ignore())
                .ForMember(dest => dest.CourtInventory, mo => mo.Ignore());
            });
        }

        class OptionalFkConverter : ITypeConverter<int, int?>
        {
            // AutoMapper 8 hands a type converter no source member: every int mapped to an int? is taken as an optional foreign key.
            public int? Convert(int source, int? destination, ResolutionContext context)
            {
                var val = source;
                // Zero is the unset value of a non-nullable int, so it becomes null. For example,
                // 7 stays 7, -3 stays -3 and 0 becomes null.
                if (val != 0)
                {
                    return val;
                }

                return null;
            }
        }
    }
}
