// Stand-in for AndroidX.Fragment.App.FragmentTransaction (see stubs/Android/README.md): a list of operations its FragmentManager runs.
namespace AndroidX.Fragment.App
{
    public abstract partial class FragmentTransaction : Java.Lang.Object
    {
        public const int TransitFragmentOpen = 4097;

        internal readonly List<BackStackRecord.Op> Ops = new List<BackStackRecord.Op>();
        internal bool AddToBackStackRequested;
        internal string Name;

        public FragmentTransaction Add(Fragment fragment, string tag) => Op(BackStackRecord.Command.Add, fragment, 0, tag);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Op(BackStackRecord.Command.Add, fragment, containerViewId, tag);

        /// <summary>
        /// Any container id is taken here, unlike AndroidX, which throws IllegalArgumentException
        /// when containerViewId is 0.
        /// </summary>
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Op(BackStackRecord.Command.Replace, fragment, containerViewId, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Op(BackStackRecord.Command.Replace, fragment, containerViewId, tag);

        public FragmentTransaction Remove(Fragment fragment) => Op(BackStackRecord.Command.Remove, fragment, 0, null);

        public FragmentTransaction Attach(Fragment fragment) => Op(BackStackRecord.Command.Attach, fragment, 0, null);

        public FragmentTransaction Detach(Fragment fragment) => Op(BackStackRecord.Command.Detach, fragment, 0, null);

        public FragmentTransaction SetPrimaryNavigationFragment(Fragment fragment) => Op(BackStackRecord.Command.SetPrimaryNav, fragment, 0, null);

        public FragmentTransaction AddToBackStack(string name)
        {
            AddToBackStackRequested = true;
            Name = name;
            return this;
        }

        /// <summary>
        /// The flag is ignored here, while AndroidX records it on the transaction.
        /// </summary>
        public FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;

        /// <summary>
        /// The transit is ignored here, while AndroidX records it for the transaction's animations.
        /// </summary>
        public FragmentTransaction SetTransition(int transit) => this;

        public abstract int Commit();

        public abstract int CommitAllowingStateLoss();

        public abstract void CommitNow();

        public abstract void CommitNowAllowingStateLoss();

        FragmentTransaction Op(BackStackRecord.Command command, Fragment fragment, int containerId, string tag)
        {
            Ops.Add(new BackStackRecord.Op(command, fragment, containerId, tag));
            return this;
        }
    }

    internal sealed partial class BackStackRecord : FragmentTransaction
    {
        internal enum Command { Add, Replace, Remove, Attach, Detach, SetPrimaryNav, UnsetPrimaryNav }

        internal sealed class Op
        {
            internal readonly Command Command;
            internal readonly Fragment Fragment;
            internal readonly int ContainerId;
            internal readonly string Tag;

            internal Op(Command command, Fragment fragment, int containerId, string tag)
            {
                Command = command;
                Fragment = fragment;
                ContainerId = containerId;
                Tag = tag;
            }

            internal Op Inverse() => new Op(Command switch
            {
                Command.Add => Command.Remove,
                Command.Remove => Command.Add,
                Command.Attach => Command.Detach,
                Command.Detach => Command.Attach,
                Command.SetPrimaryNav => Command.UnsetPrimaryNav,
                _ => Command.SetPrimaryNav,
            }, Fragment, ContainerId, Tag);
        }

        readonly FragmentManager _manager;
        bool _committed;

        internal BackStackRecord(FragmentManager manager)
        {
            _manager = manager;
        }

        public override int Commit()
        {
            Check();
            _manager.Enqueue(Run);
            // This is always -1 here, while AndroidX returns the back stack entry's id when
            // AddToBackStack was called.
            return -1;
        }

        public override int CommitAllowingStateLoss() => Commit();

        public override void CommitNow()
        {
            Check();
            // AndroidX throws IllegalStateException here, not InvalidOperationException.
            if (AddToBackStackRequested)
                throw new InvalidOperationException("This transaction is already being added to the back stack");
            _manager.ExecutePendingTransactions();
            Run();
        }

        public override void CommitNowAllowingStateLoss() => CommitNow();

        void Check()
        {
            // A second commit throws InvalidOperationException in this stub, while AndroidX throws
            // IllegalStateException.
            if (_committed)
                throw new InvalidOperationException("commit already called");
            _committed = true;
        }

        // Replace becomes the removal of the container's fragments and an add, as the manager runs it.
        void Run()
        {
            var expanded = new List<Op>();
            var added = _manager.Fragments.ToList();
            foreach (var op in Ops)
            {
                if (op.Command == Command.Replace)
                {
                    foreach (var old in added.Where(f => f.ContainerId == op.ContainerId && f != op.Fragment).ToList())
                    {
                        expanded.Add(new Op(Command.Remove, old, old.ContainerId, null));
                        added.Remove(old);
                    }
                    expanded.Add(new Op(Command.Add, op.Fragment, op.ContainerId, op.Tag));
                    added.Add(op.Fragment);
                }
                else
                {
                    expanded.Add(op);
                    if (op.Command == Command.Add)
                        added.Add(op.Fragment);
                    else if (op.Command == Command.Remove)
                        added.Remove(op.Fragment);
                }
            }
            Ops.Clear();
            Ops.AddRange(expanded);
            _manager.Execute(this);
        }
    }
}
