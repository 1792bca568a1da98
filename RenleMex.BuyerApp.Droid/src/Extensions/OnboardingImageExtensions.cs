/*
 * Maps each onboarding page image to its illustration drawable id. The illustration numbers do not
 * follow the enum order: Notifications uses illustration 0 and Claims uses 6.
 */
using RenleMex.BuyerApp.Core.ViewModels.Startup;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class OnboardingImageExtensions
    {
        public static int GetImageId(this OnboardingViewModel.OnboardingImage self)
        {
            // An unlisted value returns 0, Android's null resource id, so callers should check the
            // result before loading it.
            return self switch
            {
                OnboardingViewModel.OnboardingImage.Provisionals => Resource.Drawable.illustration_start_screen_1,
                OnboardingViewModel.OnboardingImage.ProxyBids => Resource.Drawable.illustration_start_screen_2,
                OnboardingViewModel.OnboardingImage.Claims => Resource.Drawable.illustration_start_screen_6,
                OnboardingViewModel.OnboardingImage.HpiSpecCheck => Resource.Drawable.illustration_start_screen_7,
                OnboardingViewModel.OnboardingImage.UpNext => Resource.Drawable.illustration_start_screen_3,
                OnboardingViewModel.OnboardingImage.BuyAndBidNow => Resource.Drawable.illustration_start_screen_4,
                OnboardingViewModel.OnboardingImage.Deliveries => Resource.Drawable.illustration_start_screen_5,
                OnboardingViewModel.OnboardingImage.Notifications => Resource.Drawable.illustration_start_screen_0,
                _ => 0,
            };
        }
    }
}
