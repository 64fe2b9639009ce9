/*
 * A single check on a T value, paired with its failure message.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Validations
{
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }
        bool Check(T value);
    }
}
