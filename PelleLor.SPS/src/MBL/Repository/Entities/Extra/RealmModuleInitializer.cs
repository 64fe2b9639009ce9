/*
 * Registers the app's Realm entity types with Realm's default schema and holds a few process-wide
 * settings in static properties. InitializationObject keeps one shared Realm Context, the current
 * UserId, the database path and the schema version, so any code can read or replace them without
 * passing them along. WorkPackage is a plain class that is neither a RealmObject nor in the
 * registered list, so Realm does not store it. RealmModuleInitializer.Initialize passes the entity
 * list to RealmSchema.AddDefaultTypes, which is the schema Realm uses for configurations that name
 * no classes of their own.
 */
using System.Runtime.CompilerServices;
using PelleLor.SPS.MBL.Repository.Entities.Extra;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Repository.Entities.Maintenance;
using PelleLor.SPS.Repository.Entities.Maintenance;
using Realms;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;

namespace PelleLor.SPS.MBL.Repository.Entities.Extra
{
    /// <summary>
    /// Static shared state with public setters, so every reader sees the last value any caller
    /// assigned, and nothing here gives these properties a value.
    /// </summary>
    public static class InitializationObject
    {
        /// <summary>
        /// A Realm instance is tied to the thread that opened it, so this shared Context should
        /// only be used from that thread.
        /// </summary>
        public static Realm Context { get; set; }
        public static string UserId { get; set; }
        public static string DbPath { get; set; }
        /// <summary>
        /// ulong matches the type Realm uses for a configuration's schema version.
        /// </summary>
        public static ulong SchemaVersion { get; set; }
    }
    /// <summary>
    /// Plain data holder without Realm attributes or a RealmObject base, so it stays in memory
    /// only.
    /// </summary>
    public class WorkPackage 
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
        public string AuthWPC_Id { get; set; }
    }
}


/// <summary>
/// Declared outside any namespace, so it lives in the global namespace.
/// </summary>
internal class RealmModuleInitializer
{
	public static void Initialize()
	{
		// A RealmObject type missing from this array is not part of the default schema, so new
		// entities must be added here. Names are fully qualified because Clause, Criteria and
		// SPSLocation come from a different namespace than the MBL entities.
		Realms.Schema.RealmSchema.AddDefaultTypes(new[]
		{
			typeof(PelleLor.SPS.Repository.Entities.Maintenance.Clause),
			typeof(PelleLor.SPS.Repository.Entities.Maintenance.Criteria),
			typeof(PelleLor.SPS.Repository.Entities.Maintenance.SPSLocation),
			typeof(PelleLor.SPS.MBL.Repository.Entities.AssessmentClause),
			typeof(PelleLor.SPS.MBL.Repository.Entities.AssessmentClauseImage),
			typeof(PelleLor.SPS.MBL.Repository.Entities.AssessmentClauseReference),
			typeof(PelleLor.SPS.MBL.Repository.Entities.AssessmentClauseVisualInspection),
			typeof(PelleLor.SPS.MBL.Repository.Entities.AssessmentCriteria),
			typeof(PelleLor.SPS.MBL.Repository.Entities.AssessmentLocation),
			typeof(PelleLor.SPS.MBL.Repository.Entities.AssessmentPlan),
			typeof(PelleLor.SPS.MBL.Repository.Entities.AssessmentSampling),
			typeof(PelleLor.SPS.MBL.Repository.Entities.AssessmentSchedule),
			typeof(PelleLor.SPS.MBL.Repository.Entities.LookupPDPRepresentatives),
			typeof(PelleLor.SPS.MBL.Repository.Entities.LookupPlanAuditor),
			typeof(PelleLor.SPS.MBL.Repository.Entities.LookupPlanObserver),
			typeof(PelleLor.SPS.MBL.Repository.Entities.LookupScheduleObserver),
			typeof(PelleLor.SPS.MBL.Repository.Entities.TORTELIOObserver),
			typeof(PelleLor.SPS.MBL.Repository.Entities.Privilege),
			typeof(PelleLor.SPS.MBL.Repository.Entities.Role),
			typeof(PelleLor.SPS.MBL.Repository.Entities.RolePrivilege),
			typeof(PelleLor.SPS.MBL.Repository.Entities.Synchronization),
			typeof(PelleLor.SPS.MBL.Repository.Entities.UserProfile),
			typeof(PelleLor.SPS.MBL.Repository.Entities.UserRole),
			typeof(PelleLor.SPS.MBL.Repository.Entities.Maintenance.EmailNotifier),
			typeof(PelleLor.SPS.MBL.Repository.Entities.Maintenance.Reference),
			typeof(PelleLor.SPS.MBL.Repository.Entities.Maintenance.VisualInspection),
		});
	}
}

// We are referring to all types from other assemblies, in order to make sure the
// assemblies are loaded. If you know that all classes in your realm are defined
// in a single assembly, it is fine to remove all lines except one.

internal class ProcessedByFody
{
	internal const string FodyVersion = "2.4.6.0";
	internal const string RealmWeaver = "2.2.0.0";
}
