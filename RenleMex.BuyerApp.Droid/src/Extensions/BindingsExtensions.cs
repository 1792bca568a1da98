/*
 * Helpers for MVVM Light bindings and event-to-command links that a screen keeps in lists and
 * detaches together. A command link can be attached without naming an event, in which case the
 * event is chosen from the control's type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Extensions
{
	public static class BindingsExtensions
	{
		public static void DetachAll(this List<Binding> self)
		{
			self.ForEach(binding => binding.Detach());
			// Clearing after detaching lets the same list be refilled without detaching old
			// entries a second time.
			self.Clear();
		}

		public static EventToCommandInfo SetDetachableCommand(this object element, ICommand command, string eventName = null)
		{
			if (string.IsNullOrEmpty(eventName))
			{
				// For types that are neither CheckBox nor Button, the name stays null and is
				// passed on as null.
				eventName = element.GetType().GetDefaultEventNameForControl();
			}

			return EventToCommand.SetDetachableCommand(element, eventName, command);
		}

		public static EventToCommandInfo SetDetachableClickCommand(this Android.Views.View element, ICommand command)
		{
			return element.SetDetachableCommand(command, "Click");
		}

		public static void DetachAll(this List<EventToCommandInfo> self)
		{
			self.ForEach(eventToCommandInfo => eventToCommandInfo.Detach());
			self.Clear();
		}

		static string GetDefaultEventNameForControl(this Type type)
		{
			string eventName = default;

			// CheckBox is tested before Button because Android's CheckBox derives from Button; in
			// the other order, checkboxes would bind to Click instead of CheckedChange.
			if (type == typeof(CheckBox) || typeof(CheckBox).IsAssignableFrom(type))
			{
				eventName = "CheckedChange";
			}
			else if (type == typeof(Button) || typeof(Button).IsAssignableFrom(type))
			{
				eventName = "Click";
			}

			return eventName;
		}
	}
}
