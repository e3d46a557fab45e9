// Stand-in for the maker's framework (IwbZero), written from its callers: a named list of dropdown texts, each item possibly a list itself.
using System.Collections.Generic;

namespace IwbZero.ToolCommon.FileHelpers
{
    public class DropdownListData
    {
        public DropdownListData(string name, string text = null)
        {
            Name = name;
            Text = text;
        }

        /// <summary>The list's name (for a dependent dropdown, the value it depends on).</summary>
        public string Name { get; }

        /// <summary>The text shown for this item in its parent's list (Name when null).</summary>
        public string Text { get; }

        public List<DropdownListData> Items { get; } = new List<DropdownListData>();

        public void AddList(DropdownListData item) => Items.Add(item);
    }
}
