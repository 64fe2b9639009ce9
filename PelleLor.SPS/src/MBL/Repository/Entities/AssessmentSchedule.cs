/*
 * Defines a Realm-stored schedule that ties a plan and a user profile together by ids. It tracks a
 * status, optional completion and modification times, and the representatives as one string. The
 * user profile is also kept as a stored link. The plan, observers, observer ids and locations are
 * ignored by Realm and only live in memory.
 */
using System;
using System.Collections.Generic;
using Realms;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;

namespace PelleLor.SPS.MBL.Repository.Entities
{
    public class AssessmentSchedule : RealmObject, IAssessmentEntity
    {
        #region List of Properties
        [PrimaryKey]
        public string Id { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string AssessmentPlan_Id { get; set; }
        public string UserProfile_Id { get; set; }
        /// <summary>
        /// This is a persisted Realm link that sits beside UserProfile_Id; the two are set
        /// separately, and nothing here keeps them in agreement.
        /// </summary>
        public UserProfile UserProfile { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Nullable, so a schedule can be saved before it has a completion or last-modified time.
        /// </summary>
        public DateTimeOffset? CompletedDate { get; set; }
        public DateTimeOffset? LastModifiedDate { get; set; }
        /// <summary>
        /// Representatives are stored here as one string, apart from the per-user
        /// LookupPDPRepresentatives rows.
        /// </summary>
        public string PDPRepresentatives { get; set; }
        #endregion

        #region List of Ignore
        [Ignored]
        public AssessmentPlan AssessmentPlan { get; set; }
        [Ignored]
        public List<string> ListObserverGuid { get; set; }
        [Ignored]
        public IList<TORTELIOObserver> Observers { get; set; }
        [Ignored]
        public IList<AssessmentLocation> AssessmentLocation { get; set; }
        #endregion
    }
}
