using RenleMex.BuyerApp.Core.ViewModels.Startup;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class OnboardingImageExtensions
    {
        public static int GetImageId(this OnboardingViewModel.OnboardingImage self)
        {
            // Cases appear out of numeric order, but order has no effect on a switch over distinct
            // constants. Unmapped images return 0, the "no resource" id.
            return self switch
            {
                OnboardingViewModel.OnboardingImage.Image1 => Resource.Drawable.illustration_start_screen_1,
                OnboardingViewModel.OnboardingImage.Image2 => Resource.Drawable.illustration_start_screen_2,
                OnboardingViewModel.OnboardingImage.Image6 => Resource.Drawable.illustration_start_screen_6,
                OnboardingViewModel.OnboardingImage.Image7 => Resource.Drawable.illustration_start_screen_7,
                OnboardingViewModel.OnboardingImage.Image3 => Resource.Drawable.illustration_start_screen_3,
                OnboardingViewModel.OnboardingImage.Image4 => Resource.Drawable.illustration_start_screen_4,
                OnboardingViewModel.OnboardingImage.Image5 => Resource.Drawable.illustration_start_screen_5,
                OnboardingViewModel.OnboardingImage.Image0 => Resource.Drawable.illustration_start_screen_0,
                _ => 0,
            };
        }
    }
}
