// Stand-in for Android.Text.InputTypes (see stubs/Android/README.md).
namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        TextVariationEmailAddress = 32,
        TextVariationPassword = 128,
        NumberFlagDecimal = 8192,
    }

    public partial interface IEditable
    {
    }
}
