/*
 * Platform toast that shows a message for a MyToastLength duration.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Dependencies
{
    public interface IToastService
    {
        void Show(string message, MyToastLength length);
    }
}
