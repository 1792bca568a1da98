/*
 * Top image strip shared by the vehicle details, live sale and purchase details lists. A view
 * pager shows one page per image view model, and MVVM Light bindings keep the registration, index
 * label, video visibility and selected page in step with the view model. The selected page flows
 * both ways: from PageSelected into CurrentlyVisibleImage, and from that property back into the
 * pager. Each Bind overload first releases the previous model's event and bindings. Picasso
 * prefetch requests are tagged with the holder so they can be cancelled together.
 */
using System;
using System.Collections.Generic;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using Square.Picasso;
using Picasso = Square.Picasso.Picasso;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;

public class VehicleDetailsImagesViewHolder : RecyclerView.ViewHolder, IVehicleDetailsCell, ILiveSaleCell,
    IPurchaseDetailsCell, ISafeDisposable
{
    private VehicleDetailsImagesCellViewModel? _viewModel;
    private readonly IllegalArgumentSwallowViewPager _imagesViewPager;
    private readonly RelativeLayout _bottomLayout;
    private readonly TextView? _registrationNumberTextView;
    private readonly TextView? _lotNumberTextView;
    private readonly TextView? _pageIndexTextView;
    private readonly VideoPlayerView? _videoPlayer;
    /// <summary>
    /// Each binding made in Bind is kept here so Unbind can detach it before the holder is reused.
    /// </summary>
    private readonly List<Binding> _bindings = new();
    private ObservingViewPagerAdapter<VehicleDetailsImageViewModel> _imagesAdapter;

    public VehicleDetailsImagesViewHolder(View view)
        : base(view)
    {
        _imagesViewPager = view.FindViewById<IllegalArgumentSwallowViewPager>(Resource.Id.imageslayout__viewpager);
        _registrationNumberTextView = view.FindViewById<TextView>(Resource.Id.imageslayout__registration_number);
        _lotNumberTextView = view.FindViewById<TextView>(Resource.Id.imageslayout__lot_number);
        _bottomLayout = view.FindViewById<RelativeLayout>(Resource.Id.imageslayout__bottomlayout);
        _pageIndexTextView = view.FindViewById<TextView>(Resource.Id.imageslayout__pageindex);
        _videoPlayer = view.FindViewById<VideoPlayerView>(Resource.Id.imageslayout__videoplayer);

        _imagesAdapter = new ObservingViewPagerAdapter<VehicleDetailsImageViewModel>
        {
            OnCreateViewHolderDelegate = OnCreateViewHolder,
            ShouldRecreateViewsOnDataSetChanged = true
        };

        _imagesViewPager.Adapter = _imagesAdapter;
        // Subscribed once for the holder's lifetime, so it keeps working across rebinds.
        _imagesViewPager.PageSelected += OnPageSelected;
    }

    /// <summary>
    /// Each overload unbinds the old view model before casting, so its event and bindings are
    /// released before the new model is bound. A wrong type throws InvalidCastException.
    /// </summary>
    public void Bind(IVehicleDetailsCellViewModel viewModel)
    {
        Unbind();
        _viewModel = (VehicleDetailsImagesCellViewModel)viewModel;
        Bind();
    }

    public void Bind(ILiveSaleCellViewModel viewModel)
    {
        Unbind();
        _viewModel = (VehicleDetailsImagesCellViewModel)viewModel;
        Bind();
    }

    public void Bind(IPurchaseDetailsCellViewModel viewModel)
    {
        Unbind();
        _viewModel = (VehicleDetailsImagesCellViewModel)viewModel;
        Bind();
    }

    /// <summary>
    /// Disposes the page adapter first, then releases the event and the bindings.
    /// </summary>
    public void SafeDispose()
    {
        _imagesAdapter.SafeDispose();
        Unbind();
    }

    private void Unbind()
    {
        // Null on the first bind, when there is nothing to unsubscribe.
        if (_viewModel != null)
        {
            _viewModel.NextLotInProgress -= CancelPrefetch;
        }
        _bindings.DetachAll();
    }

    private void Bind()
    {
        // When the view model raises NextLotInProgress, outstanding prefetches are cancelled.
        _viewModel!.NextLotInProgress += CancelPrefetch;

        if (_viewModel.CanDisplayVideo)
        {
            _videoPlayer!.Bind(_viewModel);
        }

        _bindings.Add(this.SetBinding(() => _viewModel.RegistrationNumber, () => _registrationNumberTextView!.Text));
        _bindings.Add(this.SetBinding(() => _viewModel.ImageIndexLabel, () => _pageIndexTextView!.Text));
        _bindings.Add(this
            .SetBinding(() => _viewModel.ShouldDisplayImageIndexLabel, () => _pageIndexTextView.Visibility)
            .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
        _bindings.Add(this
            .SetBinding(() => _viewModel.ShouldDisplayVideo, () => _videoPlayer.Visibility)
            .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
        _bindings.Add(this
            .SetBinding(() => _viewModel.ShouldDisplayImageIndexLabel)
            .WhenSourceChanges(PrefetchImages));
        // View-model changes of CurrentlyVisibleImage move the pager; swipes travel the other way
        // through OnPageSelected.
        _bindings.Add(this.SetBinding(() => _viewModel.CurrentlyVisibleImage)
            .WhenSourceChanges(UpdateCurrentlyVisibleImageFromViewModel));

        // The text size is set in both branches because a recycled holder keeps whichever size the
        // previous lot used.
        if (_viewModel.HasLotNumber)
        {
            _lotNumberTextView!.Text = _viewModel.LotNumberValue;
            _lotNumberTextView.SetTextSize(ComplexUnitType.Sp, 28);
        }
        else
        {
            _lotNumberTextView!.Text = _viewModel.MissingLotNumberLabel;
            _lotNumberTextView.SetTextSize(ComplexUnitType.Sp, 16);
        }

        // The data source is assigned before SetCurrentItem so the pager has pages for the
        // restored index. Animation is off, so the jump is immediate.
        _imagesAdapter.DataSource = _viewModel.ImageViewModels;
        _imagesViewPager.SetCurrentItem(_viewModel.CurrentlyVisibleImage, false);
    }

    private void OnImageClick(object? sender, EventArgs e)
    {
        // Passes the image view model at the current index; for example, index 2 sends the third
        // image to ImageTappedCommand.
        _viewModel!.ImageTappedCommand.Execute(_viewModel.ImageViewModels[_viewModel.CurrentlyVisibleImage]);
    }

    private void PrefetchImages()
    {
        foreach (var url in _viewModel!.PrefetchImageUrls)
        {
            // Relative or malformed URLs are skipped rather than handed to Picasso.
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                continue;
            }

            // Tagging with this holder lets CancelPrefetch stop every prefetch it started with one
            // CancelTag call. Fetch only warms the cache and has no target view.
            Picasso.Get()!.Load(url)
                    .Tag(this)
                .Fetch();
        }
    }

    private void OnPageSelected(object? sender, ViewPager.PageSelectedEventArgs e)
    {
        _viewModel!.CurrentlyVisibleImage = e.Position;
    }

    private PagerAdapterViewHolder<VehicleDetailsImageViewModel> OnCreateViewHolder(ViewGroup parent)
    {
        View view = LayoutInflater.From(parent.Context)!.Inflate(Resource.Layout.VehicleDetails__baseimage, parent, false);
        var holder = new VehicleDetailsImageCellViewHolder(view);
        // Removing the handler before adding it keeps a single OnImageClick subscription on the
        // page view.
        view.Click -= OnImageClick;
        view.Click += OnImageClick;
        return holder;
    }

    private void UpdateCurrentlyVisibleImageFromViewModel()
    {
        // The comparison stops the echo: after a swipe, OnPageSelected has already set the same
        // index, so the pager is not moved again.
        if (_imagesViewPager.CurrentItem != _viewModel!.CurrentlyVisibleImage)
        {
            _imagesViewPager.SetCurrentItem(_viewModel.CurrentlyVisibleImage, false);
        }
    }

    private void CancelPrefetch(object? sender, EventArgs e)
    {
        Picasso.Get()!.CancelTag(this);
    }
}
