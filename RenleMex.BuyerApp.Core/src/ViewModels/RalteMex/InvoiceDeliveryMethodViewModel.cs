/*
 * Represents one selectable invoice delivery choice, either delivery or collection, with a
 * localized title. Its factory methods create unselected instances that carry a callback for when
 * the choice is picked. IsSelected raises change notifications through the MVVM Light base class
 * so bound views update.
 */
using GalaSoft.MvvmLight;
using RenleMex.BuyerApp.Core.Resx;
using System;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class InvoiceDeliveryMethodViewModel : ViewModelBase
    {
        private bool _isSelected;

        public InvoiceDeliveryMethodType InvoiceDeliveryMethodType { get; set; }
        public string Title { get; set; }

        public bool IsSelected 
        { 
            get => _isSelected;
            // Set updates the field and raises PropertyChanged only when the new value differs
            // from the current one.
            set => Set(ref _isSelected, value);
        }

        /// <summary>
        /// The setter is internal, so code outside this assembly can read the callback but cannot
        /// replace it.
        /// </summary>
        public Action OnSelected { get; internal set; }

        /// <summary>
        /// Both factories create an unselected option and store the caller's callback unchanged.
        /// </summary>
        public static InvoiceDeliveryMethodViewModel Delivery(Action onSelected)
        {
            return new InvoiceDeliveryMethodViewModel
            {
                InvoiceDeliveryMethodType = InvoiceDeliveryMethodType.Delivery,
                Title = AppResources.InvoiceDeliveryMethodDelivery,
                IsSelected = false,
                OnSelected = onSelected
            };
        }

        public static InvoiceDeliveryMethodViewModel Collection(Action onSelected)
        {
            return new InvoiceDeliveryMethodViewModel
            {
                InvoiceDeliveryMethodType = InvoiceDeliveryMethodType.Collection,
                Title = AppResources.InvoiceDeliveryMethodCollection,
                IsSelected = false,
                OnSelected = onSelected
            };
        }
    }
}
