/*
 * Defines a Realm-persisted criteria record with audit fields, a title, an optional order, a
 * document-review flag and string ids referencing other maintenance records; Clause objects can
 * link to it.
 */
using System;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using Realms;

namespace PelleLor.SPS.Repository.Entities.Maintenance
{
    public class Criteria : RealmObject,IMaintenanceEntity
    {
        /// <summary>
        /// Realm keeps one object per primary key, so Id must be unique among Criteria objects.
        /// </summary>
        [Preserve]
        [PrimaryKey]
        public string Id{ get;set; }

        [Preserve]
        public DateTimeOffset CreatedOn{get;set;}

        [Preserve]
        public DateTimeOffset ModifiedOn{get;set;}

        [Preserve]
        public string CreatedBy{get;set;}

        [Preserve]
        public string ModifiedBy{get;set;}

        [Preserve]
        public string AssessmentType_Id{get;set;}

        [Preserve]
        public string Title{ get; set; }

        /// <summary>
        /// Nullable, so a criteria record may have no order value.
        /// </summary>
        [Preserve]
        public int? Order{get;set;}

        [Preserve]
        public bool IsDocumentReview{get;set;}

        [Preserve]
        public string Criteria_MaintenanceListId {get;set;}

        [Preserve]
        public string MaintenanceListInstance_Id {get;set;}
    }
}
