/*
 * Delegates that write an object to a JsonWriter: an untyped internal form and a typed public
 * form.
 */
namespace LitJson
{
    internal delegate void ExporterFunc (object obj, JsonWriter writer);
    public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
}
