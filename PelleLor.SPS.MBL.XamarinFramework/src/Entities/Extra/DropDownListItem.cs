/*
 * Selectable text and value pair that implements ISelectMultiple, so ProjectHelper's autocomplete
 * helpers can create and filter it.
 */
using PelleLor.SPS.MBL.XamarinFramework.Entities.Extra.Interfaces;

namespace PelleLor.SPS.MBL.XamarinFramework.Entities.Extra
{
    public class DropDownListItem : ISelectMultiple
    {
        public bool Selected { get; set; }
        public string Text { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Needed for the new() constraint in ProjectHelper's generic autocomplete methods.
        /// </summary>
        public DropDownListItem() { }

        public DropDownListItem(string text, string value, bool selected)
        {
            Text = text;
            Value = value;
            Selected = selected;
        }
    }
}
