/*
 * Every public getter delegates to GetEmailNotifierByRole with one role text from ConstantHelper.
 * The role is matched exactly in the repository query, and any work package filter is applied
 * afterwards in memory, ignoring case. The TORTELIO, observer, contract and senior management
 * getters pass no work package, so they never narrow by it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelleLor.SPS.MBL.Repository.Entities.Maintenance;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.MBL.XamarinFramework.Constants;

namespace PelleLor.SPS.MBL.Business.EmailNotifiers
{
    /// <summary>
    /// E-mail notifiers by role, using the role texts of ConstantHelper. An empty work package id
    /// gives the notifiers of every work package. The lists are never null.
    /// </summary>
    public class EmailNotifierComponent : IEmailNotifierComponent
    {
        private readonly IUnitOfWork _unitOfWork;

        public EmailNotifierComponent(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public List<EmailNotifier> GetEmailNotifierByRole(string role, string workPackage_Id = "")
        {
            // Role is compared with ==, which is ordinal and case-sensitive, unlike the work
            // package match below.
            var notifiers = _unitOfWork.Repository.Get<EmailNotifier>(x => x.Role == role);

            // Null counts as empty here, so it also returns the notifiers of all work packages.
            if (string.IsNullOrEmpty(workPackage_Id)) return notifiers;

            // Equals is called on the argument, so a notifier whose WorkPackage_Id is null simply
            // does not match, while 'wp1' matches 'WP1'.
            return notifiers.Where(x => workPackage_Id.Equals(x.WorkPackage_Id, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        public List<EmailNotifier> GetTORTELIONotifier()
        {
            return GetEmailNotifierByRole(ConstantHelper.EmailNotifier.Role.TORTELIO);
        }

        public List<EmailNotifier> GetTORTELIOObserverNotifier()
        {
            return GetEmailNotifierByRole(ConstantHelper.EmailNotifier.Role.TORTELIOObserver);
        }

        public List<EmailNotifier> GetPDPPMDNotifier(string workPackage_Id)
        {
            return GetEmailNotifierByRole(ConstantHelper.EmailNotifier.Role.PDPPMD, workPackage_Id);
        }

        public List<EmailNotifier> GetPDPSHENotifier(string workPackage_Id)
        {
            return GetEmailNotifierByRole(ConstantHelper.EmailNotifier.Role.PDPSHE, workPackage_Id);
        }

        public List<EmailNotifier> GetContract()
        {
            return GetEmailNotifierByRole(ConstantHelper.EmailNotifier.Role.Contract);
        }

        public List<EmailNotifier> GetWPC(string workPackage_Id)
        {
            return GetEmailNotifierByRole(ConstantHelper.EmailNotifier.Role.WPC, workPackage_Id);
        }

        public List<EmailNotifier> GetSeniorManagement()
        {
            return GetEmailNotifierByRole(ConstantHelper.EmailNotifier.Role.SeniorManagement);
        }
    }
}
