/*
 * Keeps the order of visited home screens by id, with each id kept at most once, and works out
 * which screen a back press should go to. ApplyArray replays a saved array through Push, and
 * ToArray gives it back, so the history can be saved and restored.
 */
using System.Collections.Generic;
using System.Linq;

namespace RenleMex.BuyerApp.Core.Views.Navigation
{
    public class HomeNavigationStack
    {
        private readonly int _rootElement;
        private readonly List<int> _visitedScreens = new List<int>();

        public HomeNavigationStack(int rootElement)
        {
            _rootElement = rootElement;
        }

        private int? TopOrNull => _visitedScreens.Any() ? (int?)_visitedScreens.Last() : null;

        public void ApplyArray(int[] visitedScreens)
        {
            foreach (var id in visitedScreens)
            {
                Push(id);
            }
        }

        public int[] ToArray()
        {
            return _visitedScreens.ToArray();
        }

        public void Push(int id)
        {
            // Removing before adding moves an id already in the history to the top instead of
            // adding it twice, e.g. [2, 5] then Push(2) gives [5, 2].
            _visitedScreens.Remove(id);
            _visitedScreens.Add(id);
        }

        public int? OnBackPressed()
        {
            var poppedElement = Pop();
            // When the last screen is popped and it was not the root, the root is returned so back
            // still leads home. With root 1 and history [5, 2], back pops 2 and returns 5. The
            // next back pops 5, leaves the history empty and returns 1. When the history was
            // already empty, or the popped screen was the root, the new top or null is returned.
            if (poppedElement != null && poppedElement != _rootElement && !_visitedScreens.Any())
            {
                return _rootElement;
            }
            return TopOrNull;
        }

        private int? Pop()
        {
            if (!_visitedScreens.Any())
            {
                return null;
            }

            var poppedElement = _visitedScreens.Last();
            _visitedScreens.Remove(poppedElement);
            return poppedElement;
        }
    }
}
