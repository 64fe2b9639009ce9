/*
 * Platform photo viewer that PhotoBrowser.Show and PhotoBrowser.Close delegate to.
 */
using PelleLor.SPS.MBL.XamarinFramework.Entities;

namespace PelleLor.SPS.MBL.XamarinFramework.Dependencies
{
    public interface IPhotoBrowser
    {
        void Show(PhotoBrowser photoBrowser);
        void Close();
    }
}
