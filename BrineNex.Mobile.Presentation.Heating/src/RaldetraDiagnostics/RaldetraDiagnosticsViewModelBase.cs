/*
 * Base view model that fetches diagnostic menu items through a proxy and copies their values, unit
 * labels, visibility and error markers into observable properties. Subclasses register properties
 * with _AddToMap from _FillPropertyMap, which the constructor runs before hiding every extended
 * property. EnsureLoaded resets load state and a fresh cancellation source, then delegates to
 * _DoEnsureLoaded with an app-state snapshot. _LoadMenuItemsTask performs the shared fetch,
 * rebuilds m_infoMap and reports the outcome through its callback. Format then reads m_infoMap
 * through m_reverseMap to render decimals with each item's decimal count.
 */
#region Using Directives

using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

#endregion
namespace BrineNex.Mobile.Presentation.Heating.RaldetraDiagnostics
{
    public abstract class RaldetraDiagnosticsViewModelBase : VwModelWithMessage
    {
        #region Data Members

        public readonly Injectable<IAsyncOperationQueue> OperationQueue = new Injectable<IAsyncOperationQueue>();

        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();

        public readonly Injectable<IMenuItemProxy> MenuItemProxy = new Injectable<IMenuItemProxy>();

        public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();

        public readonly Injectable<IRaldetraDiagnosticsTextProvider> TextProvider = new Injectable<IRaldetraDiagnosticsTextProvider>();

        /// <summary>
        /// Set to Loading by EnsureLoaded and to Error by each failure path of _LoadMenuItemsTask.
        /// </summary>
        public ObservableProperty<eState> State { get; protected set; }

        public ObservableProperty<bool> IsLoading { get; protected set; }

        /// <summary>
        /// When true, EnsureLoaded returns at once without starting a load.
        /// </summary>
        public ObservableProperty<bool> IsLoaded { get; protected set; }

        public ObservableProperty<bool> LoadError { get; protected set; }

        /// <summary>
        /// Keys of this map are the exact list of items requested from the proxy on each load.
        /// </summary>
        protected readonly Dictionary<eMenuItemDTO, IObservablePropertyEx> m_map = new Dictionary<eMenuItemDTO, IObservablePropertyEx>();

        /// <summary>
        /// Holds the last server info per item; cleared at the start of every load and read by
        /// Format.
        /// </summary>
        protected readonly Dictionary<eMenuItemDTO, MenuItemInfoDTO> m_infoMap = new Dictionary<eMenuItemDTO, MenuItemInfoDTO>();

        /// <summary>
        /// Inverse of m_map, kept in step by _AddToMap, so a property can find its menu item.
        /// </summary>
        protected readonly Dictionary<IObservablePropertyEx, eMenuItemDTO> m_reverseMap = new Dictionary<IObservablePropertyEx, eMenuItemDTO>();

        /// <summary>
        /// Replaced on every EnsureLoaded; its token goes to the proxy so a cancel ends the fetch
        /// with TaskCanceledException.
        /// </summary>
        protected CancellationTokenSource m_cancellationTokenSource = new CancellationTokenSource();

        public CancellationTokenSource CancellationTokenSource
        {
            get { return m_cancellationTokenSource; }
        }

        public enum eState
        {
            Idle,
            
            Loading,
            
            Loaded,
            
            Error
        }

        #endregion

        #region Constructor

        protected RaldetraDiagnosticsViewModelBase()
            : base(false)
        {
            // Runs the subclass override before the derived constructor body, so only field
            // initializers of the subclass have run at this point.
            this._FillPropertyMap();

            // Properties stay hidden until a load returns their menu item and sets IsVisible.
            this.ObservableProperties.OfType<IObservablePropertyEx>()
                .Each(x => x.IsVisible.Value = false);
        }

        #endregion
        #region Methods

