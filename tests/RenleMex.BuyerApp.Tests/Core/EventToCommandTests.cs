using System;
using CommunityToolkit.Mvvm.Input;
using RenleMex.BuyerApp.Core.Helpers;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Core
{
    public class EventToCommandTests
    {
        public class Button
        {
            public event EventHandler<EventArgs> Pressed;

            public void Press() => Pressed?.Invoke(this, EventArgs.Empty);
        }

        [Fact]
        public void TheNamedEventExecutesTheCommand_UntilDetached()
        {
            var executed = 0;
            var button = new Button();
            var info = EventToCommand.SetDetachableCommand(button, nameof(Button.Pressed), new RelayCommand(() => executed++));

            button.Press();
            button.Press();
            info.Detach();
            button.Press();

            Assert.Equal(2, executed);
        }
    }
}
