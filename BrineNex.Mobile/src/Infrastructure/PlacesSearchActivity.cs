/*
 * Shows a place search screen whose input, clear button, progress bar and result rows are tied to
 * a PlacesSearchViewModel through a UIBindingList built in OnCreate. Typing pushes the text into
 * the model, and model property changes come back through OnPropertyChanged, which replays them on
 * the UI thread. Each result becomes a ListItem row whose click reaches this activity's OnClick,
 * which turns the row's position into a SelectPlace command. When the model then sets
 * SelectedPlace, the place is serialized to JSON and returned as the activity result, and the
 * screen closes.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using UtilsLite.Patterns.Mvvm;
using System.Collections.Generic;
using JsonGen;
using Newtonsoft.Json;
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Presentation.Places;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;

namespace BrineNex.Mobile.Infrastructure
{
    [Activity(
        Theme = "@style/PlacesSearchTheme",
        WindowSoftInputMode = SoftInput.StateVisible)]
    public class PlacesSearchActivity : FragmentActivityBase, IPropertyChangedListener, View.IOnClickListener
    {
        #region [  Constants  ]

        public static class OutputIntentKeys
        {
            #region [  Constants  ]

            /// <summary>
            /// Extra key under which the result intent carries the chosen place as a JSON string.
            /// </summary>
            public static string SelectedPlace = "SelectedPlace";

            #endregion
        }

        #endregion
        #region [  ListItem nested type declaration  ]

        /// <summary>
        /// Two-line row view built in code for one search result; its clicks go to the hosting
        /// context when that context implements the click interface.
        /// </summary>
        public class ListItem : LinearLayout
        {
            #region [  Construction  ]

            public ListItem(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// Standard constructor for creating your view programmatically.
            /// </summary>
            /// <param name="context">The activity context.</param>
            public ListItem(Context context) : base(context)
            {
            }

            /// <summary>
            /// Standard constructor for inflating your view.  This constructor is used by the framework.
            /// </summary>
            /// <param name="context">The activity context.</param>
            /// <param name="attrs">A collection of custom XML attributes.</param>
            public ListItem(Context context, IAttributeSet attrs) : base(context, attrs)
            {
            }

            /// <summary>
            /// Another standard constructor for inflating your view.  This constructor
            /// is also used by the framework, but lower down in the view hierarchy.
            /// </summary>
            /// <param name="context">The activity context.</param>
            /// <param name="attrs">A collection of custom XML attributes.</param>
            /// <param name="defStyleAttr">An integer identifier for a style resource.</param>
            public ListItem(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
                defStyleAttr)
            {
            }

            /// <summary>
            /// Another standard constructor for inflating your view.  This constructor
            /// is also used by the framework, but lower down in the view hierarchy.
            /// </summary>
            /// <param name="context">The activity context.</param>
            /// <param name="attrs">A collection of custom XML attributes.</param>
            /// <param name="defStyleAttr">An integer identifier for a style resource.</param>
            /// <param name="defStyleRes">An integer identifier for a style resource.</param>
            public ListItem(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context,
                attrs, defStyleAttr, defStyleRes)
            {
            }

            public ListItem(Context context, string firstLine, string secondLine) : base(context)
            {
                // main layout
                LayoutParameters = new LinearLayout.LayoutParams(
                    LayoutParams.MatchParent,
                    LayoutParams.WrapContent);
                Orientation = Orientation.Vertical;
                SetBackgroundColor(Color.White);
                // The left padding is 50 dp and the other sides 12 dp, each converted to pixels
                // for the current screen density.
                SetPadding(_DpToPixel(50), _DpToPixel(12), _DpToPixel(12), _DpToPixel(12));
                Clickable = true;
                // get the selectable background
                var typedValue = new TypedValue();
                // Looks up the theme's selectable item background so the row shows pressed
                // feedback; the resource found here replaces the white color as the row's
                // background.
                context.Theme.ResolveAttribute(
                    Android.Resource.Attribute.SelectableItemBackground,
                    typedValue, true);
                SetBackgroundResource(typedValue.ResourceId);

                // first line
                var txtName = new TextView(context)
                {
                    LayoutParameters = new RelativeLayout.LayoutParams(
                        RelativeLayout.LayoutParams.MatchParent,
                        RelativeLayout.LayoutParams.WrapContent)
                };
                txtName.SetTextSize(ComplexUnitType.Sp, 18);
                txtName.SetHintTextColor(Color.ParseColor("#333333"));
                txtName.Text = firstLine;
                AddView(txtName);

                // second line
                var txtDetails = new TextView(context)
                {
                    LayoutParameters = new RelativeLayout.LayoutParams(
                        RelativeLayout.LayoutParams.MatchParent,
                        RelativeLayout.LayoutParams.WrapContent)
                };
                txtDetails.SetTextSize(ComplexUnitType.Sp, 15);
                txtDetails.SetHintTextColor(Color.ParseColor("#333333"));
                txtDetails.Text = secondLine;
                AddView(txtDetails);

                // hook the click
                var click = context as IOnClickListener;
                // Inside a View subclass IOnClickListener is View.IOnClickListener;
                // PlacesSearchActivity implements it, so every row it creates reports clicks to
                // its OnClick, while any other context leaves the row without a listener.
                if (click != null) SetOnClickListener(click);
            }

            #endregion

            /// <summary>
            /// Converts density-independent pixels to pixels, rounding to the nearest: at density
            /// 2.625, 12 dp gives 12 * 2.625 + 0.5 = 32.0, so 32 px.
            /// </summary>
            private int _DpToPixel(int dp)
            {
                var scale = Resources.DisplayMetrics.Density;
                return (int)(dp * scale + 0.5f);
            }
        }

        #endregion

        public override string ScreenName => ScreenClassName.X.PlacesSearch;

        #region [  Methods  ]

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PlacesSearchActivity);

            // controls
            var inputText = FindViewById<EditText>(Resource.Id.query);
            var clearButton = FindViewById<ImageButton>(Resource.Id.clearButton);
            var progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            var resultList = FindViewById<LinearLayout>(Resource.Id.places_recycler_view);

            // back button
            FindViewById<ImageButton>(Resource.Id.back).Click += (sender, evArgs) => { Finish(); };

            // bind model
            m_bindingList = Model.X.BindingList(this);
            // Shows the no-internet message each time the bound counter reaches the UI with a
            // value above zero; zero or less is ignored.
            m_bindingList.Binding(x => x.InternetUnreachableCount)
                .ToUIElement<int>(cnt =>
                {
                    if (cnt <= 0) return;
                    MessageBox.X.ShowInfo(this, Resources.GetString(Resource.String.ErrorNoInternetAccess));
                })
                .Add();
            // The clear button is visible only while the model's Clear command is enabled.
            m_bindingList.Binding(x => x.Clear.Enabled)
                .ToUIElement<bool>(visible => ViewHelper.Visible(clearButton, visible))
                .Add();
            m_bindingList.Binding(x => x.Input)
                .ToUIElement<string>(val =>
                {
                    // Writing Text only when it differs stops the model-to-UI push from raising
                    // AfterTextChanged again, which would send the same value back to the model
                    // and move the cursor.
                    if (inputText.Text != val)
                    {
                        inputText.Text = val;
                    }
                })
                .ToModelProperty<string>(prop => prop.Value = inputText.Text)
                .Add();
            m_bindingList.Binding(x => x.FetchingItems)
                .ToUIElement<bool>(val => ViewHelper.Visible(progressBar, val))
                .Add();
            m_bindingList.Binding(x => x.SelectedPlace)
                .ToUIElement<MyPlace>(val =>
                {
                    if (val == null) return;

                    // serialize to text
                    var serializer = JsonSerializerRegistry.Serializer;
                    // Uses the registered JSON serializer when it supports the runtime type and
                    // falls back to Newtonsoft otherwise.
                    var strPlace = serializer.CanSerialize(val.GetType())
                        ? serializer.Serialize(val)
                        : JsonConvert.SerializeObject(val);
                    var intent = new Intent();
                    intent.PutExtra(OutputIntentKeys.SelectedPlace, strPlace);
                    // The result is set before Finish so that the calling activity receives it.
                    SetResult(Result.Ok, intent);
                    Finish();
                })
                .Add();
            // Rebuilds all rows from scratch on every change, adding them in list order, so a
            // row's child index equals its item's index in Items; OnClick depends on this.
            m_bindingList.Binding(x => x.Items)
                .ToUIElement<List<PlacesResponseDTO.ItemDTO>>(list =>
                {
                    // clear list
                    resultList.RemoveAllViews();

                    // hook the click event for each result
                    foreach (var item in list.EmptyIfNull())
                    {
                        // Passing the activity as context is what hooks the row's click to
                        // OnClick.
                        var listItem = new ListItem(this,
                            item.Formatting.Main, item.Formatting.Secondary);
                        resultList.AddView(listItem);
                    }
                })
                .Add();

            // bind controls
            inputText.AfterTextChanged += (sender, evArgs) => m_bindingList.PropagateUIChangesToModel();
            // After this line, a click that reaches the window's content root finishes the
            // activity, like the back button.
            clearButton.Click += (sender, evArgs) => { Model.X.Clear.Execute(); };
            (FindViewById(Android.Resource.Id.Content)).Click += (sender, evArgs) => { Finish(); };

            // Set focus to input text.
            inputText.RequestFocus();
        }

        protected override bool _IgnoreOperationFailed => true;

        /// <summary>
        /// Runs after OnCreate, so m_bindingList already exists here; the counter is cleared before
        /// the refresh so the model no longer holds an earlier positive count when the UI is
        /// redrawn.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            // reset state/counter
            Model.X.InternetUnreachableCount.Value = 0;

            // refresh
            m_bindingList.RefreshUI();
        }

        /// <summary>
        /// Model change notifications are run on the UI thread before the bindings update any view.
        /// </summary>
        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            ActivityHelper.RunOnUiThreadIfRequired(this, () => m_bindingList.PropagateModelChangesToUI(sender, propertyName));
        }

        /// <summary>
        /// Finds the clicked view by reference among the result list's children and passes its
        /// index to SelectPlace; for example, a click on the third row executes SelectPlace with 2.
        /// A view that is not in the list does nothing.
        /// </summary>
        public void OnClick(View v)
        {
            var resultList = FindViewById<LinearLayout>(Resource.Id.places_recycler_view);
            var count = resultList.ChildCount;
            for (var i = 0; i < count; ++i)
            {
                var child = resultList.GetChildAt(i);
                if (child != v) continue;

                Model.X.SelectPlace.Execute(i);
                break;
            }
        }

        #endregion
        #region [  Fields  ]

        /// <summary>
        /// Created in OnCreate and used by OnStart, the text watcher and OnPropertyChanged; it is
        /// null before OnCreate runs.
        /// </summary>
        UIBindingList<PlacesSearchViewModel> m_bindingList;

        #endregion

        #region [  Properties  ]

        public Injectable<PlacesSearchViewModel> Model = new Injectable<PlacesSearchViewModel>();

        #endregion
    }
}
