namespace Knight.StageEditor
{
    /// <summary>
    /// One row of the unit review list: a monster or a battle item the user can add to the battle.
    /// </summary>
    public class EditorUnitListItemVO
    {
        public enum Type
        {
            Monster,
            Item
        }

        /// <summary>
        /// Monster id or battle item id.
        /// </summary>
        public int id;
        /// <summary>
        /// Position in the list; the review panel looks the row up by it.
        /// </summary>
        public int index;
        public string title;
        public string info;
        public Type type;
    }
}
