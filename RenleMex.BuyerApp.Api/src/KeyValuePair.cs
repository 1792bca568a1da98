/*
 * Creates a standard KeyValuePair from a key and value, letting the compiler infer both type
 * arguments.
 */
namespace RenleMex.BuyerApp.Api
{
    public static class KeyValuePair
    {
        public static System.Collections.Generic.KeyValuePair<TKey, TValue> Create<TKey, TValue>(TKey key, TValue value) => new(key, value);
    }
}
