/*
 * Plain pair of a display title and a URL string.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Entities.Extra
{
    public class Hyperlink
    {
        public string Title { get; set; }
        public string Url { get; set; }
    }
}
