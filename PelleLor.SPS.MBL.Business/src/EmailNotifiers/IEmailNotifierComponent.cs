namespace PelleLor.SPS.MBL.Business.EmailNotifiers
{
    using PelleLor.SPS.MBL.Repository.Entities.Maintenance;
    using System.Collections.Generic;

    /// <summary>
    /// Interface IEmailNotifierComponent
    /// </summary>
    public interface IEmailNotifierComponent
    {
        /// <summary>
        /// Gets the email notifier by role.
        /// </summary>
        /// <param name="role">The role.</param>
        /// <param name="workPackage_Id">The work package identifier.</param>
        /// <returns>List&lt;EmailNotifier&gt;.</returns>
        List<EmailNotifier> GetEmailNotifierByRole(string role, string workPackage_Id = "");

        /// <summary>
        /// Gets the TORTELIO notifier.
        /// </summary>
        /// <returns>List&lt;EmailNotifier&gt;.</returns>
        List<EmailNotifier> GetTORTELIONotifier();

        /// <summary>
        /// Gets the TORTELIO observer notifier.
        /// </summary>
        /// <returns>List&lt;EmailNotifier&gt;.</returns>
        List<EmailNotifier> GetTORTELIOObserverNotifier();

        /// <summary>
        /// Gets the PDPPMD notifier.
        /// </summary>
        /// <param name="workPackage_Id">The work package identifier.</param>
        /// <returns>List&lt;EmailNotifier&gt;.</returns>
        List<EmailNotifier> GetPDPPMDNotifier(string workPackage_Id);

        /// <summary>
        /// Gets the PDPSHE notifier.
        /// </summary>
        /// <param name="workPackage_Id">The work package identifier.</param>
        /// <returns>List&lt;EmailNotifier&gt;.</returns>
        List<EmailNotifier> GetPDPSHENotifier(string workPackage_Id);

        /// <summary>
        /// Gets the contract.
        /// </summary>
        /// <returns>List&lt;EmailNotifier&gt;.</returns>
        List<EmailNotifier> GetContract();

        /// <summary>
        /// Gets the WPC.
        /// </summary>
        /// <param name="workPackage_Id">The work package identifier.</param>
        /// <returns>List&lt;EmailNotifier&gt;.</returns>
        List<EmailNotifier> GetWPC(string workPackage_Id);

        /// <summary>
        /// Gets the senior management.
        /// </summary>
        /// <returns>List&lt;EmailNotifier&gt;.</returns>
        List<EmailNotifier> GetSeniorManagement();
    }
}
