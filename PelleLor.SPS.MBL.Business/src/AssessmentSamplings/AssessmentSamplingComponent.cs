/*
 * Manages assessment samplings that belong to an assessment criterion, all through one shared unit
 * of work. Creating a sampling copies each clause of the criterion from the plan's maintenance
 * list instance, along with that clause's visual inspections and references. Deleting a sampling
 * removes those child rows and then the sampling. Clause statuses roll up into the sampling
 * status, and then into the criterion status through the criteria component. Reads exclude
 * cancelled samplings.
 */
using PelleLor.SPS.MBL.Business.AssessmentCriterias;
using PelleLor.SPS.MBL.Business.MaintenanceLists;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Exceptions;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelleLor.SPS.MBL.Business.AssessmentSamplings
{
	public class AssessmentSamplingComponent : IAssessmentSamplingComponent
	{
		private readonly IUnitOfWork _unitOfWork;
		private readonly IAssessmentCriteriaComponent _assessmentCriteriaComponent;
		private readonly IMaintenanceListComponent _maintenanceListComponent;

		public AssessmentSamplingComponent(IUnitOfWork unitOfWork)
		{
			this._unitOfWork = unitOfWork;
			// Both helper components are built here over the same unit of work instance, not
			// injected, so the criterion update made inside this class's transactions is saved by
			// this class's Commit.
			_assessmentCriteriaComponent = new AssessmentCriteriaComponent(unitOfWork);
			_maintenanceListComponent = new MaintenanceListComponent(unitOfWork);
		}
		public void DeleteSampling(string aSamplingId, string aCriteriaId)
		{
			if(aSamplingId == null)
			{
				throw new ArgumentNullException("samplingId must not be empty");
			}

			using (_unitOfWork.DbTransaction)
			{
				//gettings clause that belongs to the sampling
				var clauses = _unitOfWork.Repository.Get<AssessmentClause>(x => x.AssessmentSampling_Id.Equals(aSamplingId, StringComparison.InvariantCultureIgnoreCase));

				// Clause ids are matched case-insensitively against each child table. If the
				// sampling has no clauses, the three child queries come out empty and only the
				// sampling row is removed.
				var listClauseId = clauses.Select(x => x.Id);

				var clauseImages = _unitOfWork.Repository.GetAll<AssessmentClauseImage>()
					.Where(x => listClauseId.Any(id => id.Equals(x.AssessmentClause_Id, StringComparison.InvariantCultureIgnoreCase)));

				var clauseVis = _unitOfWork.Repository.GetAll<AssessmentClauseVisualInspection>()
					.Where(x => listClauseId.Any(id => id.Equals(x.AssessmentClause_id, StringComparison.InvariantCultureIgnoreCase)));

				var clauseRef = _unitOfWork.Repository.GetAll<AssessmentClauseReference>()
					.Where(x => listClauseId.Any(id => id.Equals(x.AssessmentClause_id, StringComparison.InvariantCultureIgnoreCase)));
				
				//deleting
				_unitOfWork.Repository.RemoveRange(clauseVis);
				// Child rows go first, then clauses, then the sampling, so no row is removed while
				// rows that point at it remain in the same batch.
				_unitOfWork.Repository.RemoveRange(clauseRef);
				_unitOfWork.Repository.RemoveRange(clauseImages);
				_unitOfWork.Repository.RemoveRange(clauses);
				_unitOfWork.Repository.Remove<AssessmentSampling>(aSamplingId);


				// update criteria status : whether the sampling existing are completed or uncompleted(it means there are clauses whose status is uncomplete).
				_assessmentCriteriaComponent.UpdateCriteriaStatus(aCriteriaId);

				//commit
				_unitOfWork.Commit();
			}
			
		}

		public AssessmentSampling GetAssessmentSamplingById(string id)
		{
			var assessmentSampling = new AssessmentSampling();

			using (_unitOfWork.DbTransaction)
			{
				// The empty instance created above is always replaced here, either by the found
				// row or by the exception that follows.
				assessmentSampling = _unitOfWork.Repository.FindBy<AssessmentSampling>(id);
				if (assessmentSampling == null) { throw new RecordNotFoundException(string.Format("Assessment sampling with id {0} is not found.", id)); }
				// The criterion is filled by a second key lookup. Nothing is committed, so the
				// transaction only scopes the reads.
				assessmentSampling.AssessmentCriteria = _unitOfWork.Repository.FindBy<AssessmentCriteria>(assessmentSampling.AssessmentCriteria_Id);
			}

			return assessmentSampling;
		}

		public PagingHelper<AssessmentSampling> GetPagedSamplings(int currentPage, int pageSize, string aCriteriaId)
		{
			// Cancelled samplings are excluded, matching GetAssessmentSamplingByCriteria. Paging
			// is applied in memory over the list returned by Get.
			return PagingHelper<AssessmentSampling>.GetPagedResult(
				_unitOfWork.Repository.Get<AssessmentSampling>(x => x.AssessmentCriteria_Id.Equals(aCriteriaId, StringComparison.InvariantCultureIgnoreCase) && x.Status != (int)AssessmentSamplingStatus.Cancelled)
				.AsQueryable(), currentPage, pageSize);
		}

		public void UpdateSamplingTitle(string aSamplingId, string aSamplingTitle)
		{
			using (_unitOfWork.DbTransaction)
			{
				var assessmentSamp = _unitOfWork.Repository.FindBy<AssessmentSampling>(aSamplingId);
				if(assessmentSamp == null)
				{
					throw new RecordNotFoundException(string.Format("Assessment sampling with id {0} is not found.",aSamplingId));
				}
				// Only the sampling's own Title changes. The AssessmentSampling_Title values
				// copied onto its clauses at creation keep the old title.
				assessmentSamp.Title = aSamplingTitle;
				_unitOfWork.Commit();
			}
			
		}

		/// <summary>
		/// All lookups and new rows are prepared before any transaction opens. For example, a
		/// criterion with three template clauses, where one clause has two visual inspections and
		/// one reference, produces one sampling, three clauses, two visual inspection rows and one
		/// reference row.
		/// </summary>
		public void AddSampling(string aCriteriaId, string aSamplingTitle)
		{
			var assessmentCriteria = _unitOfWork.Repository.FindBy<AssessmentCriteria>(x => x.Id.Equals(aCriteriaId, StringComparison.InvariantCultureIgnoreCase));

			// validation : make sure assessment criteria exist
			if (assessmentCriteria == null)
			{
				throw new RecordNotFoundException(string.Format("Assessment criteria with id {0} is not found.",aCriteriaId));
			}

			// The plan's MaintenanceListInstance_Id selects the maintenance list instance that
			// supplies the clause, visual inspection and reference templates below.
			var assessPlan = _unitOfWork.Repository.FindBy<AssessmentPlan>(x => x.Id.Equals(assessmentCriteria.AssessmentPlan_Id, StringComparison.InvariantCultureIgnoreCase));
			//get clauses in maintenance list instance based on criteria id
			var clauses = _unitOfWork.MaintenanceListRepository.GetClauses(assessPlan.MaintenanceListInstance_Id, assessmentCriteria.Criteria_Id);

			//validation : make sure there is a clause that belongs to the criteria
			if (clauses.Count() == 0)
			{
				throw new RecordNotFoundException(string.Format("No clauses were found for criteria with id {0}",aCriteriaId));
			}

			#region pre-processing before saving

			// The location is optional. When it is not found, each clause gets an empty location
			// title instead of failing.
			var assessLoc = _unitOfWork.Repository.FindBy<AssessmentLocation>(x =>
								x.Id == assessmentCriteria.AssessmentLocation_Id
							);

			// randomize id for sampling
			var assSampID = Guid.NewGuid().ToString().ToLower();


			// New rows collect in memory so that nothing is written until every clause and its
			// children are built.
			var listClause = new List<AssessmentClause>();
			var listClauseVisualInspection = new List<AssessmentClauseVisualInspection>();
			var listClauseReference = new List<AssessmentClauseReference>();

			

			// create new sampling
			var newSampling = new AssessmentSampling
			{
				Id = assSampID,
				Title = aSamplingTitle,
				AssessmentPlan_Id = assessPlan.Id,
				AssessmentCriteria_Id = aCriteriaId
			};

			// creating clauses
			foreach (var clause in clauses)
			{
				// randomize id for assessment clause
				var clauseID = Guid.NewGuid().ToString().ToLower();
				
				// A template clause with no Order gets int.MaxValue, so it sorts after every
				// ordered clause in ascending order. The criterion, location and sampling titles
				// are copied onto each clause, and each clause starts Pending.
				var assessmentClause = new AssessmentClause()
				{
					Id = clauseID,
					Title = clause.Title,
					Clause_Id = clause.Id,
					Clause_Order = clause.Order ?? int.MaxValue,
					AssessmentCriteria_Id = assessmentCriteria.Id,
					AssessmentLocation_Id = assessmentCriteria.AssessmentLocation_Id,
					AssessmentPlan_Id = assessPlan.Id,
					AssessmentCriteria_Title = assessmentCriteria.Criteria_Title,
					AssessmentCriteria_IsDocumentReview = assessmentCriteria.Criteria_IsDocumentReview,
                    AssessmentCriteria_Order = assessmentCriteria.Criteria_Order,
					AssessmentLocation_Title = assessLoc == null ? string.Empty : assessLoc.Location_Title,
					AssessmentSampling_Title = aSamplingTitle,
					AssessmentSampling_Id = assSampID,
					Status = (int)AssessmentClauseStatus.Pending
				};

				listClause.Add(assessmentClause);

				//add visual inspection for a clause
				var listVisInspect = _unitOfWork.MaintenanceListRepository.GetVisualInspections(assessPlan.MaintenanceListInstance_Id, clause.Id);
				if (listVisInspect.Count() > 0)
				{
					foreach (var visInspect in listVisInspect)
					{
						// Each row is linked to the newly generated clauseID, not to the template
						// clause's id.
						var assClaVisInspect = new AssessmentClauseVisualInspection()
						{
							VisualInspectionName = visInspect.Title,
							AssessmentClause_id = clauseID,
							AssessmentPlan_Id = assessPlan.Id
						};
						listClauseVisualInspection.Add(assClaVisInspect);
					}
				}

				//add reference for a clause
				var listReference = _unitOfWork.MaintenanceListRepository.GetReferences(assessPlan.MaintenanceListInstance_Id, clause.Id);
				if (listReference.Count() > 0)
				{
					foreach (var reference in listReference)
					{
						// AssessmentPlan_Id comes from the criterion here, while visual
						// inspections use assessPlan.Id; the plan was looked up by that same
						// criterion value.
						var assClaReference = new AssessmentClauseReference()
						{
							ReferenceName = reference.Title,
							ReferenceUrl = reference.Url,
							LocalReference = reference.LocalUrl,
							AssessmentClause_id = clauseID,
							AssessmentPlan_Id = assessmentCriteria.AssessmentPlan_Id,
						};
						listClauseReference.Add(assClaReference);
					}
				}

			}

			#endregion


			#region save data
			// The sampling, its clauses, their children and the criterion status change are
			// committed in one Commit.
			using (_unitOfWork.DbTransaction)
			{
				_unitOfWork.Repository.Add<AssessmentSampling>(newSampling);
				_unitOfWork.Repository.AddRange<AssessmentClause>(listClause);
				_unitOfWork.Repository.AddRange<AssessmentClauseVisualInspection>(listClauseVisualInspection);
				_unitOfWork.Repository.AddRange<AssessmentClauseReference>(listClauseReference);

				// Adding an empty sampling (all clauses Pending) marks the criterion back to New,
				// even if it was at another status before.
				assessmentCriteria.Status = (int)AssessmentCriteriaStatus.New;

				_unitOfWork.Commit();
			}

			#endregion
		}



		/// <summary>
		/// The sampling status is recomputed from its clauses. For example, with four clauses and
		/// one still Pending, the sampling is Pending; once all four are past Pending, it is
		/// Completed.
		/// </summary>
		public void UpdateSamplingStatus(string samplingId)
		{
			using (_unitOfWork.DbTransaction)
			{
				var sampling = _unitOfWork.Repository.FindBy<AssessmentSampling>(samplingId);
				// A cancelled sampling is left unchanged, and its criterion is not recomputed.
				// FindBy returning null is not handled here and fails on this line.
				if (sampling.Status != (int)AssessmentSamplingStatus.Cancelled)
				{
					// A single clause still Pending keeps the sampling Pending. Otherwise it
					// becomes Completed, including when the sampling has no clauses at all.
					if (_unitOfWork.Repository.GetExists<AssessmentClause>(x =>
								x.AssessmentSampling_Id.Equals(samplingId, StringComparison.InvariantCultureIgnoreCase) &&
								x.Status == (int)AssessmentClauseStatus.Pending))
					{ 
						sampling.Status = (int)AssessmentSamplingStatus.Pending;
					}
					else
					{
						sampling.Status = (int)AssessmentSamplingStatus.Completed;
					}

					// The criterion is recomputed before Commit, so the sampling and criterion
					// statuses are saved together.
					_assessmentCriteriaComponent.UpdateCriteriaStatus(sampling.AssessmentCriteria_Id);
					_unitOfWork.Commit();
				}
			}
		}

		/// <summary>
		/// Returns the full, unpaged list. GetPagedSamplings applies the same filter and then pages
		/// the result.
		/// </summary>
		public List<AssessmentSampling> GetAssessmentSamplingByCriteria(string criteriaId)
		{
            //excluding cancelled samplings
			return _unitOfWork.Repository.Get<AssessmentSampling>(x => x.AssessmentCriteria_Id.Equals(criteriaId, StringComparison.InvariantCultureIgnoreCase) && x.Status != (int)AssessmentSamplingStatus.Cancelled);
		}
	}
}
