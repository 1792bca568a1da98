/*
 * Tracks which step of a multi-step process is current and keeps every step's state in line with
 * that index.
 */
using RenleMex.BuyerApp.Core.Collections;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex;

public class MultiStepProcessViewModel : ViewModelBase
{
    #region Collections

    public SmartObservableCollection<StepViewModel> Steps { get; } = new SmartObservableCollection<StepViewModel>();

    #endregion
    #region Properties

    private int _currentIndex;
    public int CurrentIndex
    {
        get => _currentIndex;
        // Each assignment, even of an unchanged value, restamps all steps: with three steps and
        // index 1 they become Past, Present, Future. An index below 0 makes every step Future, and
        // one at or past Count makes every step Past. Steps added later keep their state until the
        // index is set again.
        set
        {
            Set(ref _currentIndex, value);
            for (var i = 0; i < Steps.Count; i++)
            {
                if (i == _currentIndex)
                {
                    Steps[i].CurrentStepState = StepViewModel.StepState.Present;
                }
                else if (i < _currentIndex)
                {
                    Steps[i].CurrentStepState = StepViewModel.StepState.Past;
                }
                else
                {
                    Steps[i].CurrentStepState = StepViewModel.StepState.Future;
                }
            }
        }
    }

    # endregion
}
