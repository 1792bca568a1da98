/*
 * Represents one removable filter chip holding a title and the filter key it belongs to, and
 * reports a tap on its remove button back to a listener held weakly.
 */
using System;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace RenleMex.BuyerApp.Core.ViewModels.Filters
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class ChipViewModel
    {
        /// <summary>
        /// Weak so a chip does not keep its owner alive; once the listener has been collected,
        /// Listener yields null.
        /// </summary>
        private readonly WeakReference<IChipViewModelListener> _listenerReference;

        private IChipViewModelListener Listener
        {
            get
            {
                _listenerReference.TryGetTarget(out var home);
                return home;
            }
        }
        
        public ChipViewModel(string chipTitle, string chipKey, IChipViewModelListener listener)
        {
            _listenerReference = new WeakReference<IChipViewModelListener>(listener);
            ChipTitle = chipTitle;
            ChipKey = chipKey;
       
            // The command passes the chip itself, so the listener can read ChipKey and ChipTitle
            // to know which value to remove; nothing happens if the listener is gone.
            ChipRemoveButtonTapped = new RelayCommand(() =>
                                                      {
                                                          Listener?.OnFilterRemoved(this);
                                                      });
        }

        public string ChipTitle { get; set; }

        public string ChipKey { get; set; }

        public RelayCommand ChipRemoveButtonTapped { get; }
        
        #region Listener

        public interface IChipViewModelListener
        {
            void OnFilterRemoved(ChipViewModel item);
        }

        #endregion
    }
}
