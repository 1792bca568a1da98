/*
 * Maps raw category keys, ignoring case, to item types; "warninglights" becomes Lights and
 * "wheel&tyres" becomes Tyres, while null or any other key falls back to Other.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public enum ItemType
    {
        Engine, Gearbox, Fluids, Lights, Other, Tyres
    }
}

namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public static class ItemTypeFactory
    {
        public static ItemType FromRaw(string? value) => value?.ToLowerInvariant() switch
        {
            "engine" => ItemType.Engine,
            "gearbox" => ItemType.Gearbox,
            "warninglights" => ItemType.Lights,
            "fluids" => ItemType.Fluids,
            "wheel&tyres" => ItemType.Tyres,
            "other" => ItemType.Other,
            _ => ItemType.Other
        };
    }
}
