using System.Collections.ObjectModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Droid.Extensions;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Droid
{
    public class ObservingPlainRecyclerViewAdapterTests
    {
        class Row : RecyclerView.ViewHolder
        {
            public Row(View itemView) : base(itemView) { }
        }

        [Fact]
        public void TheRecyclerViewsRowsFollowTheCollection_AddRemoveReset()
        {
            var items = new ObservableCollection<string> { "a", "b" };
            var recyclerView = new RecyclerView(new Android.App.Application());
            recyclerView.SetAdapter(items.GetRecyclerViewAdapter(
                (parent, viewType) => new Row(new TextView(parent.Context)),
                (holder, item, position) => ((TextView)holder.ItemView).Text = item));

            string Rows()
            {
                Looper.MainLooper.RunPending();
                return string.Join(",", Enumerable.Range(0, recyclerView.ChildCount).Select(i => ((TextView)recyclerView.GetChildAt(i)).Text));
            }

            Assert.Equal("a,b", Rows());
            items.Insert(1, "c");
            Assert.Equal("a,c,b", Rows());
            items.RemoveAt(0);
            Assert.Equal("c,b", Rows());
            items.Clear();
            Assert.Equal("", Rows());
            items.Add("d");
            Assert.Equal("d", Rows());
        }
    }
}
