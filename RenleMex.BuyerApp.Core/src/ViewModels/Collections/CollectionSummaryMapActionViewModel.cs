/*
 * Describes one action offered on the collection summary map: getting directions or calling the
 * branch. Private setters mean only the two factories set ActionType and ActionTitle, and they
 * also attach the callback to run when the action is chosen.
 */
using System;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class CollectionSummaryMapActionViewModel
    {
        public Type ActionType { get; private set; }

        public string ActionTitle { get; private set; }

        public Action OnSelected { get; internal set; }

        public static CollectionSummaryMapActionViewModel Directions(Action onSelected)
        {
            return new CollectionSummaryMapActionViewModel
            {
                ActionType = Type.Directions,
                ActionTitle = AppResources.MapActionGetDirections,
                OnSelected = onSelected
            };
        }

        /// <summary>
        /// The branch phone is inserted into the localized call title by string.Format.
        /// </summary>
        public static CollectionSummaryMapActionViewModel PhoneCall(string branchPhone, Action onSelected)
        {
            return new CollectionSummaryMapActionViewModel
            {
                ActionType = Type.PhoneCall,
                ActionTitle = string.Format(AppResources.MapActionCallBranch, branchPhone),
                OnSelected = onSelected
            };
        }

        public enum Type
        {
            Directions, PhoneCall
        }
    }
}
