/*
 * Picks the first image flagged as the master image from a lot's image list, or null when none is
 * flagged.
 */
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class LotDetailsExtensions
    {
        public static Image MasterImage(this List<Image> images)
        {
            return images.FirstOrDefault(img => img.IsMasterImage);
        }
    }
}
