/*
 * Finds observers by id by filtering all TORTELIO observer notifiers from an email notifier
 * component built on the same unit of work. It keeps those whose Id matches a requested id
 * ignoring case, and maps each to a TORTELIOObserver with name, email and notifier id.
 */
using System.Collections.Generic;
using System.Linq;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.MBL.XamarinFramework.Entities;
using PelleLor.SPS.MBL.Business.EmailNotifiers;
namespace PelleLor.SPS.MBL.Business.TORTELIOObservers
{
    public class TORTELIOObserverComponent : IMRTCObserverComponent
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IEmailNotifierComponent _emailNotifierComponent;
        public TORTELIOObserverComponent(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
             _emailNotifierComponent = new EmailNotifierComponent(unitOfWork);
        }
        public List<TORTELIOObserver> GetTORTELIOObserverByIdComparison(List<string> observers_Id)
        {
            // Results follow notifier order, not request order. Requested ids with no notifier are
            // skipped, and an empty id list yields an empty list.
            return _emailNotifierComponent.GetTORTELIOObserverNotifier().Where(x => observers_Id.Any(y => y.Equals(x.Id, System.StringComparison.OrdinalIgnoreCase))).Select(z => new TORTELIOObserver() { Name = z.Name, Email = z.Email, EmailNotifier_Id=z.Id }).ToList();
        }
    }
}
