using System;
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using CollectionMethodType = RenleMex.BuyerApp.Core.ViewModels.Collections.CollectionSummaryViewModel.CollectionMethodType;
namespace RenleMex.BuyerApp.Core.ViewModels.Collections;
public class BookedVehicleCellViewModel : ViewModelBase
{
    /// <summary>
    /// Fallback used when the booking information supplies no cancellation deadline, so
    /// CancellationDeadline always holds a number of hours.
    /// </summary>
    private const int DefaultCancellationHours = 24;

    /// <summary>
    /// Held weakly so the cell does not keep its listener alive; once the listener is collected, or
    /// if none was given, taps on Manage do nothing.
    /// </summary>
    private readonly WeakReference<IBookedVehicleCellListener> _listenerReference;

    /// <summary>
    /// All booking fields are read from the vehicle once, here, into get-only properties, so the
    /// cell shows the values present at construction.
    /// </summary>
    public BookedVehicleCellViewModel(CollectionVehicle collectionVehicle, IBookedVehicleCellListener? listener = null)
    {
        CollectionVehicle = collectionVehicle;
        Description = collectionVehicle.PrimaryDescription;
        RegistrationNumber = collectionVehicle.Vrm;
        BookingDate = FormatCollectionTime(collectionVehicle.BookingInformation.StartDate, collectionVehicle.BookingInformation.EndDate);
        // Takes the URI of the first image flagged as master; if Images is null or no image is
        // flagged, the link is an empty string.
        ImageLink = collectionVehicle.Images?.FirstOrDefault(image => image.IsMasterImage)?.ImageUri ?? string.Empty;
        BookingCanBeCanceled = collectionVehicle.BookingInformation.CanBeCanceled;
        // For example, a null deadline from the API gives 24, while a deadline of 48 stays 48.
        CancellationDeadline = collectionVehicle.BookingInformation.CancellationDeadlineInHours ?? DefaultCancellationHours;
        BookingReference = collectionVehicle.BookingInformation.BookingReference;
        CollectionMethodType = GetCollectionMethodType(collectionVehicle.BookingInformation.CollectionType);
        ManageCollectionsCommand = new RelayCommand(OnManageButtonTapped);
        // The null-forgiving operator allows a missing listener; in that case the reference has no
        // target and Listener returns null.
        _listenerReference = new WeakReference<IBookedVehicleCellListener>(listener!);
    }

    public CollectionVehicle CollectionVehicle { get; }

    public string Description { get; }

    public string RegistrationNumber { get; }

    public string BookingDate { get; }

    public CollectionMethodType CollectionMethodType { get; }

    public string ManageBookingButtonTitle => AppResources.Manage;

    public bool BookingCanBeCanceled { get; }

    public int CancellationDeadline { get; }

    public string ImageLink { get; }

    public RelayCommand ManageCollectionsCommand { get; }

    public string BookingReference { get; }

    private IBookedVehicleCellListener? Listener
    {
        get
        {
            // The success flag is ignored because target is already null when the listener is
            // gone.
            _listenerReference.TryGetTarget(out var target);
            return target;
        }
    }

    /// <summary>
    /// Builds a new list on each call from the vehicle's current agents, copying only name, email
    /// and notes.
    /// </summary>
    public List<SummaryCollectionAgentViewModel> CreateCollectionAgentsList()
    {
        var agents = new List<SummaryCollectionAgentViewModel>();
        foreach (var collectionAgent in CollectionVehicle.CollectionAgents)
            agents.Add(new SummaryCollectionAgentViewModel
            {
                Name = collectionAgent.Name,
                Email = collectionAgent.Email,
                Notes = collectionAgent.Notes
            });
        return agents;
    }

    /// <summary>
    /// Any collection type not matched here is shown as Driver.
    /// </summary>
    private CollectionMethodType GetCollectionMethodType(CollectionType collectionType) => collectionType switch
    {
        CollectionType.Driver => CollectionMethodType.Driver,
        CollectionType.SingleTransporter => CollectionMethodType.SingleTransporter,
        CollectionType.MultiTransporter => CollectionMethodType.MultiTransporter,
        _ => CollectionMethodType.Driver
    };

    private string FormatCollectionTime(DateTime startDate, DateTime endDate)
    {
        return CollectionInformationFormatter.FormatCollectionDate(startDate, endDate);
    }

    /// <summary>
    /// Packs the cell's values, plus a new agent list, into the input passed to the listener.
    /// </summary>
    private void OnManageButtonTapped()
    {
        var manageInput = new ManageCollectionViewModel.ManageCollectionBookingInput
        {
            BookingReference = BookingReference,
            CanCancelBooking = BookingCanBeCanceled,
            CancellationDeadline = CancellationDeadline,
            BookingDate = BookingDate,
            Description = Description,
            Vrm = RegistrationNumber,
            CollectionMethodType = CollectionMethodType,
            CollectionAgents = CreateCollectionAgentsList()
        };
        Listener?.OnManageBookingTapped(manageInput);
    }

    public interface IBookedVehicleCellListener
    {
        void OnManageBookingTapped(ManageCollectionViewModel.ManageCollectionBookingInput bookingInput);
    }
}
