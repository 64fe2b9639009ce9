namespace PelleLor.SPS.MBL.Business.TORTELIOObservers
{
    using PelleLor.SPS.MBL.Repository.Entities;
    using System.Collections.Generic;

    /// <summary>
    /// Interface IMRTCObserverComponent
    /// </summary>
    public interface IMRTCObserverComponent
    {
        /// <summary>
        /// Gets the TORTELIO observers matched by comparing their identifiers against the given list.
        /// </summary>
        List<TORTELIOObserver> GetTORTELIOObserverByIdComparison(List<string> observers_Id);
    }
}
