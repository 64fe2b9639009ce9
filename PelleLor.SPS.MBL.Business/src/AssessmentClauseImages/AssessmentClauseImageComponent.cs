/*
 * Stores, lists and removes images attached to assessment clauses through one shared unit of work.
 * Uploading copies the parent clause's plan id onto the image, adds it and commits inside a
 * transaction. Deleting is a soft delete that sets the Deleted status, and listing filters that
 * status out, so removed images stay stored but no longer appear.
 */
using System;
using System.Collections.Generic;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.MBL.XamarinFramework.Enums;

namespace PelleLor.SPS.MBL.Business.AssessmentClauseImages
{
    public class AssessmentClauseImageComponent : IAssessmentClauseImageComponent
    {
        private readonly IUnitOfWork _unitOfWork;

        public AssessmentClauseImageComponent(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Every exception from the lookup, the status change or the commit is swallowed and
        /// reported as false, so callers get no reason for a failure.
        /// </summary>
        public bool DeleteAssessmentClauseImage(string assessmentClauseImage_Id)
        {
            var result = false;
            
            try
            {
                using(_unitOfWork.DbTransaction)
                {
                    _unitOfWork.Repository.FindBy<AssessmentClauseImage>(assessmentClauseImage_Id).Status = (int)AssessmentClauseImageStatus.Deleted;
                    _unitOfWork.Commit();
                }

                result = true;
            }
            catch(Exception) { }

            return result;
        }

        public IEnumerable<AssessmentClauseImage> GetAssessmentClauseImage(string assessmentClause_Id)
        {
            // Clause ids match case-insensitively, so "ABC" and "abc" return the same images.
            return _unitOfWork.Repository.Get<AssessmentClauseImage>(x => x.AssessmentClause_Id.Equals(assessmentClause_Id, StringComparison.OrdinalIgnoreCase) && x.Status != (int)AssessmentClauseImageStatus.Deleted);
        }

        public string UploadAssessmentClauseImage(AssessmentClauseImage assessmentClauseImage)
        {
            using (_unitOfWork.DbTransaction)
            {
                var assessmentClause = _unitOfWork.Repository.FindBy<AssessmentClause>(assessmentClauseImage.AssessmentClause_Id);
                // The image takes its plan id from the parent clause rather than from the caller.
                assessmentClauseImage.AssessmentPlan_Id = assessmentClause.AssessmentPlan_Id;

                _unitOfWork.Repository.Add(assessmentClauseImage);
                _unitOfWork.Commit();

                // Id is read after Commit, so the value returned is the one the stored record
                // holds.
                return assessmentClauseImage.Id;
            }
        }
    }
}
