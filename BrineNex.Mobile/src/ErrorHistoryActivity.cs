/*
 * Shows the current gateway's error history as a scrolling list. OnCreate builds the screen with
 * an empty adapter and sets the no-records text, and OnStart asks the bus error proxy for the
 * history, using the auth token, gateway id and culture. It passes the result to the adapter, or
 * shows a message box when the call fails, is cancelled, cannot reach the gateway or throws. The
 * nested adapter keeps its own array of events and rebinds only when the ordered list of event ids
 * changes. Each row shows the code, the description, the time formatted for the system culture,
 * and an icon chosen by event kind.
 */
using AndroidX.RecyclerView.Widget;
using UtilsLite;
using UtilsLite.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Infrastructure;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using UtilsLite.Patterns;
using Thread = System.Threading.Thread;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ErrorHistoryActivity : FragmentActivityBase
    {
        public override string ScreenName => ScreenClassName.Value.ErrorHistory;

        /// <summary>
        /// OnStart reads this proxy through Value to fetch the history.
        /// </summary>
        public readonly Injectable<IBusErrorProxy> BusErrorProxy = new Injectable<IBusErrorProxy>();

        private Adapter m_adapter;
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_error_history);
            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(Resources.GetString(Resource.String.title_ErrorHistory));


            var txtInfo = FindViewById<TextView>(Resource.Id.txt_Info);
            txtInfo.Text = Resources.GetString(Resource.String.description_NoRecords_ErrorHistory);


            // The adapter starts with zero items, so the list is empty until OnStart delivers
            // data.
            m_adapter = new Adapter(UtilsLite.Collections.EmptyList<ErrorEventDTO>.Instance);
            var viPrograms = FindViewById<RecyclerView>(Resource.Id.lst_ErrorHistory);
            viPrograms.SetLayoutManager(new LinearLayoutManager(this));
            viPrograms.SetAdapter(m_adapter);
        }

        /// <summary>
        /// The intent carries no extras, because the screen takes the gateway and token from
        /// AppState.
        /// </summary>
        public static void StartMe(Context context)
        {
            var intent = new Intent(context, typeof(ErrorHistoryActivity));
            context.StartActivity(intent);
        }

        /// <summary>
        /// OnStart runs on every start, so returning to the screen fetches the history again.
        /// Because the method is async void, every failure must be caught here.
        /// CancellationToken.None means nothing here cancels the request, but a
        /// TaskCanceledException from the proxy is still handled.
        /// </summary>
        protected override async void OnStart()
        {
            base.OnStart();
            try
            {
                var getHistoryResult = await BusErrorProxy.Value.History(AppState.Value.AuthToken, AppState.Value.CurrentGatewayId, SystemCulture.Current, CancellationToken.None);
                if (!getHistoryResult.Success)
                {
                    MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.error_ErrorHistoryFetchFailed), null);
                    return;
                }

                // SetDataSource compares ids, so a refetch that returns the same events does not
                // redraw the list.
                m_adapter.SetDataSource(getHistoryResult.Result, this);
            }
            catch (TaskCanceledException)
            {
                MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.message_OperationCancelled), null);
            }
            catch (InternetUnreachableException)
            {
                MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.message_GatewayUnreachable), null);
            }
            catch (Exception e)
            {
                // Unexpected exceptions are passed to ExceptionManager before the generic
                // communication error is shown.
                ExceptionManager.Manage(e);
                MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.error_CommunicationException), null);
            }
        }


        /// <summary>
        /// Looks up the three row views once for each inflated row, so binding does not search the
        /// view tree again.
        /// </summary>
        class DataHolder : RecyclerView.ViewHolder
        {

            public ImageView ImgItemIcon { get; set; }
            public TextView TxtTitle { get; set; }
            public TextView TxtSubtitle { get; set; }

            public DataHolder(View view) : base(view)
            {
                TxtTitle = view.FindViewById<TextView>(Resource.Id.txt_ItemTitle);
                TxtSubtitle = view.FindViewById<TextView>(Resource.Id.txt_ErrorTime);
                ImgItemIcon = view.FindViewById<ImageView>(Resource.Id.img_itemIcon);
            }
        }

        class Adapter : RecyclerView.Adapter
        {
            private IList<ErrorEventDTO> m_errors;
            private Context m_context;
            public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();

            /// <summary>
            /// The input goes through EmptyIfNull and is copied into an array, so later changes to
            /// the caller's collection do not reach the list.
            /// </summary>
            public Adapter(IEnumerable<ErrorEventDTO> actions)
            {
                m_errors = actions.EmptyIfNull().ToArray();
            }

            public void SetDataSource(IEnumerable<ErrorEventDTO> actions, Context context)
            {
                // Compares UniqueId sequences in order. Old [a,b] with new [a,b] changes nothing,
                // while new [b,a] or [a] replaces the data. The context is stored only when the
                // data changes.
                if (!actions.EmptyIfNull().Select(x => x.UniqueId()).SequenceEqual(m_errors.Select(x => x.UniqueId())))
                {
                    m_errors = actions.EmptyIfNull().ToArray();
                    m_context = context;
                    // Forces a full rebind of all visible rows.
                    NotifyDataSetChanged();
                }
            }

            /// <summary>
            /// The position indexes m_errors directly, so it must stay below ItemCount. The title
            /// reads as code, then " - ", then the description; code 12 with "Low pressure" gives
            /// "12 - Low pressure".
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var dataHolder = (DataHolder)holder;
                var error = m_errors[position];
                var type = error.Eventkind;
                dataHolder.TxtTitle.Text = error.ErrorCode + " - " + error.ErrorDescription;
                dataHolder.TxtSubtitle.Text = error.UtcTime.ToGeneralLongTimeString(AppEnvironment.Value.SystemCulture);
                dataHolder.ImgItemIcon.SetImageResource(_GetIcon(error.Eventkind));
            }


            /// <summary>
            /// Any kind other than Major, Warning or Minor throws during binding rather than
            /// showing a default icon.
            /// </summary>
            private int _GetIcon(eErrorEventKindDTO eventKindDTO)
            {
                switch (eventKindDTO)

                {
                    case eErrorEventKindDTO.Major:
                        return Resource.Drawable.fault;
                    case eErrorEventKindDTO.Warning:
                        return Resource.Drawable.warning;
                    case eErrorEventKindDTO.Minor:
                        return Resource.Drawable.info3;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(eventKindDTO), eventKindDTO, null);
                }
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                // attachToRoot is false because the RecyclerView attaches the row itself.
                var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_errors_history, parent, false);
                return new DataHolder(itemView);
            }

            public override int ItemCount => m_errors.Count;
        }
    }
}
