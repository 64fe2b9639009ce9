/*
 * Defines a Realm-stored sampling record that points to an assessment plan and a criteria by
 * string ids. It also carries a title and a status. The criteria object and its clause list are
 * kept out of storage, so code must fill them from the ids. The constructor gives every new
 * instance its starting status and title.
 */
using System;
using System.Collections.Generic;
using Realms;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;

namespace PelleLor.SPS.MBL.Repository.Entities
{
    public class AssessmentSampling : RealmObject, IAssessmentEntity
    {
        #region List of Properties
        /// <summary>
        /// Realm uses Id as the primary key, so adding a second object with the same Id fails
        /// unless it is added as an update.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string AssessmentPlan_Id { get; set; }
        public string AssessmentCriteria_Id { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Stored as an int because it holds an AssessmentSamplingStatus value cast to its number,
        /// as the constructor shows; cast back to read it as the enum.
        /// </summary>
        public int Status { get; set; }
        #endregion

        #region List of Ignore
        /// <summary>
        /// Ignored properties are not in the Realm schema, so they are never saved or loaded with
        /// the record.
        /// </summary>
        [Ignored]
        public AssessmentCriteria AssessmentCriteria { get; set; }
        [Ignored]
        public IList<AssessmentClause> AssessmentClause { get; set; }
        #endregion

        #region List of assigned properties
        public AssessmentSampling()
        {
            // New samplings start Pending with a non-null title, so saving without setting
            // them still yields these values.
            Status = (int)AssessmentSamplingStatus.Pending;
            Title = string.Empty;
        }
        #endregion
    }
}
