// Stand-in for Adobe's Java class com/adobe/marketing/mobile/Target: registering the extension does nothing.
namespace Java.Interop
{
    internal static partial class JavaClass
    {
        static void DefineAdobeTarget()
        {
            Define("com/adobe/marketing/mobile/Target", "registerExtension.()V", (self, a) => null);
        }
    }
}
