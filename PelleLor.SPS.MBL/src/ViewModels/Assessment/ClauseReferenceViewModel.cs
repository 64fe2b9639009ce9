/*
 * Holds the display title and URL of one clause reference.
 */
namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    public class ClauseReferenceViewModel
    {
        public string Title { get; set; }
        public string Url { get; set; }
    }
}
