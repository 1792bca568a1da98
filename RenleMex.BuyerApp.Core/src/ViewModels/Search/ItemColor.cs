/*
 * Maps raw severity text, ignoring case, to a colour; null, "grey" and any unknown text all fall
 * back to Green, so FromRaw never returns Grey.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public enum ItemColor
    {
        Red,
        Amber,
        Green,
        Grey,
    }
}
namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public static class ItemColorFactory
    {
        public static ItemColor FromRaw(string? value) => value?.ToLowerInvariant() switch {
            "red" => ItemColor.Red,
            "amber" => ItemColor.Amber,
            "green" => ItemColor.Green,
            _ => ItemColor.Green
        };
    }
}
