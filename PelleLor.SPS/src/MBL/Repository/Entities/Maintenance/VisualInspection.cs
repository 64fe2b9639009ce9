/*
 * Realm entity for a visual inspection item belonging to a Clause and tagged with maintenance list
 * ids; it follows the same managed/unmanaged property pattern as Reference. Unmanaged, values live
 * in backing fields with manual PropertyChanged; managed, each property reads and writes the Realm
 * by its name. The nested RealmHelper builds instances, copies fields into the Realm after the
 * object becomes managed, and exposes Id as the primary key.
 */
using Realms;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using PelleLor.SPS.Repository.Entities.Maintenance;
using System;

namespace PelleLor.SPS.MBL.Repository.Entities.Maintenance
{
    /// <summary>
    /// Links the class to its RealmHelper and keeps all members through linking, since Realm
    /// reaches them by reflection.
    /// </summary>
    [Realms.WovenAttribute(typeof(VisualInspection.RealmHelper))]
	[Realms.PreserveAttribute(AllMembers = true)]
    public class VisualInspection : RealmObject, IMaintenanceEntity, System.Reflection.IReflectableType
	{
		#region Fields

		/// <summary>
		/// Backing values are used only until the object is managed; after that they are ignored by
		/// the getters.
		/// </summary>
		private string _id;
		private System.DateTimeOffset _createdOn;
		private System.DateTimeOffset _modifiedOn;
		private string _createdBy;
		private string _modifiedBy;
		private string _clause_Id;
		private PelleLor.SPS.Repository.Entities.Maintenance.Clause _clause;
		private string _title;
		private string _visualInspection_MaintenanceListId;
		private string _maintenanceListInstance_Id;

		#endregion
		#region Initializers

		#endregion
		#region Persisted Properties

#pragma warning disable CS0108 // hides inherited member; missing new keyword
		/// <summary>
		/// Primary key; the managed setter uses SetStringValueUnique instead of SetStringValue.
		/// </summary>
		[Realms.WovenPropertyAttribute()]
		[Realms.PrimaryKeyAttribute()]
		[Realms.PreserveAttribute()]
		public string Id
		{
			get
			{
				if (IsManaged)
				{
					// The name passed here must equal the schema property name; every accessor
					// below relies on the same rule.
					return GetStringValue("Id");
				}
				else
				{
					return _id;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_id = value;
					RaisePropertyChanged("Id");
				}
				else
				{
					// Like all managed setters here, this must run inside a Realm write
					// transaction.
					SetStringValueUnique("Id", value);
				}
			}
		}

		[Realms.WovenPropertyAttribute()]
		[Realms.PreserveAttribute()]
		public System.DateTimeOffset CreatedOn
		{
			get
			{
				if (IsManaged)
				{
					return GetDateTimeOffsetValue("CreatedOn");
				}
				else
				{
					return _createdOn;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_createdOn = value;
					RaisePropertyChanged("CreatedOn");
				}
				else
				{
					SetDateTimeOffsetValue("CreatedOn", value);
				}
			}
		}

		[Realms.WovenPropertyAttribute()]
		[Realms.PreserveAttribute()]
		public System.DateTimeOffset ModifiedOn
		{
			get
			{
				if (IsManaged)
				{
					return GetDateTimeOffsetValue("ModifiedOn");
				}
				else
				{
					return _modifiedOn;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_modifiedOn = value;
					RaisePropertyChanged("ModifiedOn");
				}
				else
				{
					SetDateTimeOffsetValue("ModifiedOn", value);
				}
			}
		}

		[Realms.WovenPropertyAttribute()]
		[Realms.PreserveAttribute()]
		public string CreatedBy
		{
			get
			{
				if (IsManaged)
				{
					return GetStringValue("CreatedBy");
				}
				else
				{
					return _createdBy;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_createdBy = value;
					RaisePropertyChanged("CreatedBy");
				}
				else
				{
					SetStringValue("CreatedBy", value);
				}
			}
		}

		[Realms.WovenPropertyAttribute()]
		[Realms.PreserveAttribute()]
		public string ModifiedBy
		{
			get
			{
				if (IsManaged)
				{
					return GetStringValue("ModifiedBy");
				}
				else
				{
					return _modifiedBy;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_modifiedBy = value;
					RaisePropertyChanged("ModifiedBy");
				}
				else
				{
					SetStringValue("ModifiedBy", value);
				}
			}
		}

		/// <summary>
		/// Stored independently of the Clause link, so the id and the linked object can disagree if
		/// only one is set.
		/// </summary>
		[Realms.WovenPropertyAttribute()]
		[Realms.PreserveAttribute()]
		public string Clause_Id
		{
			get
			{
				if (IsManaged)
				{
					return GetStringValue("Clause_Id");
				}
				else
				{
					return _clause_Id;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_clause_Id = value;
					RaisePropertyChanged("Clause_Id");
				}
				else
				{
					SetStringValue("Clause_Id", value);
				}
			}
		}

