namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    ///     Condition type
    ///     0: condition list    
    ///     1: grouped condition list   
    ///     2: condition range 
    ///     3: condition radio button 
    ///     4: condition check box
    ///     5: condition type could not be mapped from other api return value
    /// </summary>
    public enum FacetValuesType
    {
        /// <summary>
        /// The member names differ from the summary wording: list, grouped list, range, radio
        /// button and check box map in that order.
        /// </summary>
        MultiSelectList = 0,
        GroupedMultiSelectList = 1,
        Range = 2,
        RadioButton = 3,
        CheckBox = 4,
        Unknown = 5
    }
}
