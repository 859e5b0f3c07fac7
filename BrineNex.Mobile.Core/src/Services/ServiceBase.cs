/*
 * Base class that gives each service injectable access to app settings, environment, database,
 * clock and object mapper. Derived services reach the current instances through each field's `_`
 * member, as MenuItemService does.
 */
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Services
{
    public class ServiceBase
      : DiagnosableObject
    {
        public readonly Injectable<IAppSettings>     AppSettings      = new Injectable<IAppSettings>();
        public readonly Injectable<IAppEnvironment>  AppEnvirorment   = new Injectable<IAppEnvironment>();
        public readonly Injectable<IDatabase>        Database         = new Injectable<IDatabase>();
        public readonly Injectable<IClock>           Clock            = new Injectable<IClock>();
        public readonly Injectable<ICoreObjMapper>   CoreObjMapper    = new Injectable<ICoreObjMapper>();
    }
}