		/// <summary>
		/// Link to a Clause object; before management it is a plain reference that CopyToRealm
		/// later adds to the Realm.
		/// </summary>
		[Realms.WovenPropertyAttribute()]
		[Realms.PreserveAttribute()]
		public Clause Clause
		{
			get
			{
				if (IsManaged)
				{
                    return GetObjectValue<Clause>("Clause");
				}
				else
				{
					return _clause;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_clause = value;
					RaisePropertyChanged("Clause");
				}
				else
				{
					SetObjectValue<Clause>("Clause", value);
				}
			}
		}

		[Realms.WovenPropertyAttribute()]
		[Realms.PreserveAttribute()]
		public string Title
		{
			get
			{
				if (IsManaged)
				{
					return GetStringValue("Title");
				}
				else
				{
					return _title;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_title = value;
					RaisePropertyChanged("Title");
				}
				else
				{
					SetStringValue("Title", value);
				}
			}
		}

		[Realms.WovenPropertyAttribute()]
		[Realms.PreserveAttribute()]
		public string VisualInspection_MaintenanceListId
		{
			get
			{
				if (IsManaged)
				{
					return GetStringValue("VisualInspection_MaintenanceListId");
				}
				else
				{
					return _visualInspection_MaintenanceListId;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_visualInspection_MaintenanceListId = value;
					RaisePropertyChanged("VisualInspection_MaintenanceListId");
				}
				else
				{
					SetStringValue("VisualInspection_MaintenanceListId", value);
				}
			}
		}

		[Realms.WovenPropertyAttribute()]
		[Realms.PreserveAttribute()]
		public string MaintenanceListInstance_Id
		{
			get
			{
				if (IsManaged)
				{
					return GetStringValue("MaintenanceListInstance_Id");
				}
				else
				{
					return _maintenanceListInstance_Id;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_maintenanceListInstance_Id = value;
					RaisePropertyChanged("MaintenanceListInstance_Id");
				}
				else
				{
					SetStringValue("MaintenanceListInstance_Id", value);
				}
			}
		}
#pragma warning restore CS0108

		#endregion

		/// <summary>
		/// Parameterless constructor that RealmHelper.CreateInstance relies on.
		/// </summary>
		[Realms.PreserveAttribute()]
		public VisualInspection()
		{
		}

		/// <summary>
		/// Hands out Realm's TypeInfoHelper data for this type to IReflectableType consumers.
		/// </summary>
		public System.Reflection.TypeInfo GetTypeInfo()
		{
			return Realms.TypeInfoHelper.GetInfo<VisualInspection>();
		}

		private class RealmHelper : Realms.Weaving.IRealmObjectHelper
		{
			public Realms.RealmObject CreateInstance()
			{
				return new VisualInspection();
			}

			[Realms.PreserveAttribute()]
			public void CopyToRealm(Realms.RealmObject instance, bool update, bool skipDefaults)
			{
				// Called once the instance is already managed, so assignments go to the Realm
				// while the fields still hold the pre-add values. Id is left out; Realm reads it
				// via TryGetPrimaryKeyValue.
				var managedInstance = (VisualInspection)instance;
				// No null check on the dates, since DateTimeOffset cannot be null; skipDefaults is
				// ignored for them.
				managedInstance.CreatedOn = managedInstance._createdOn;
				managedInstance.ModifiedOn = managedInstance._modifiedOn;
				// skipDefaults true skips null strings so stored values survive; false writes
				// every field, nulls included.
				if (!skipDefaults || managedInstance._createdBy != null)
				{
					managedInstance.CreatedBy = managedInstance._createdBy;
				}
				if (!skipDefaults || managedInstance._modifiedBy != null)
				{
					managedInstance.ModifiedBy = managedInstance._modifiedBy;
				}
				if (!skipDefaults || managedInstance._clause_Id != null)
				{
					managedInstance.Clause_Id = managedInstance._clause_Id;
				}
				// The linked Clause goes into the Realm first, with the same update flag, so the
				// link targets a managed object.
				if (managedInstance._clause != null)
				{
					managedInstance.Realm.Add(managedInstance._clause, update);
				}
				// Runs even when _clause is null, so the link is cleared in that case whatever
				// skipDefaults says.
				managedInstance.Clause = managedInstance._clause;
				if (!skipDefaults || managedInstance._title != null)
				{
					managedInstance.Title = managedInstance._title;
				}
				if (!skipDefaults || managedInstance._visualInspection_MaintenanceListId != null)
				{
					managedInstance.VisualInspection_MaintenanceListId = managedInstance._visualInspection_MaintenanceListId;
				}
				if (!skipDefaults || managedInstance._maintenanceListInstance_Id != null)
				{
					managedInstance.MaintenanceListInstance_Id = managedInstance._maintenanceListInstance_Id;
				}
			}

			[Realms.PreserveAttribute()]
			public bool TryGetPrimaryKeyValue(Realms.RealmObject instance, out object value)
			{
				var managedInstance = (VisualInspection)instance;
				// Always succeeds; the reported key is the Id, null if never set.
				value = managedInstance.Id;
				return true;
			}

			[Realms.PreserveAttribute()]
			public RealmHelper()
			{
			}
		}
	}
}
