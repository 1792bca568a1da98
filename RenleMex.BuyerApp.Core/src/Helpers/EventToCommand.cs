using System;
using System.Reflection;
using System.Windows.Input;

namespace RenleMex.BuyerApp.Core.Helpers
{
    /// <summary>
    /// Subscribes a named event of any object to a command, by reflection: each time the event is
    /// raised the command executes, if it can. With no event name, the object's Click is used.
    /// </summary>
    public static class EventToCommand
    {
        public static EventToCommandInfo SetDetachableCommand(object element, string eventName, ICommand command)
        {
            eventName = string.IsNullOrEmpty(eventName) ? "Click" : eventName;
            var eventInfo = element.GetType().GetEvent(eventName)
                ?? throw new ArgumentException($"{element.GetType()} has no event {eventName}.", nameof(eventName));
            return new EventToCommandInfo(element, eventInfo, command);
        }
    }

    /// <summary>
    /// The subscription made by <see cref="EventToCommand.SetDetachableCommand"/>; Detach removes it.
    /// </summary>
    public class EventToCommandInfo
    {
        private readonly object _element;
        private readonly EventInfo _eventInfo;
        private readonly ICommand _command;
        private Delegate _handler;

        internal EventToCommandInfo(object element, EventInfo eventInfo, ICommand command)
        {
            _element = element;
            _eventInfo = eventInfo;
            _command = command;

            // The handler takes the event's own argument type, so any (sender, args) event fits.
            var argsType = eventInfo.EventHandlerType.GetMethod("Invoke").GetParameters()[1].ParameterType;
            var onEvent = typeof(EventToCommandInfo).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(argsType);
            _handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, onEvent);
            eventInfo.AddEventHandler(element, _handler);
        }

        public void Detach()
        {
            if (_handler != null)
            {
                _eventInfo.RemoveEventHandler(_element, _handler);
                _handler = null;
            }
        }

        private void OnEvent<TArgs>(object sender, TArgs e)
        {
            if (_command.CanExecute(null))
            {
                _command.Execute(null);
            }
        }
    }
}
