/*
 * Inflates a banner layout into this view and exposes its title, message and button texts as
 * string properties, plus a contact link and two click commands. Every constructor calls
 * Initialize, which looks up the five text views by resource id. All later members read or write
 * those views directly and keep no copy of the values. Each command setter stores the command and
 * appends the handle returned by SetDetachableClickCommand to a shared list, which Initialize
 * passes to DetachAll.
 */
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;

using Android.Widget;
using Android.Util;
using Android.Content;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Droid.Extensions;
using Android.Graphics;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class ServicesUnavailableBannerView : RelativeLayout
    {
        private TextView _bannerTitleTextView;
        private TextView _bannerMessageTextView;
        private TextView _bannerContactButton;
        private TextView _bannerRefreshButton;
        private TextView _bannerDismissButton;

        private RelayCommand _bannerDismissCommand;
        private RelayCommand _bannerRefreshCommand;
        /// <summary>
        /// Holds one handle per command assignment. Assigning the same command property twice adds
        /// a second handle, and the first one stays in the list.
        /// </summary>
        private List<EventToCommandInfo> _eventToCommandInfo = new();

        public ServicesUnavailableBannerView(Context context) : base(context)
        {
            Initialize();
        }

        public ServicesUnavailableBannerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ServicesUnavailableBannerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public string Title
        {
            get => _bannerTitleTextView.Text;
            set => _bannerTitleTextView.Text = value;
        }

        public string Text
        {
            get => _bannerMessageTextView.Text;
            set => _bannerMessageTextView.Text = value;
        }

        public string RefreshButtonTitle
        {
            get => _bannerRefreshButton.Text;
            set
            {
                _bannerRefreshButton.Text = value;
                // Assigning PaintFlags replaces the whole flag set with UnderlineText alone,
                // instead of adding it to the flags already on the view.
                _bannerRefreshButton.PaintFlags = PaintFlags.UnderlineText;
            }
        }

        public string DismissButtonTitle
        {
            get => _bannerDismissButton.Text;
            set
            {
                _bannerDismissButton.Text = value;
                _bannerDismissButton.PaintFlags = PaintFlags.UnderlineText;
            }
        }

        public RelayCommand RefreshCommand
        {
            get => _bannerRefreshCommand;
            set
            {
                _bannerRefreshCommand = value;
                _eventToCommandInfo.Add(_bannerRefreshButton.SetDetachableClickCommand(_bannerRefreshCommand));
            }
        }

        public RelayCommand DismissCommand
        {
            get => _bannerDismissCommand;
            set
            {
                _bannerDismissCommand = value;
                _eventToCommandInfo.Add(_bannerDismissButton.SetDetachableClickCommand(_bannerDismissCommand));
            }
        }

        /// <summary>
        /// Sets the plain text first, then passes the same title and the link to
        /// AddBoldUnderlineLink with the primary color resource.
        /// </summary>
        public void SetContactButton(string buttonTitle, string buttonLink)
        {
            _bannerContactButton.Text = buttonTitle;
            _bannerContactButton.AddBoldUnderlineLink(buttonTitle, buttonLink, Resource.Color.colorPrimary);
        }

        private void Initialize()
        {
            (Context as Android.App.Activity).LayoutInflater.Inflate(Resource.Layout.ServicesUnavailableBannerView, this, true);
            _eventToCommandInfo.DetachAll();

            _bannerTitleTextView = FindViewById<TextView>(Resource.Id.action_bar_label);
            _bannerMessageTextView = FindViewById<TextView>(Resource.Id.logout_button);
            _bannerContactButton = FindViewById<TextView>(Resource.Id.box_layout_logout);
            _bannerRefreshButton = FindViewById<TextView>(Resource.Id.drawer_logo);
            _bannerDismissButton = FindViewById<TextView>(Resource.Id.drawer_menu_button);
        }
    }
}
