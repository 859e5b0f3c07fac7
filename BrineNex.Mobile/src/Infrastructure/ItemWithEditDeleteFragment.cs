/*
 * A list-item fragment that shows a title, an optional subtitle and optional edit and delete
 * buttons. NewIstance stores every input in the Arguments bundle under the IntentKey names, and
 * OnCreateView reads them back from there. Button clicks are passed up to the hosting Activity
 * through IItemClickListener, together with the stored item id and an eActionType. The fragment
 * keeps no fields, so all of its state lives in Arguments.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using UtilsLite.Droid;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Infrastructure
{
    public class ItemWithEditDeleteFragment : FragmentBase
    {
        public event EventHandler OnClick;

        /// <summary>
        /// Arguments must already be set, as NewIstance does; if the fragment is created without a
        /// bundle, the first GetString call throws a NullReferenceException.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view=  inflater.Inflate(Resource.Layout.ItemWithEditDelete, container, false);

            var title = Arguments.GetString(IntentKey.Title);
            var subTitle = Arguments.GetString(IntentKey.Subtitle);
            
            var showEdit = Arguments.GetBoolean(IntentKey.ShowEdit);
            var showDelete =  Arguments.GetBoolean(IntentKey.ShowDelete);

            view.FindViewById<TextView>(Resource.Id.txt_title).Text = title;
            var txt_subtitle = view.FindViewById<TextView>(Resource.Id.txt_subtitle);
            // A null or whitespace-only subtitle hides its view. The text is still assigned
            // afterwards, so the view may hold blank text while hidden.
            if (subTitle.IsNullOrBlank(trim:true))
            {
                txt_subtitle.VisibleOrGone(false);
            }
            txt_subtitle.Text = subTitle;

            var btnEdit = view.FindViewById<ImageButton>(Resource.Id.btn_edit);
            // Both handlers are attached even when a button is Gone, so a button made visible
            // later still reports clicks.
            btnEdit.Visibility = showEdit ? ViewStates.Visible:ViewStates.Gone;
            btnEdit.Click += btnEdit_Click;
            var btnDelete=  view.FindViewById<ImageButton>(Resource.Id.btnDelete);
            btnDelete.Click +=btnDelete_Click;
            btnDelete.Visibility = showDelete ? ViewStates.Visible:ViewStates.Gone;

      
            return view;
        }
        
        void btnDelete_Click(object sender, EventArgs e)
        {
            Btn_Click(sender,e,eActionType.Delete);
        }

        void btnEdit_Click(object sender, EventArgs e)
        {
            Btn_Click(sender,e,eActionType.Edit);
        }

        /// <summary>
        /// If the host Activity does not implement IItemClickListener, the click does nothing at
        /// all.
        /// </summary>
        void Btn_Click(object sender, EventArgs e, eActionType actionType)
        {
            if (Activity is IItemClickListener clickListener)
            {
                // The id is read at click time rather than captured in OnCreateView, so it always
                // matches the bundle the fragment currently holds.
                var id = Arguments.GetInt(IntentKey.Id);
                clickListener.OnClick(id, actionType);
            }
        }
        
        /// <summary>
        /// Use this factory rather than the constructor, because OnCreateView relies on each of
        /// these five keys being in Arguments. The title and subtitle may be null here.
        /// </summary>
        public static ItemWithEditDeleteFragment NewIstance(int itemId, String title, String subtitle, bool showEdit,
            bool showDelete)
        {
            var frag = new ItemWithEditDeleteFragment()
            {
                Arguments = new Bundle()
            };

            frag.Arguments.PutInt(IntentKey.Id, itemId);
            frag.Arguments.PutString(IntentKey.Title, title);
            frag.Arguments.PutString(IntentKey.Subtitle, subtitle);
            frag.Arguments.PutBoolean(IntentKey.ShowEdit, showEdit);
            frag.Arguments.PutBoolean(IntentKey.ShowDelete, showDelete);

            return frag;
        }

        public interface IItemClickListener
        {
            void OnClick(int itemId,eActionType actionType);
        }

        /// <summary>
        /// The same constants are used for writing and reading the bundle; renaming one side only
        /// would make the read return its default value.
        /// </summary>
        public static class IntentKey
        {
            public const string Id = "Id";
            public const string Title = "Title";
            public const string Subtitle = "Subtitle";
            public const string ShowEdit = "ShowEdit";
            public const string ShowDelete = "ShowDelete";
        }

        public enum eActionType
        {
            Edit,
            Delete
        }
    }
}
