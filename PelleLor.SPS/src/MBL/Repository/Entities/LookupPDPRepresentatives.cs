/*
 * Defines a Realm-stored lookup row that links one user profile to a schedule and a plan by string
 * ids. The schedule and profile objects are ignored by Realm, so code must resolve them from those
 * ids.
 */
using System;
using System.Collections.Generic;
using Realms;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;

namespace PelleLor.SPS.MBL.Repository.Entities
{
    public class LookupPDPRepresentatives : RealmObject, IAssessmentEntity
    {
        #region List of Properties
        [PrimaryKey]
        public string Id { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        /// <summary>
        /// A plain string id with no Realm link, so it can name a schedule that does not exist.
        /// </summary>
        public string AssessmentSchedule_Id { get; set; }
        public string AssessmentPlan_Id { get; set; }
        public string UserProfile_Id { get; set; }
        #endregion

        #region List of Ignore
        [Ignored]
        public AssessmentSchedule AssessmentSchedule { get; set; }

        [Ignored]
        public UserProfile UserProfile { get; set; }
        #endregion
    }
}
