/*
 * Maps a vehicle Grade to the Android drawable resource id for its badge, in a raster form and a
 * vector form. Both switches list the same seven grades in the same order. Any other value falls
 * back to the grade_null artwork, so every input returns a resource id.
 */
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class GradeExtensions
    {
        public static int GetDrawableId(this Grade grade)
        {
            // CategoryZ reuses the grade_6 artwork, and CategoryX has its own cat_x drawable.
            return grade switch
            {
                Grade.One => Resource.Drawable.grade_1_blue,
                Grade.Two => Resource.Drawable.grade_2_blue,
                Grade.Three => Resource.Drawable.grade_3_blue,
                Grade.Four => Resource.Drawable.grade_4_blue,
                Grade.Five => Resource.Drawable.grade_5_blue,
                Grade.CategoryZ => Resource.Drawable.grade_6_blue,
                Grade.CategoryX => Resource.Drawable.grade_cat_x_blue,
                _ => Resource.Drawable.grade_null_blue
            };
        }
        
        /// <summary>
        /// Keep this in step with GetDrawableId. A new Grade member needs a case in both switches,
        /// or it shows the null badge here.
        /// </summary>
        public static int GetDrawableVectorId(this Grade grade)
        {
            return grade switch
            {
                Grade.One => Resource.Drawable.vector_grade_1_blue,
                Grade.Two => Resource.Drawable.vector_grade_2_blue,
                Grade.Three => Resource.Drawable.vector_grade_3_blue,
                Grade.Four => Resource.Drawable.vector_grade_4_blue,
                Grade.Five => Resource.Drawable.vector_grade_5_blue,
                Grade.CategoryZ => Resource.Drawable.vector_grade_6_blue,
                Grade.CategoryX => Resource.Drawable.vector_grade_cat_x_blue,
                _ => Resource.Drawable.vector_grade_null_blue
            };
        }
    }
}
