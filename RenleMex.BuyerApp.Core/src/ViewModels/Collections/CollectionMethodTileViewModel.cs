/*
 * Models one selectable tile for choosing a collection method. Three factories build tiles for
 * single transporter, multi transporter and driver, each taking the method type and a selection
 * callback. Only the single-transporter tile starts selected, so a set built from all three begins
 * with that choice. IsSelected raises change notifications so the tile view can update.
 */
using System;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class CollectionMethodTileViewModel : ViewModelBase
    {
        private bool _isSelected;

        public CollectionSummaryViewModel.CollectionMethodType CollectionMethodType { get; set; }

        public string Title { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        /// <summary>
        /// Stored for the view to invoke with this tile. Its internal setter means only code in the
        /// same assembly, such as the factories, can assign it.
        /// </summary>
        public Action<CollectionMethodTileViewModel> OnSelected { get; internal set; }

        /// <summary>
        /// The type argument is stored as given; nothing checks that it matches the title chosen
        /// here.
        /// </summary>
        public static CollectionMethodTileViewModel SingleTransporter(CollectionSummaryViewModel.CollectionMethodType type, Action<CollectionMethodTileViewModel> onSelected)
        {
            return new CollectionMethodTileViewModel
            {
                CollectionMethodType = type,
                Title = AppResources.CollectionSingleTransporterTitle,
                IsSelected = true,
                OnSelected = onSelected
            };
        }

        public static CollectionMethodTileViewModel MultiTransporter(CollectionSummaryViewModel.CollectionMethodType type, Action<CollectionMethodTileViewModel> onSelected)
        {
            return new CollectionMethodTileViewModel
            {
                CollectionMethodType = type,
                Title = AppResources.CollectionMultiTransporterTitle,
                IsSelected = false,
                OnSelected = onSelected
            };
        }

        public static CollectionMethodTileViewModel Driver(CollectionSummaryViewModel.CollectionMethodType type, Action<CollectionMethodTileViewModel> onSelected)
        {
            return new CollectionMethodTileViewModel
            {
                CollectionMethodType = type,
                Title = AppResources.CollectionDriverTitle,
                IsSelected = false,
                OnSelected = onSelected
            };
        }
    }
}
