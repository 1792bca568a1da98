namespace RenleMex.BuyerApp.Core.Extensions
{
    using RenleMex.BuyerApp.Api.Data.BuyerApi;

    /// <summary>
    /// The image extension.
    /// </summary>
    public static class ImageExtension
    {
        /// <summary>
        /// Gets the image type for analytics.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>A string containing the image type for analytics.</returns>
        public static string GetImageTypeForAnalytics(this Image image)
        {
            // The type is compared without regard to case, but an unknown type is passed through
            // with its original casing. A null ImageType throws.
            switch (image.ImageType.ToLowerInvariant())
            {
                // Both the master image and the default image are reported as "beauty".
                case "master":
                    return "beauty";

                case "default":
                    return "beauty";

                case "damage":
                    return "damage";

                default:
                    return image.ImageType;
            }
        }
    }
}
