/*
 * Shows one vehicle's section of a sundry invoice. Every constructor inflates a fixed layout into
 * this view and caches its text fields and row container. Bind then fills the vehicle labels and
 * inflates one row per line item. UpdateVatValues later rewrites only the VAT header and each
 * row's amount in place, matching rows to line items by index. Bind appends rows without clearing
 * the container, so calling it again adds a second set of rows.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Sundry;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class SundryInvoiceItemView : LinearLayout
    {
        /// <summary>
        /// Found once in Initialize and written by Bind; only _vatOptionTitle is rewritten
        /// afterwards, by UpdateVatValues.
        /// </summary>
        TextView _associatedVehicleLabel;
        TextView _vehicleDescription;
        TextView _registrationNumber;

        TextView _itemDescriptionTitle;
        TextView _vatOptionTitle;

        /// <summary>
        /// Receives one inflated row per line item. UpdateVatValues reaches rows by child index, so
        /// row i must belong to LineItems[i].
        /// </summary>
        LinearLayout _invoiceLineItemList;

        public SundryInvoiceItemView(Context context) : base(context)
        {
            Initialize();
        }

        public SundryInvoiceItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SundryInvoiceItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public void Bind(SundryInvoiceDetailsViewModel.SundryVehicleViewModel invoiceVehicle)
        {
            _associatedVehicleLabel.Text = invoiceVehicle.AssociatedVehiclesLabel;
            _vehicleDescription.Text = invoiceVehicle.PrimaryVehicleDescription;
            _registrationNumber.Text = invoiceVehicle.Vrm;
            _itemDescriptionTitle.Text = invoiceVehicle.ItemDescriptionLabel;
            _vatOptionTitle.Text = invoiceVehicle.VatHeaderTitle;

            DisplayInvoiceLineItems(invoiceVehicle.LineItems);
        }

        /// <summary>
        /// Bind must have run first with a list of at least this many items, because GetChildAt(i)
        /// expects the row Bind created for item i.
        /// </summary>
        public void UpdateVatValues(SundryInvoiceDetailsViewModel.SundryVehicleViewModel invoiceVehicle)
        {
            _vatOptionTitle.Text = invoiceVehicle.VatHeaderTitle;

            for (int i = 0; i < invoiceVehicle.LineItems.Count; i++)
            {
                // Rows first show GrossAmount from Bind. Here the same field is overwritten with
                // DisplayedValue.
                _invoiceLineItemList.GetChildAt(i).FindViewById<TextView>(Resource.Id.sundry_invoice_line_item_amount_value).Text = invoiceVehicle.LineItems[i].DisplayedValue;
            }
        }

        void DisplayInvoiceLineItems(List<SundryInvoiceDetailsViewModel.ItemDescriptionViewModel> lineItems)
        {
            var totalCount = lineItems.Count;

            for (var i = 0; i < totalCount; i++)
            {
                // Only the last row hides its separator. With 3 items, rows 0 and 1 show it and
                // row 2 does not. An empty list adds no rows.
                bool isSeparatorVisible = i < totalCount - 1;

                var lineItem = CreateLineItemView(lineItems[i], isSeparatorVisible);
                _invoiceLineItemList.AddView(lineItem);
            }
        }

        View CreateLineItemView(SundryInvoiceDetailsViewModel.ItemDescriptionViewModel item, bool isSeparatorVisible)
        {
            // With attachToRoot false the row is only built, and this view supplies its layout
            // parameters; the caller adds it to the list. Context must be an Activity or the cast
            // throws.
            var view = ((Activity)Context).LayoutInflater.Inflate(Resource.Layout.component_sundry_invoice_line_item, this, false);

            view.FindViewById<TextView>(Resource.Id.sundry_invoice_line_item_description_title).Text = item.Name;
            view.FindViewById<TextView>(Resource.Id.sundry_invoice_line_item_amount_value).Text = item.GrossAmount;
            view.FindViewById<View>(Resource.Id.sundry_invoice_line_item_separator).Visibility = isSeparatorVisible ? ViewStates.Visible : ViewStates.Gone;

            return view;
        }

        void Initialize()
        {
            // With attachToRoot true the layout's views become children of this view, and Inflate
            // returns this view itself, so the lookups below search that tree.
            var view = ((Activity)Context).LayoutInflater.Inflate(Resource.Layout.component_sundry_invoice_item, this, true);

            _associatedVehicleLabel = view.FindViewById<TextView>(Resource.Id.sundry_invoice_associated_car_label);
            _vehicleDescription = view.FindViewById<TextView>(Resource.Id.sundry_invoice_car_description_value);
            _registrationNumber = view.FindViewById<TextView>(Resource.Id.sundry_invoice_car_registration_value);
            _itemDescriptionTitle = view.FindViewById<TextView>(Resource.Id.sundry_invoice_line_item_title);
            _vatOptionTitle = view.FindViewById<TextView>(Resource.Id.sundry_invoice_vat_option_title);
            _invoiceLineItemList = view.FindViewById<LinearLayout>(Resource.Id.sundry_invoice_line_items_list);
        }
    }
}