        /// <summary>
        /// Returns None for an unregistered property; for a registered one it wraps whatever
        /// m_infoMap holds, the Null.OfType default when the item is not loaded yet.
        /// </summary>
        private Option<MenuItemInfoDTO> _ItemInfoFor(IObservablePropertyEx prop)
        {
            Check.That<PreCondition>()
                .WithId("180629123613")
                .IsNotNull(prop);

            var menuItem = m_reverseMap.GetValueOrDefault(prop, () => EnumHelper<eMenuItemDTO>.Invalid);
            return menuItem.IsInvalid()
                ? Option<MenuItemInfoDTO>.None
                : (Option<MenuItemInfoDTO>)m_infoMap.GetValueOrDefault(menuItem, Null.OfType<MenuItemInfoDTO>);
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated menu item or property, so each can be registered
        /// only once.
        /// </summary>
        protected void _AddToMap(IObservablePropertyEx prop, eMenuItemDTO menuItem)
        {
            Check.That<PreCondition>()
                .WithId("171017164521")
                .IsNotNull(prop)
                .WithId("171017164531")
                .IsTrue(menuItem.IsValid());

            m_map.Add(menuItem, prop);
            m_reverseMap.Add(prop, menuItem);
        }

        /// <summary>
        /// onCompleted runs from the finally block on every path; success is true only after the
        /// whole response has been processed.
        /// </summary>
        protected async Task _LoadMenuItemsTask(AppStateSnapshot appState, Action<Boolean> onCompleted)
        {
            Check.That<PreCondition>()
                .WithId("171018144940")
                .IsNotNull(appState)
                .WithId("171018144949")
                .IsNotNull(onCompleted);

            Boolean success = false;

            // Stale info and error markers are cleared before the request so a failed load leaves
            // nothing from the previous one.
            m_infoMap.Clear();
            m_map.Values.Each(x => x.ErrorText.Value = String.Empty);

            try
            {
                var task = MenuItemProxy.@_.Get(appState.AuthToken,
                                                appState.CurrentGatewayId,
                                                m_map.Keys,
                                                AppEnvironment.@_.SystemCulture,
                                                m_cancellationTokenSource.Token);

                var responseMessage = await task;

                // A failed response sets LoadError and Error state; the return still reaches
                // onCompleted(false) through finally.
                if (!responseMessage.Success)
                {
                    LoadError.Value = true;

                    UserMessage.Show(TextProvider.@_.ServerError,
                                     UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Error, 
                                     UtilsLite.Patterns.Mvvm.UserMessage.eStyle.Popup);

                    State.Value = eState.Error;
                    return;
                }

                // Keys drop the last four characters of each name, for example "abcdWXYZ" becomes
                // "abcd"; a name under four characters or two names with the same key throw into
                // the general catch.
                var observableMap = this.ObservableProperties
                                        .OfType<ObservableProperty<IMenuItemMeta>>()
                                        .ToDictionary(
                                            x => x.Name.Value.Substring(0, x.Name.Value.Length - 4), // -- RemoveIndex
                                            x => x);

                foreach (var info in responseMessage.Result)
                {
                    m_infoMap[info.Id] = info;
                    this._DoPersist(info);

                    // An id that was not requested has no entry here, so the indexer throws into
                    // the general catch.
                    var prop = m_map[info.Id];

                    if (observableMap.TryGetValue(prop.Name.Value, out var v))
                    {
                        v.Value = info;
                    }

                    prop.IsVisible.Value = true;
                    prop.ErrorText.Value = info.Error ? "ERR" : String.Empty;

                    // Enum items show no unit label; their numeric value becomes a bool, an int,
                    // or option text.
                    if (info.IsEnum)
                    {
                        prop.Label.Value = String.Empty;

                        if (prop is ObservablePropertyEx<Boolean> boolProp)
                        {
                            // Any nonzero value is true, for example 2m gives true.
                            boolProp.Value = info.Value != 0m;
                            continue;
                        }

                        if (prop is ObservablePropertyEx<Int32> intProp)
                        {
                            // Convert.ToInt32 rounds to the nearest integer with ties to even, so
                            // 2.5m gives 2 and 3.5m gives 4.
                            intProp.Value = Convert.ToInt32(info.Value);
                            continue;
                        }

                        // The cast truncates, so 2.7m looks up option 2; a missing option shows an
                        // empty string.
                        prop.Value = info.Options.GetValueOrDefault((Int32)info.Value, () => String.Empty);
                    }
                    else
                    {
                        // These two ids get a fixed unit label that replaces the one from the
                        // server before it is shown.
                        switch (info.Id)
                        {
                            case eMenuItemDTO.ccFlameModulation: info.UnitLabel = "%"; break;
                            case eMenuItemDTO.hwFlowrate: info.UnitLabel = "l/min"; break;
                        }

                        prop.Label.Value = info.UnitLabel;
                        prop.Value = info.Value;
                    }
                }

                success = true;
            }
            catch (InternetUnreachableException)
            {
                UserMessage.Show(TextProvider.@_.InternetUnreachableError,
                                 UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Error,
                                 UtilsLite.Patterns.Mvvm.UserMessage.eStyle.Popup);

                State.Value = eState.Error;
            }
            catch (TaskCanceledException) { /* -- Operation canceled; Do Nothing */ }
            catch (Exception exc)
            {
                ExceptionManager.Manage(exc);
                LoadError.Value = true;

                UserMessage.Show(TextProvider.@_.UnexpectedErrorOccurred,
                                 UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Error, 
                                 UtilsLite.Patterns.Mvvm.UserMessage.eStyle.Popup);

                State.Value = eState.Error;
            }
            finally
            {
                onCompleted(success);
            }
        }

        /// <summary>
        /// Hook called for each received item before its property is updated; the base does
        /// nothing.
        /// </summary>
        protected virtual void _DoPersist(MenuItemInfoDTO item)
        {
        }
        #endregion
        #region Public

        public void EnsureLoaded()
        {
            if (IsLoaded)
            {
                return;
            }

            State.Value = eState.Loading;
            IsLoading.Value = true;

            // The new source must exist before _DoEnsureLoaded so the load uses a token that is
            // not yet cancelled.
            m_cancellationTokenSource = new CancellationTokenSource();
            var appState = AppState.@_.TakeSnapshot();
            LoadError.Value = false;

            _DoEnsureLoaded(appState);
        }

        protected abstract void _DoEnsureLoaded(AppStateSnapshot appState);

        /// <summary>
        /// Only decimal values of a registered, loaded property are culture-formatted, for example
        /// Decimals 2 and 1234.5 give "N2" and "1,234.50" under en-US; all other cases fall back to
        /// ToString.
        /// </summary>
        public String Format<TProp>(ObservableProperty<TProp> prop, TProp value)
        {
            if (typeof(TProp) != typeof(decimal))
            {
                return value.ToString();
            }

            if (!(prop is IObservablePropertyEx obsProp))
            {
                return value.ToString();
            }

            var info = _ItemInfoFor(obsProp);
            if (!info.IsDefined)
            {
                return value.ToString();
            }

            // The cast goes through Object because a generic TProp cannot be cast to decimal
            // directly.
            var dec = (decimal)(Object)value;
            var format = $"N{info.Value.Decimals}";
            return dec.ToString(format, AppEnvironment.@_.SystemCulture);
        }

        /// <summary>
        /// Called from the base constructor, so overrides must not rely on state set in the
        /// subclass constructor body.
        /// </summary>
        protected abstract void _FillPropertyMap();
        #endregion
    }
}
