/*
 * Internal markers for where a JSON value sits: in an array, in an object, as a property, or as a
 * value.
 */
namespace LitJson
{
    internal enum Condition {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
