/*
 * Delegate that takes no arguments and returns an IJsonWrapper instance.
 */
namespace LitJson
{
    public delegate IJsonWrapper WrapperFactory ();
}
