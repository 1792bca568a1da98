using CommunityToolkit.Mvvm.Input;
using RenleMex.BuyerApp.Core.Helpers;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Droid
{
    public class EventToCommandTests
    {
        [Fact]
        public void AViewsClickExecutesTheCommand_UntilDetached()
        {
            var executed = 0;
            var button = new Android.Widget.Button(new Android.App.Application());
            var info = EventToCommand.SetDetachableCommand(button, "Click", new RelayCommand(() => executed++));

            button.PerformClick();
            button.PerformClick();
            info.Detach();
            button.PerformClick();

            Assert.Equal(2, executed);
        }
    }
}
