/*
 * Declares a base type whose public readonly fields each hold an Injectable wrapper for one
 * dependency: app state, settings, database, demo environment, clock and object mapper. It also
 * carries a shared integer constant.
 */
using System;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core;
using UtilsLite;
using BrineNex.Mobile.Demo.Infrastructure;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities.Repos;

namespace BrineNex.Mobile.Demo
{
    public class ProxyDemoBase
    {
        /// <summary>
        /// Being readonly, each wrapper field is fixed once the object is built.
        /// </summary>
        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();
        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();
        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();

        public readonly Injectable<IDemoEnvironment> Environment = new Injectable<IDemoEnvironment>();
        public readonly Injectable<IClock> Clock = new Injectable<IClock>();
        public readonly Injectable<IDemoObjMapper> DemoObjMapper = new Injectable<IDemoObjMapper>();




        /// <summary>
        /// As a const, 100 is copied into code that uses it, so callers must be rebuilt after a
        /// change.
        /// </summary>
        public const int Delay = 100;

    }
}
