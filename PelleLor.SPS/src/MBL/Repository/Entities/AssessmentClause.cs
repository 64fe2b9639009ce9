/*
 * A Realm-stored record of one assessment clause. It holds audit stamps, id strings for its plan,
 * location, criteria and sampling, copied titles and orders of those parents, three answer values,
 * findings and a status. Related sampling, images, visual inspections and references are marked
 * Ignored, so they live only in memory and must be filled by other code.
 */
using System;
using System.Collections.Generic;
using Realms;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;


namespace PelleLor.SPS.MBL.Repository.Entities
{
    public class AssessmentClause : RealmObject, IAssessmentEntity
    {
        /// <summary>
        /// Realm primary key, so each stored clause needs a distinct Id.
        /// </summary>
        [PrimaryKey, Preserve]
        public string Id { get; set; }
        
        [Preserve]
        public DateTimeOffset CreatedOn { get; set; }
        
        [Preserve]
		public DateTimeOffset ModifiedOn { get; set; }
        
        [Preserve]
        public string CreatedBy { get; set; }
        
        [Preserve]
        public string ModifiedBy { get; set; }

        /// <summary>
        /// Parents are referenced by id strings, not Realm links, so Realm does not check that they
        /// exist.
        /// </summary>
        public string AssessmentPlan_Id { get; set; }

        public string AssessmentLocation_Id { get; set; }

        public string AssessmentCriteria_Id { get; set; }

        public string AssessmentSampling_Id { get; set; }

        /// <summary>
        /// Not persisted: a clause read back from Realm has this null until code sets it from
        /// AssessmentSampling_Id.
        /// </summary>
        [Ignored]
        public AssessmentSampling AssessmentSampling { get; set; }
                
        [Preserve]
        public string Clause_Id { get; set; }

        [Preserve]
        public string Title { get; set; }

        /// <summary>
        /// Nullable, so sorting by it must handle clauses that have no order.
        /// </summary>
        [Preserve]
        public int? Clause_Order { get; set; }

        [Preserve]
        public float AuditActionYes { get; set; }
        
        [Preserve]
        public float AuditActionNo { get; set; }
        
        [Preserve]
        public float AuditActionNotAvailable { get; set; }

        [Preserve]
        public string Findings { get; set; }

        [Preserve]
        public string AssessmentCriteria_Title { get; set; }

        [Preserve]
        public int? AssessmentCriteria_Order { get; set; }   
        
        [Preserve]
        public bool AssessmentCriteria_IsDocumentReview { get; set; }  

        [Preserve]
        public string AssessmentLocation_Title { get; set; }

        [Preserve]
        public string AssessmentSampling_Title { get; set; }
        
        [Preserve]
        public int Status { get; set; }
        
        /// <summary>
        /// These Ignored lists are not saved, so reloaded clauses return them as null.
        /// </summary>
        [Ignored]
        public IList<AssessmentClauseImage> AssessmentClauseImage { get; set; }

        [Ignored]
        public IList<AssessmentClauseVisualInspection> VisualInspections { get; set; }

        [Ignored]
        public IList<AssessmentClauseReference> References { get; set; }

        /// <summary>
        /// Unlike the Ignored members, this is a Realm link and is stored with the clause.
        /// </summary>
        [Preserve]
        public UserProfile CreatedByUser { get; set; }
    }
}
