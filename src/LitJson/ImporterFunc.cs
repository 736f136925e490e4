/*
 * Delegates that convert an input to a value: an untyped internal form and a typed public form.
 */
namespace LitJson
{
    internal delegate object ImporterFunc (object input);
    public delegate TValue ImporterFunc<TJson,TValue> (TJson input);
}
