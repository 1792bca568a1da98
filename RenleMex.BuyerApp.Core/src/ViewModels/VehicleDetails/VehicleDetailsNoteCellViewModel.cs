/*
 * Backs the vehicle note cell, with a command that runs the action given to the constructor, note
 * text set internally, and a button title that switches with whether a note exists.
 */
using System;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class VehicleDetailsNoteCellViewModel : IVehicleDetailsCellViewModel
    {
        private Action _notesTappedAction;

        public VehicleDetailsNoteCellViewModel(Action notesTappedAction)
        {
            _notesTappedAction = notesTappedAction;
            NotesCommand = new RelayCommand(_notesTappedAction);
        }

        public RelayCommand NotesCommand { get; private set; }
        public VehicleDetailsCellType Type => VehicleDetailsCellType.Note;
        public string NoteLabel => AppResources.VehicleNoteTitle;
        public string Note { get; internal set; }
        /// <summary>
        /// An empty string counts as no note, the same as null, so the button title uses Add
        /// instead of Edit.
        /// </summary>
        public bool HasNote => !string.IsNullOrEmpty(Note);
        public string AddEditButtonTitle => HasNote ? AppResources.Edit : AppResources.Add;
    }
}
