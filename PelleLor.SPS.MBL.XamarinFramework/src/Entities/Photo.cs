/*
 * One photo entry for PhotoBrowser: image URL, caption title and a model id.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Entities
{
    public class Photo
    {
        public string URL { get; set; }
        public string Title { get; set; }
        public string ModelId { get; set; }
    }
}
