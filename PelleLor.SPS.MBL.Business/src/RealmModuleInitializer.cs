/// <summary>
/// Registers this assembly's entity types with Realm's default schema by passing one array of types
/// to RealmSchema.AddDefaultTypes. The array spans the maintenance entities (clauses, criteria,
/// locations, references, visual inspections, email notifiers) and the assessment entities, such as
/// plans, schedules, locations, criteria, samplings, clauses and clause images, as well as users,
/// roles, privileges, synchronization records and observer lookups. A type missing from this array
/// is not part of the default schema, so it cannot be stored through a Realm opened on it.
/// Initialize keeps no state of its own.
/// </summary>
internal class RealmModuleInitializer
{
	public static void Initialize ()
	{
		Realms.Schema.RealmSchema.AddDefaultTypes (
			new System.Type[] {
			typeof (PelleLor.SPS.Repository.Entities.Maintenance.Clause),			typeof (PelleLor.SPS.Repository.Entities.Maintenance.Criteria),			typeof (PelleLor.SPS.Repository.Entities.Maintenance.SPSLocation),			typeof (PelleLor.SPS.MBL.Repository.Entities.AssessmentClause),			typeof (PelleLor.SPS.MBL.Repository.Entities.AssessmentClauseImage),			typeof (PelleLor.SPS.MBL.Repository.Entities.AssessmentClauseReference),			typeof (PelleLor.SPS.MBL.Repository.Entities.AssessmentClauseVisualInspection),			typeof (PelleLor.SPS.MBL.Repository.Entities.AssessmentCriteria),			typeof (PelleLor.SPS.MBL.Repository.Entities.AssessmentLocation),			typeof (PelleLor.SPS.MBL.Repository.Entities.AssessmentPlan),			typeof (PelleLor.SPS.MBL.Repository.Entities.AssessmentSampling),			typeof (PelleLor.SPS.MBL.Repository.Entities.AssessmentSchedule),			typeof (PelleLor.SPS.MBL.Repository.Entities.LookupPDPRepresentatives),			typeof (PelleLor.SPS.MBL.Repository.Entities.LookupPlanAuditor),			typeof (PelleLor.SPS.MBL.Repository.Entities.LookupPlanObserver),			typeof (PelleLor.SPS.MBL.Repository.Entities.LookupScheduleObserver),			typeof (PelleLor.SPS.MBL.Repository.Entities.TORTELIOObserver),			typeof (PelleLor.SPS.MBL.Repository.Entities.Privilege),			typeof (PelleLor.SPS.MBL.Repository.Entities.Role),			typeof (PelleLor.SPS.MBL.Repository.Entities.RolePrivilege),			typeof (PelleLor.SPS.MBL.Repository.Entities.Synchronization),			typeof (PelleLor.SPS.MBL.Repository.Entities.UserProfile),			typeof (PelleLor.SPS.MBL.Repository.Entities.UserRole),			typeof (PelleLor.SPS.MBL.Repository.Entities.Maintenance.EmailNotifier),			typeof (PelleLor.SPS.MBL.Repository.Entities.Maintenance.Reference),			typeof (PelleLor.SPS.MBL.Repository.Entities.Maintenance.VisualInspection)		});
	}
}
