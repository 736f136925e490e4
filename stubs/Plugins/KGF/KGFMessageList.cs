// Stands in for KGF's KGFMessageList, the result type of src/KGFIValidator.cs (the game's
// interface). Nothing creates or reads one.
public class KGFMessageList
{
}
