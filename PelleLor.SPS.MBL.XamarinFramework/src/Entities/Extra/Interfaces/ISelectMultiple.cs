/*
 * Selection flag plus text and value, the shape that ProjectHelper's autocomplete methods require.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Entities.Extra.Interfaces
{
    public interface ISelectMultiple
    {
        bool Selected { get; set; }
        string Text { get; set; }
        string Value { get; set; }
    }
}
