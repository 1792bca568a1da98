/*
 * Builds a fixed nine-row rating table and the header strings for a help screen. Each row pairs a
 * rating from 5 down to 1, in half steps, with text made by formatting a resource template with a
 * threshold number. HpiOptionCellViewModel only holds an option description and price, which code
 * in this assembly sets.
 */
using System;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
	public class HpiOptionCellViewModel
	{
		public HpiOptionCellViewModel()
		{
		}

		public string OptionDescription { get; internal set; }
		public string OptionPrice { get; internal set; }
	}

	public class HPISpecCheckOptionsRatingViewModel
	{
		/// <summary>
		/// The first nine constants are the row ratings. The second group fills the template
		/// placeholder. Rating2Th has the same value as Rating2 but serves as a threshold.
		/// </summary>
		private const float Rating5 = 5;
		private const float Rating45 = 4.5f;
		private const float Rating4 = 4;
		private const float Rating35 = 3.5f;
		private const float Rating3 = 3;
		private const float Rating25 = 2.5f;
		private const float Rating2 = 2;
		private const float Rating15 = 1.5f;
		private const float Rating1 = 1;
		private const float Rating16 = 16;
		private const float Rating14 = 14;
		private const float Rating12 = 12;
		private const float Rating10 = 10;
		private const float Rating8 = 8;
		private const float Rating6 = 6;
		private const float Rating2Th = 2;

		public SmartObservableCollection<HPISpecCheckOptionRatingCellViewModel> RatingViewModels { get; } = new SmartObservableCollection<HPISpecCheckOptionRatingCellViewModel>();

		public HPISpecCheckOptionsRatingViewModel()
		{
			// Ratings and thresholds move together. For example, 5 pairs with 16 and 2 pairs with
			// 4. string.Format uses the current culture for the float.
			RatingViewModels.Add(new HPISpecCheckOptionRatingCellViewModel(Rating5, string.Format(AppResources.HpiSpecCheckOptionsRatingExceeds, Rating16)));
			RatingViewModels.Add(new HPISpecCheckOptionRatingCellViewModel(Rating45, string.Format(AppResources.HpiSpecCheckOptionsRatingExceeds, Rating14)));
			RatingViewModels.Add(new HPISpecCheckOptionRatingCellViewModel(Rating4, string.Format(AppResources.HpiSpecCheckOptionsRatingExceeds, Rating12)));
			RatingViewModels.Add(new HPISpecCheckOptionRatingCellViewModel(Rating35, string.Format(AppResources.HpiSpecCheckOptionsRatingExceeds, Rating10)));
			RatingViewModels.Add(new HPISpecCheckOptionRatingCellViewModel(Rating3, string.Format(AppResources.HpiSpecCheckOptionsRatingExceeds, Rating8)));
			RatingViewModels.Add(new HPISpecCheckOptionRatingCellViewModel(Rating25, string.Format(AppResources.HpiSpecCheckOptionsRatingExceeds, Rating6)));
			RatingViewModels.Add(new HPISpecCheckOptionRatingCellViewModel(Rating2, string.Format(AppResources.HpiSpecCheckOptionsRatingExceeds, Rating4)));
			RatingViewModels.Add(new HPISpecCheckOptionRatingCellViewModel(Rating15, string.Format(AppResources.HpiSpecCheckOptionsRatingExceeds, Rating2Th)));
			// The last two rows share the threshold 2 with opposite templates: 1.5 uses the
			// Exceeds text and 1 uses the LessThan text.
			RatingViewModels.Add(new HPISpecCheckOptionRatingCellViewModel(Rating1, string.Format(AppResources.HpiSpecCheckOptionsRatingLessThan, Rating2Th)));
		}

		public string Title => AppResources.HpiSpecCheckOptionsRatingTitle;
		public string HPIDescriptionText => AppResources.HpiSpecCheckOptionsRatingDescription;
		public string RatingTitle => AppResources.HpiSpecCheckOptionsRatingTableHeaderRating;
		public string PercentageTitle => AppResources.HpiSpecCheckOptionsRatingTableHeaderPercentage;
	}


	public class HPISpecCheckOptionRatingCellViewModel
	{
		public HPISpecCheckOptionRatingCellViewModel(float rating, string percentage)
		{
			_rating = rating;
			Percentage = percentage;
		}

		/// <summary>
		/// The "0.0" format always shows one decimal place, so 5 becomes "5.0" and 4.5 stays "4.5".
		/// The separator follows the current culture, so some locales show "4,5".
		/// </summary>
		public string Rating => String.Format("{0:0.0}", _rating);
		public string Percentage { get; }
		private float _rating;
	}
}
