namespace RenleMex.BuyerApp.Core.Constants
{
    /// <summary>
    /// Java package prefixes for the [Register] names of the Android classes.
    /// </summary>
    public static class Classes
    {
        public const string DroidFragmentsRalteMex = "renlemex.buyerapp.droid.fragments.raltemex.";
    }
}
