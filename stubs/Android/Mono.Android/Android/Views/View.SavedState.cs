// Stand-in for Android.Views.View's saved state: as SaveHierarchyState does, each view with an id keeps what it saves under its id (most views
// save nothing; a pager its current page), which RestoreHierarchyState gives back to the views with those ids (see stubs/Android/README.md).
namespace Android.Views
{
    public partial class View
    {
        internal virtual object OnSaveInstanceState() => null;

        internal virtual void OnRestoreInstanceState(object state)
        {
        }

        internal void SaveHierarchyState(Dictionary<int, object> container)
        {
            if (Id != NoId && OnSaveInstanceState() is object state)
                container[Id] = state;
            if (this is ViewGroup group)
                foreach (var child in group.Children)
                    child.SaveHierarchyState(container);
        }

        internal void RestoreHierarchyState(Dictionary<int, object> container)
        {
            if (Id != NoId && container.TryGetValue(Id, out var state))
                OnRestoreInstanceState(state);
            if (this is ViewGroup group)
                foreach (var child in group.Children.ToList())
                    child.RestoreHierarchyState(container);
        }
    }
}
