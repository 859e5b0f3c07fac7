// Stand-in for AndroidX.Fragment and the older Android.Support.V4.App it replaced (not served
// here; the AndroidX types derive from the older ones, so code naming either works): a committed transaction runs the fragment's
// lifecycle up to its host's state; the host's lifecycle is passed on to its fragments.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.StandIn;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class FragmentActivity : Activity
    {
        public FragmentActivity() { m_manager = new AndroidX.Fragment.App.FragmentManager(this, null); }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { m_manager = new AndroidX.Fragment.App.FragmentManager(this, null); }

        readonly AndroidX.Fragment.App.FragmentManager m_manager;
        public virtual FragmentManager SupportFragmentManager => m_manager;
        internal readonly Dictionary<int, Fragment> FragmentRequests = new Dictionary<int, Fragment>();

        internal override void PerformCreate() { base.PerformCreate(); SupportFragmentManager.DispatchState(FragmentManager.ViewCreated); }
        internal override void PerformStart() { base.PerformStart(); SupportFragmentManager.DispatchState(FragmentManager.Started); }
        internal override void PerformResume() { base.PerformResume(); SupportFragmentManager.DispatchState(FragmentManager.Resumed); }
        internal override void PerformPause() { SupportFragmentManager.DispatchState(FragmentManager.Started); base.PerformPause(); }
        internal override void PerformStop() { SupportFragmentManager.DispatchState(FragmentManager.ViewCreated); base.PerformStop(); }
        internal override void PerformDestroy() { SupportFragmentManager.DispatchState(FragmentManager.Gone); base.PerformDestroy(); }

        /// <summary>Passes a result asked for by a fragment on to it.</summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // A result goes only to the fragment that last called StartActivityForResult with that
            // raw request code, and the entry is removed when it is used. AndroidX records which
            // fragment asked in its own way instead; here an activity that overrides this and
            // expects to see every code will not get the ones a fragment asked for.
            if (FragmentRequests.Remove(requestCode, out var fragment)) fragment.OnActivityResult(requestCode, (int)resultCode, data);
        }

        public override void OnBackPressed() => base.OnBackPressed();
    }

    public class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal int State;
        internal FragmentManager Manager;
        internal int ContainerId;
        AndroidX.Fragment.App.FragmentManager m_childManager;

        public virtual FragmentActivity Activity => Manager?.Host;
        public virtual Context Context => Activity;
        public virtual Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public int Id => ContainerId;
        public virtual View View { get; internal set; }
        public bool IsAdded => Manager != null;
        /// <summary>
        /// Always false in this stub, unlike AndroidX, which sets it after Detach. Here Detach
        /// removes the fragment, so it passes OnDestroy and OnDetach instead of only losing its
        /// view.
        /// </summary>
        public bool IsDetached => false;
        public bool IsRemoving { get; internal set; }
        public bool IsResumed => State >= FragmentManager.Resumed;
        public bool IsHidden { get; internal set; }
        public bool IsVisible => IsAdded && !IsHidden && View != null && View.IsShown;
        public bool IsInLayout => false;
        public bool IsStateSaved => false;
        public virtual bool RetainInstance { get; set; }
        public virtual bool UserVisibleHint { get; set; } = true;
        public virtual bool HasOptionsMenu { get; set; }
        public void SetHasOptionsMenu(bool hasMenu) => HasOptionsMenu = hasMenu;
        public virtual Fragment ParentFragment => Manager?.ParentFragment;
        public virtual Fragment TargetFragment { get; private set; }
        public virtual int TargetRequestCode { get; private set; }
        public virtual void SetTargetFragment(Fragment fragment, int requestCode) { TargetFragment = fragment; TargetRequestCode = requestCode; }
        public virtual FragmentManager FragmentManager => Manager;
        public virtual FragmentManager ParentFragmentManager => Manager;
        public virtual FragmentManager ChildFragmentManager => m_childManager ??= new AndroidX.Fragment.App.FragmentManager(Activity, this);
        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Instance;
        public virtual LayoutInflater LayoutInflater => new LayoutInflater(Context);

        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment not attached to an activity.");
        public Context RequireContext() => Context ?? throw new Java.Lang.IllegalStateException("Fragment not attached to a context.");
        public View RequireView() => View ?? throw new Java.Lang.IllegalStateException("Fragment did not return a View.");
        public Bundle RequireArguments() => Arguments ?? throw new Java.Lang.IllegalStateException("Fragment does not have any arguments.");
        public FragmentManager RequireFragmentManager() => Manager ?? throw new Java.Lang.IllegalStateException("Fragment not associated with a fragment manager.");
        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public string GetText(int resId) => Resources.GetString(resId);

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnLowMemory() { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void StartActivity(Intent intent) => Activity.StartActivity(intent);
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            Activity.FragmentRequests[requestCode] = this;
            Activity.StartActivityForResult(intent, requestCode);
        }
        /// <summary>
        /// No permission dialog is shown in this stub. The result is posted to the UI thread with
        /// the grants that GrantedPermissions gives, where Android would first ask the user.
        /// </summary>
        public virtual void RequestPermissions(string[] permissions, int requestCode) =>
            UiThread.Post(() => OnRequestPermissionsResult(requestCode, permissions, Android.Content.GrantedPermissions.Grant(permissions)));
        public virtual bool ShouldShowRequestPermissionRationale(string permission) => false;

        /// <summary>Brings the fragment to the state (Gone..Resumed), running the lifecycle steps in order.</summary>
        internal virtual void MoveToState(int target)
        {
            while (State < target)
            {
                switch (State)
                {
                    case FragmentManager.Gone:
                        // savedInstanceState is null here and at every other lifecycle call in
                        // this stub. OnSaveInstanceState is never called, so no state is carried
                        // over as Android does after the fragment is recreated.
                        OnAttach(Context);
                        OnCreate(null);
                        m_childManager?.DispatchState(FragmentManager.Created);
                        break;
                    case FragmentManager.Created:
                        _CreateView();
                        break;
                    case FragmentManager.ViewCreated:
                        OnStart();
                        break;
                    case FragmentManager.Started:
                        OnResume();
                        break;
                }
                State++;
                m_childManager?.DispatchState(State);
            }
            while (State > target)
            {
                m_childManager?.DispatchState(State - 1);
                switch (State)
                {
                    case FragmentManager.Resumed: OnPause(); break;
                    case FragmentManager.Started: OnStop(); break;
                    case FragmentManager.ViewCreated:
                        OnDestroyView();
                        View?.Let(v => (v.Parent as ViewGroup)?.RemoveView(v));
                        View = null;
                        break;
                    case FragmentManager.Created: OnDestroy(); OnDetach(); break;
                }
                State--;
            }
        }

        internal virtual void _CreateView()
        {
            ViewGroup container = ContainerId != 0 ? Manager.FindContainer(ContainerId) : null;
            var view = OnCreateView(new LayoutInflater(Context), container, null);
            View = view;
            if (view != null)
            {
                if (container != null && view.Parent == null) container.AddView(view);
                OnViewCreated(view, null);
            }
            OnActivityCreated(null);
            OnViewStateRestored(null);
        }
    }

    static class ViewLet
    {
        public static void Let(this View v, Action<View> action) => action(v);
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal const int Gone = 0, Created = 1, ViewCreated = 2, Started = 3, Resumed = 4;

        protected internal FragmentManager(FragmentActivity host, Fragment parent) { Host = host; ParentFragment = parent; m_state = parent?.State ?? Created; }
        protected internal readonly FragmentActivity Host;
        protected internal readonly Fragment ParentFragment;
        readonly List<Fragment> m_added = new List<Fragment>();
        int m_state;

        public virtual IList<Fragment> Fragments => m_added.ToList();
        public virtual FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public virtual Fragment FindFragmentByTag(string tag) => m_added.LastOrDefault(f => f.Tag == tag);
        public virtual Fragment FindFragmentById(int id) => m_added.LastOrDefault(f => f.Id == id);
        /// <summary>
        /// Returns false because Commit has already run every operation synchronously. AndroidX's
        /// Commit only schedules a transaction on the main thread, so code that relies on it not
        /// running yet behaves differently here.
        /// </summary>
        public virtual bool ExecutePendingTransactions() => false;
        /// <summary>
        /// Always 0 in this stub: AddToBackStack is ignored, so neither back press nor a pop undoes
        /// a transaction, unlike AndroidX.
        /// </summary>
        public virtual int BackStackEntryCount => 0;
        public virtual bool IsStateSaved => false;
        public virtual bool IsDestroyed => m_state == Gone;

        internal ViewGroup FindContainer(int id) =>
            ParentFragment != null ? ParentFragment.View?.FindViewById<ViewGroup>(id) : Host.FindViewById<ViewGroup>(id);

        internal void Add(Fragment f, int containerId, string tag)
        {
            if (m_added.Contains(f)) return;
            f.Manager = this;
            f.ContainerId = containerId;
            if (tag != null) f.Tag = tag;
            f.IsRemoving = false;
            m_added.Add(f);
            f.MoveToState(m_state);
        }

        internal void Remove(Fragment f)
        {
            if (!m_added.Remove(f)) return;
            f.IsRemoving = true;
            f.MoveToState(Gone);
            f.Manager = null;
        }

        internal void Replace(int containerId, Fragment f, string tag)
        {
            foreach (var old in m_added.Where(x => x.ContainerId == containerId && x != f).ToList()) Remove(old);
            Add(f, containerId, tag);
        }

        internal void SetHidden(Fragment f, bool hidden)
        {
            if (f.IsHidden == hidden) return;
            f.IsHidden = hidden;
            if (f.View != null) f.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            f.OnHiddenChanged(hidden);
        }

        /// <summary>Moves the fragments to the host's new state.</summary>
        internal void DispatchState(int state)
        {
            m_state = state;
            foreach (var f in m_added.ToList()) f.MoveToState(m_state);
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager m_manager;
        readonly List<Action> m_ops = new List<Action>();
        protected internal FragmentTransaction(FragmentManager manager) { m_manager = manager; }

        public virtual FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public virtual FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { m_ops.Add(() => m_manager.Add(fragment, containerViewId, tag)); return this; }
        public virtual FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);
        public virtual FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
        public virtual FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) { m_ops.Add(() => m_manager.Replace(containerViewId, fragment, tag)); return this; }
        public virtual FragmentTransaction Remove(Fragment fragment) { m_ops.Add(() => m_manager.Remove(fragment)); return this; }
        public virtual FragmentTransaction Hide(Fragment fragment) { m_ops.Add(() => m_manager.SetHidden(fragment, true)); return this; }
        public virtual FragmentTransaction Show(Fragment fragment) { m_ops.Add(() => m_manager.SetHidden(fragment, false)); return this; }
        public virtual FragmentTransaction Detach(Fragment fragment) => Remove(fragment);
        public virtual FragmentTransaction Attach(Fragment fragment) { m_ops.Add(() => m_manager.Add(fragment, fragment.ContainerId, fragment.Tag)); return this; }
        public virtual FragmentTransaction AddToBackStack(string name) => this;
        public virtual FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public virtual FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
        public virtual FragmentTransaction SetTransition(int transit) => this;
        public virtual FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;

        /// <summary>Runs the operations now, with the fragments' lifecycle.</summary>
        public virtual int Commit() { foreach (var op in m_ops) op(); m_ops.Clear(); return 0; }
        public virtual int CommitAllowingStateLoss() => Commit();
        public virtual void CommitNow() => Commit();
        public virtual void CommitNowAllowingStateLoss() => Commit();
    }

    public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        public const int StyleNormal = 0, StyleNoTitle = 1, StyleNoFrame = 2, StyleNoInput = 3;
        public DialogFragment() { }
        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual Dialog Dialog { get; private set; }
        public virtual bool Cancelable { get; set; } = true;
        public virtual bool ShowsDialog { get; set; } = true;
        public virtual int Theme { get; private set; }
        public virtual void SetStyle(int style, int theme) => Theme = theme;
        public virtual void SetupDialog(Dialog dialog, int style) { }

        public virtual void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();
        public virtual int Show(FragmentTransaction transaction, string tag) => transaction.Add(this, tag).Commit();
        public virtual void ShowNow(FragmentManager manager, string tag) => Show(manager, tag);
        public virtual void Dismiss() => Manager?.BeginTransaction().Remove(this).Commit();
        public virtual void DismissAllowingStateLoss() => Dismiss();

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity, Theme);
        public virtual void OnCancel(IDialogInterface dialog) { }
        public virtual void OnDismiss(IDialogInterface dialog) { if (Manager != null && !IsRemoving) Dismiss(); }

        internal override void _CreateView()
        {
            if (ShowsDialog)
            {
                Dialog = OnCreateDialog(null);
                SetupDialog(Dialog, StyleNormal);
                Dialog.SetCancelable(Cancelable);
                Dialog.OwnerFragment = this;
            }
            base._CreateView();
            if (Dialog != null && View != null && View.Parent == null) Dialog.SetContentView(View);
        }

        internal override void MoveToState(int target)
        {
            int before = State;
            base.MoveToState(target);
            if (Dialog == null) return;
            if (before < FragmentManager.Started && State >= FragmentManager.Started) Dialog.Show();
            if (before >= FragmentManager.Started && State < FragmentManager.Started) Dialog.Hide();
            if (State < FragmentManager.ViewCreated) { var d = Dialog; Dialog = null; d.OwnerFragment = null; d.Dismiss(); }
        }
    }

    public abstract class FragmentPagerAdapter : global::AndroidX.ViewPager.Widget.PagerAdapter
    {
        public const int BehaviorSetUserVisibleHint = 0, BehaviorResumeOnlyCurrentFragment = 1;
        readonly FragmentManager m_manager;
        protected FragmentPagerAdapter(FragmentManager fm) { m_manager = fm; }
        protected FragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// behavior is ignored in this stub. Every page's fragment follows the manager's state and
        /// is resumed with it, where AndroidX's BehaviorResumeOnlyCurrentFragment holds pages other
        /// than the current one at started.
        /// </summary>
        protected FragmentPagerAdapter(FragmentManager fm, int behavior) { m_manager = fm; }
        public abstract Fragment GetItem(int position);
        public virtual long GetItemId(int position) => position;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            string tag = "android:switcher:" + container.Id + ":" + GetItemId(position);
            var fragment = m_manager.FindFragmentByTag(tag) ?? GetItem(position);
            // A fragment found by its tag is already added, so Add returns early. One that
            // DestroyItem detached was removed and cannot be found, so GetItem makes a new
            // instance, where AndroidX would attach the old one again.
            m_manager.BeginTransaction().Add(container.Id, fragment, tag).Commit();
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj) => m_manager.BeginTransaction().Detach((Fragment)obj).Commit();
        public override bool IsViewFromObject(View view, Java.Lang.Object obj) => ((Fragment)obj).View == view;
    }

    public abstract class FragmentStatePagerAdapter : FragmentPagerAdapter
    {
        protected FragmentStatePagerAdapter(FragmentManager fm) : base(fm) { }
        protected FragmentStatePagerAdapter(FragmentManager fm, int behavior) : base(fm, behavior) { }
        protected FragmentStatePagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// No saved state is kept for the page, unlike AndroidX's FragmentStatePagerAdapter, which
        /// saves a removed fragment's state and restores it when the page comes back.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj) => ((Fragment)obj).Manager?.BeginTransaction().Remove((Fragment)obj).Commit();
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Android.Support.V4.App.FragmentActivity
    {
        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override FragmentManager SupportFragmentManager => (FragmentManager)base.SupportFragmentManager;
    }

    public class Fragment : Android.Support.V4.App.Fragment
    {
        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override FragmentManager FragmentManager => (FragmentManager)base.FragmentManager;
        public override FragmentManager ParentFragmentManager => (FragmentManager)base.ParentFragmentManager;
        public override FragmentManager ChildFragmentManager => (FragmentManager)base.ChildFragmentManager;
    }

    public class DialogFragment : Android.Support.V4.App.DialogFragment
    {
        public DialogFragment() { }
        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override FragmentManager FragmentManager => (FragmentManager)base.FragmentManager;
        public override FragmentManager ParentFragmentManager => (FragmentManager)base.ParentFragmentManager;
        public override FragmentManager ChildFragmentManager => (FragmentManager)base.ChildFragmentManager;
    }

    public class FragmentManager : Android.Support.V4.App.FragmentManager
    {
        protected internal FragmentManager(Android.Support.V4.App.FragmentActivity host, Android.Support.V4.App.Fragment parent) : base(host, parent) { }
        public override FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
    }

    public class FragmentTransaction : Android.Support.V4.App.FragmentTransaction
    {
        protected internal FragmentTransaction(FragmentManager manager) : base(manager) { }
    }

    public abstract class FragmentPagerAdapter : Android.Support.V4.App.FragmentPagerAdapter
    {
        protected FragmentPagerAdapter(Android.Support.V4.App.FragmentManager fm) : base(fm) { }
        protected FragmentPagerAdapter(Android.Support.V4.App.FragmentManager fm, int behavior) : base(fm, behavior) { }
        protected FragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public abstract class FragmentStatePagerAdapter : Android.Support.V4.App.FragmentStatePagerAdapter
    {
        protected FragmentStatePagerAdapter(Android.Support.V4.App.FragmentManager fm) : base(fm) { }
        protected FragmentStatePagerAdapter(Android.Support.V4.App.FragmentManager fm, int behavior) : base(fm, behavior) { }
        protected FragmentStatePagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace Android.Views
{
    public class MenuInflater : Java.Lang.Object { public void Inflate(int menuRes, IMenu menu) { } }
}

namespace Java.Lang
{
    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message) { }
    }
}
