/*
 * Looks up named entries in a vehicle's description and price item lists by exact InvariantKey and
 * labels each with a resource string or a fixed English text. Most accessors go through
 * GetDetailsItemOrDefault or GetPriceItem, which hand back the list's own item after relabelling
 * it, or a fresh unattached item when the key is absent. FuelType, Transmission and NumberOfDoors
 * then overwrite sentinel values in that shared item, so later reads of the same list see the
 * replaced value. Grade strings are mapped to the Grade enum by two parallel switches that differ
 * only on null or empty input.
 */
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class VehicleDetailsExtension
    {
        /// <summary>
        /// The DateRegistered value is passed through as stored, with no date parsing or
        /// formatting.
        /// </summary>
        public static VehicleDetailsItem FirstRegistered(this List<VehicleDetailsItem> list)
        {
            // Never returns null, so callers can read Information directly.
            return list.GetDetailsItemOrDefault("DateRegistered", Resx.AppResources.FirstRegistered);
        }

        public static VehicleDetailsItem FuelType(this List<VehicleDetailsItem> list, string? fallback = null)
        {
            var fuelType = list.GetDetailsItemOrDefault("FuelType", Resx.AppResources.FuelType);
            // Changes the item held in the list, so later lookups see the fallback too, including
            // null.
            if (fuelType.Information == "Unknown") fuelType.Information = fallback;
            return fuelType;
        }

        public static VehicleDetailsItem Transmission(this List<VehicleDetailsItem> list, string? fallback = null)
        {
            var transmission = list.GetDetailsItemOrDefault("Gearbox", Resx.AppResources.Transmission);
            // The match is exact and case-sensitive, so "unknown" or "Unknown " stays as is and
            // only "Unknown" is replaced.
            if (transmission.Information == "Unknown") transmission.Information = fallback;
            return transmission;
        }

        /// <summary>
        /// Unlike fuel type and gearbox, no sentinel is replaced here, so an "Unknown" colour is
        /// shown as stored.
        /// </summary>
        public static VehicleDetailsItem Color(this List<VehicleDetailsItem> list)
        {
            return list.GetDetailsItemOrDefault("ColourManufacturer", Resx.AppResources.ColorManufacturer);
        }

        /// <summary>
        /// Only VehicleDescriptionItems are searched, so a VehicleGrade entry placed among
        /// PriceItems gives null.
        /// </summary>
        public static ViewModels.VehicleDetails.Grade? GetGrade(this VehicleDetails model)
        {
            // Null when the item is missing or its value is empty. Any other unmatched value
            // becomes Unknown.
            var grade = model.GetDetailsItemOrNull("VehicleGrade", Resx.AppResources.Grade);
            // For example "3" gives Three, "Grade 3" gives Unknown, and a missing item or "" gives
            // null.
            return GetGradeForValue(grade?.Information);
        }

        public static VehicleDetailsItem NumberOfDoors(this List<VehicleDetailsItem> list, string? fallback = null)
        {
            var numberOfDoors = list.GetDetailsItemOrDefault("NumberOfDoors", Resx.AppResources.NumberOfDoors);
            // "0" means no door count, so it is replaced like "Unknown" elsewhere.
            if (numberOfDoors.Information == "0") numberOfDoors.Information = fallback;
            return numberOfDoors;
        }

        public static VehicleDetailsItem ServiceHistory(this List<VehicleDetailsItem> list)
        {
            // The indicator and the last service date are separate keys, so either can be present
            // without the other.
            return list.GetDetailsItemOrDefault("ServiceHistoryIndicator", Resx.AppResources.ServiceHistory);
        }

        public static VehicleDetailsItem ServiceHistoryDate(this List<VehicleDetailsItem> list)
        {
            return list.GetDetailsItemOrDefault("LastHistoryServiceDate", Resx.AppResources.ServiceHistoryDate);
        }

        public static VehicleDetailsItem LogBook(this List<VehicleDetailsItem> list)
        {
            return list.GetDetailsItemOrDefault("LogBookStatusIndicator", Resx.AppResources.LogBook);
        }

        public static VehicleDetailsItem VatType(this List<VehicleDetailsItem> list)
        {
            return list.GetDetailsItemOrDefault("VATType", Resx.AppResources.VatType);
        }

        public static VehicleDetailsItem MotExpiryDate(this List<VehicleDetailsItem> list)
        {
            // The MOTDate value is returned raw, with no check that it is a date or in the future.
            return list.GetDetailsItemOrDefault("MOTDate", Resx.AppResources.MotExpiryDate);
        }

        public static VehicleDetailsItem NumberOfOwners(this List<VehicleDetailsItem> list)
        {
            return list.GetDetailsItemOrDefault("NumberOfOwners", Resx.AppResources.NumberOfOwners);
        }

        public static VehicleDetailsItem CapNew(this VehicleDetails model)
        {
            // A missing CAPNew price gives a fresh item labelled CapNew, never null, so callers
            // must check Information rather than the item.
            return model.GetPriceItem("CAPNew", Resx.AppResources.CapNew);
        }

        public static VehicleDetailsItem CapRetail(this VehicleDetails model)
        {
            return model.GetPriceItem("CAPRetail", Resx.AppResources.CapRetail);
        }

        public static VehicleDetailsItem CapClean(this VehicleDetails model)
        {
            return model.GetPriceItem("CAPClean", Resx.AppResources.CapClean);
        }

        public static VehicleDetailsItem CapAverage(this VehicleDetails model)
        {
            return model.GetPriceItem("CAPAverage", Resx.AppResources.CapAverage);
        }

        public static VehicleDetailsItem CapBelowAverage(this VehicleDetails model)
        {
            return model.GetPriceItem("CAPBelowAverage", Resx.AppResources.CapBelowAverage);
        }

        public static VehicleDetailsItem GlassNew(this VehicleDetails model)
        {
            // The Glass prices share the CAP path through GetPriceItem and differ only in key and
            // label.
            return model.GetPriceItem("GlassNew", Resx.AppResources.GlassNew);
        }

        public static VehicleDetailsItem GlassRetail(this VehicleDetails model)
        {
            return model.GetPriceItem("GlassRetail", Resx.AppResources.GlassRetail);
        }

        public static VehicleDetailsItem GlassTrade(this VehicleDetails model)
        {
            return model.GetPriceItem("GlassTrade", Resx.AppResources.GlassTrade);
        }

        public static string VehicleDescription(this List<VehicleDetailsItem> list)
        {
            //this had set to hardcode string due to there is no corresponding resx for it
            return list.GetDetailsItemOrDefault("VehicleDescription", "Vehicle Description").Information;
        }

        public static int Mileage(this List<VehicleDetailsItem> list)
        {
            //this had set to hardcode string due to there is no corresponding resx for it
            int.TryParse(list.GetDetailsItemOrDefault("Mileage", "Mileage").Information, out var mileageResult);
            // Zero therefore stands for both an unparsable value and a true reading of zero.
            return mileageResult;
        }

        public static string RegistrationNumber(this List<VehicleDetailsItem> list)
        {
            //this had set to hardcode string due to there is no corresponding resx for it
            return list.GetDetailsItemOrDefault("RegistrationNumber", "Registration Number").Information;
        }

        /// <summary>
        /// Same mapping as GetGradeForValue, except null or empty gives Unknown instead of null.
        /// Keys are matched exactly, case included.
        /// </summary>
        public static ViewModels.VehicleDetails.Grade GetNonNullGradeForValue(this string? key)
        {
            // A null key switches to default, so null and "" both give Unknown here without
            // throwing.
            switch (key)
            {
                case "1":
                    return ViewModels.VehicleDetails.Grade.One;
                case "2":
                    return ViewModels.VehicleDetails.Grade.Two;
                case "3":
                    return ViewModels.VehicleDetails.Grade.Three;
                case "4":
                    return ViewModels.VehicleDetails.Grade.Four;
                case "5":
                    return ViewModels.VehicleDetails.Grade.Five;
                case "Unclassified":
                    return ViewModels.VehicleDetails.Grade.Unclassified;
                case "Retail ready":
                    return ViewModels.VehicleDetails.Grade.RetailReady;
                default:
                    return ViewModels.VehicleDetails.Grade.Unknown;
            }
        }

        public static ViewModels.VehicleDetails.Grade? GetGradeForValue(this string? key)
        {
            // This check must come first, as without it "" would reach default and give Unknown
            // instead of null.
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            switch (key)
            {
                case "1":
                    return ViewModels.VehicleDetails.Grade.One;
                case "2":
                    return ViewModels.VehicleDetails.Grade.Two;
                case "3":
                    return ViewModels.VehicleDetails.Grade.Three;
                case "4":
                    return ViewModels.VehicleDetails.Grade.Four;
                case "5":
                    return ViewModels.VehicleDetails.Grade.Five;
                case "Unclassified":
                    return ViewModels.VehicleDetails.Grade.Unclassified;
                case "Retail ready":
                    return ViewModels.VehicleDetails.Grade.RetailReady;
                default:
                    return ViewModels.VehicleDetails.Grade.Unknown;
            }
        }

        /// <summary>
        /// LINQ throws ArgumentNullException for a null list. With duplicate keys the first match
        /// wins and later ones are never seen or relabelled.
        /// </summary>
        public static VehicleDetailsItem GetDetailsItemOrDefault(this List<VehicleDetailsItem> list, string invariantKey, string localizedKey)
        {
            // The found item is shared with the list, so its Label is overwritten in place. A
            // missing key gets a new item that is not added to the list.
            var item = list.FirstOrDefault(item => item.InvariantKey == invariantKey) ?? new VehicleDetailsItem { InvariantKey = invariantKey };
            item.Label = localizedKey;
            return item;
        }

        static VehicleDetailsItem? GetDetailsItemOrNull(this VehicleDetails model, string invariantKey, string localizedKey)
        {
            // Unlike the other lookups this neither relabels the item nor creates one, so callers
            // get null for a missing key.
            return model.VehicleDescriptionItems.FirstOrDefault(item => item.InvariantKey == invariantKey);
        }

        static VehicleDetailsItem GetPriceItem(this VehicleDetails model, string invariantKey, string localizedKey)
        {
            // Looks in PriceItems, not VehicleDescriptionItems. Like the list lookup, it relabels
            // the shared item or returns an unattached new one.
            var item = model.PriceItems.FirstOrDefault(item => item.InvariantKey == invariantKey) ?? new VehicleDetailsItem { InvariantKey = invariantKey };
            // As in the description lookup, the first PriceItems match is the one relabelled and
            // returned.
            item.Label = localizedKey;
            return item;
        }
    }
}
