/*
 * Tokens a reader reports: object and array bounds, property names, typed scalar values and null.
 */
namespace LitJson
{
    public enum JsonToken {
        None,

        ObjectStart,
        PropertyName,
        ObjectEnd,

        ArrayStart,
        ArrayEnd,

        Int,
        Long,
        Double,
        String,

        Boolean,
        Null
    }
}
