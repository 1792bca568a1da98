// Stand-in for Java.Lang.String and ICharSequence (see stubs/Android/README.md).
using System.Collections;
using Android.Runtime;

namespace Java.Lang
{
    [Register("java/lang/CharSequence", "", "Java.Lang.ICharSequenceInvoker")]
    public partial interface ICharSequence : IJavaObject, IEnumerable<char>
    {
        int Length();

        ICharSequence SubSequence(int start, int end);

        string ToString();
    }

    [Register("java/lang/String", DoNotGenerateAcw = true)]
    public sealed partial class String : Object, ICharSequence
    {
        readonly string text;

        public String(string value)
        {
            text = value ?? string.Empty;
        }

        public int Length() => text.Length;

        /// <summary>
        /// Bad bounds throw ArgumentOutOfRangeException here, where Java throws
        /// StringIndexOutOfBoundsException.
        /// </summary>
        public ICharSequence SubSequence(int start, int end) => new String(text.Substring(start, end - start));

        public override string ToString() => text;

        public IEnumerator<char> GetEnumerator() => text.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
