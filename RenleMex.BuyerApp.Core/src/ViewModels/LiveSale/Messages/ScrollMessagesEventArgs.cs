/*
 * Carries the zero-based section and row index that the view should scroll to in the grouped
 * message list.
 */
using System;

namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages
{
    public class ScrollMessagesEventArgs : EventArgs
    {
        public ScrollMessagesEventArgs(int sectionIndex, int rowIndex)
        {
            SectionIndex = sectionIndex;
            RowIndex = rowIndex;
        }
        
        public int SectionIndex { get; }
        public int RowIndex { get; }
    }
}
