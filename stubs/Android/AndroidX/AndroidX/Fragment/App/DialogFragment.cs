// Stand-in for AndroidX.Fragment.App.DialogFragment (see stubs/Android/README.md): its dialog shows while the fragment is started.
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public partial class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        bool _cancelable = true;
        bool _dismissed = true;
        bool _viewDestroyed;

        public DialogFragment()
        {
        }

        public Dialog Dialog { get; private set; }

        /// <summary>
        /// This stub fixes the theme at 0, while the library returns the theme given to setStyle,
        /// which is 0 until one is set.
        /// </summary>
        public int Theme => 0;

        public bool Cancelable
        {
            get => _cancelable;
            set
            {
                _cancelable = value;
                Dialog?.SetCancelable(value);
            }
        }

        public virtual void Show(FragmentManager manager, string tag)
        {
            _dismissed = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public virtual void Dismiss() => DismissInternal(false);

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(RequireContext(), Theme);

        public virtual void OnCancel(IDialogInterface dialog)
        {
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (!_viewDestroyed)
                DismissInternal(true);
        }

        public override LayoutInflater OnGetLayoutInflater(Bundle savedInstanceState)
        {
            var inflater = base.OnGetLayoutInflater(savedInstanceState);
            // This stub makes a dialog even for a fragment added with a container. The library
            // shows no dialog in that case, because it sets its shows-dialog flag only when the
            // container id is zero.
            if (State < Created)
                return inflater;
            if (Dialog == null)
            {
                Dialog = OnCreateDialog(savedInstanceState);
                Dialog.SetCancelable(_cancelable);
                Dialog.SetOnCancelListener(this);
                Dialog.SetOnDismissListener(this);
            }
            return LayoutInflater.From(Dialog.Context);
        }

        internal override void AfterViewCreated()
        {
            if (Dialog != null && View != null)
                Dialog.SetContentView(View);
        }

        public override void OnStart()
        {
            base.OnStart();
            if (Dialog != null)
            {
                _viewDestroyed = false;
                Dialog.Show();
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            Dialog?.Hide();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (Dialog != null)
            {
                _viewDestroyed = true;
                Dialog.SetOnDismissListener(null);
                Dialog.Dismiss();
                if (!_dismissed)
                    OnDismiss(Dialog);
                Dialog = null;
            }
        }

        void DismissInternal(bool fromOnDismiss)
        {
            if (_dismissed)
                return;
            _dismissed = true;
            if (Dialog != null)
            {
                Dialog.SetOnDismissListener(null);
                Dialog.Dismiss();
            }
            _viewDestroyed = true;
            if (Manager != null)
            {
                var transaction = Manager.BeginTransaction().Remove(this);
                if (fromOnDismiss)
                    transaction.CommitAllowingStateLoss();
                else
                    transaction.Commit();
            }
        }
    }
}
