/*
 * Platform contract to read an image file into bytes and to write bytes back as a local image
 * file.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Dependencies
{
    public interface IImageDownloader
    {
        byte[] GetByteArrayForImage(string imgPath);
        string StoreImageToLocal(byte[] imgBytes, string imageName, string imageExtension, bool saveToAlbum, bool compress = false);
    }
}
