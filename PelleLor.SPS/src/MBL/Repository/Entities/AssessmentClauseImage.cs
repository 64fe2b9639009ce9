/*
 * Describes an image attached to an assessment clause, which Realm stores under a string key and
 * links to its plan and clause by id strings.
 */
using System;
using Realms;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;

namespace PelleLor.SPS.MBL.Repository.Entities
{
    public class AssessmentClauseImage : RealmObject, IEntity
    {
        [PrimaryKey]
        public string Id { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }

        public string AssessmentPlan_Id { get; set; }
        public string AssessmentClause_Id { get; set; }
        /// <summary>
        /// Realm does not persist this reference; only the AssessmentClause_Id string stores the
        /// link.
        /// </summary>
        [Ignored]
        public AssessmentClause AssessmentClause { get; set; }
        public string ImageName { get; set; }
        public string ImagePath { get; set; }
        public string ThumbnailName { get; set; }
        public string ThumbnailPath { get; set; }
        public string MobileImageName { get; set; }
        public string MobileImagePath { get; set; }
        /// <summary>
        /// The raw bytes and their extension are held in memory only and are not stored by Realm.
        /// </summary>
        [Ignored]
        public Byte[] OriginalImage { get; set; }
        [Ignored]
        public string OriginalImageExtension { get; set; }
        public int Status { get; set; }
    }
}
