/*
 * Kinds of value a JSON node can hold, with None for unset and with Int, Long and Double kept
 * distinct.
 */
namespace LitJson
{
    public enum JsonType {
        None,

        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }
}
