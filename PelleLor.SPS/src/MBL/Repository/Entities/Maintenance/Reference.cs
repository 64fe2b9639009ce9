/*
 * Realm entity for a reference (title, remote Url and LocalUrl) attached to a Clause, and tagged
 * with maintenance list ids. Each persisted property checks IsManaged. Before the object is added
 * to a Realm, values sit in the private backing fields and PropertyChanged is raised by hand.
 * Afterwards, reads and writes go to the Realm by property name. The nested RealmHelper, tied to
 * the class through WovenAttribute, creates blank instances, copies the backing fields into the
 * Realm once the object is managed, and reports Id as the primary key.
 */
using Realms;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using PelleLor.SPS.Repository.Entities.Maintenance;

namespace PelleLor.SPS.MBL.Repository.Entities.Maintenance
{
    /// <summary>
    /// Preserve with AllMembers keeps the linker from stripping members that Realm reaches only by
    /// reflection.
    /// </summary>
    [Realms.WovenAttribute(typeof(Reference.RealmHelper))]
	[Realms.PreserveAttribute(AllMembers = true)]
	public class Reference : RealmObject, IMaintenanceEntity, System.Reflection.IReflectableType
	{
		#region Fields

		/// <summary>
		/// These fields matter only while the object is unmanaged; once managed, the getters ignore
		/// them, so they keep the values from before the add.
		/// </summary>
		private string _id;
		private System.DateTimeOffset _createdOn;
		private System.DateTimeOffset _modifiedOn;
		private string _createdBy;
		private string _modifiedBy;
		private string _clause_Id;
		private PelleLor.SPS.Repository.Entities.Maintenance.Clause _clause;
		private string _title;
		private string _url;
		private string _localUrl;
		private string _reference_MaintenanceListId;
		private string _maintenanceListInstance_Id;

		#endregion
		#region Initializers

		#endregion
		#region Persisted Properties

#pragma warning disable CS0108 // hides inherited member; missing new keyword
		/// <summary>
		/// Id is the primary key; once managed, writes go through SetStringValueUnique rather than
		/// SetStringValue.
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
					// The string key must match the property name in the schema, so renaming the
					// property without the string breaks the managed lookup.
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
					// Managed writes, here and in every setter below, must happen inside a Realm
					// write transaction.
					SetStringValueUnique("Id", value);
				}
			}
		}

		/// <summary>
		/// DateTimeOffset is a value type, so an unset CreatedOn reads as default(DateTimeOffset),
		/// not null.
		/// </summary>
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
		/// Clause_Id and the Clause link are stored separately; setting one never updates the
		/// other.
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

		[Realms.WovenPropertyAttribute()]
		[Realms.PreserveAttribute()]
		public Clause Clause
		{
			get
			{
				if (IsManaged)
				{
                    // Managed reads return the linked Clause object held in the Realm, not the
                    // instance that was assigned before the add.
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
		public string Url
		{
			get
			{
				if (IsManaged)
				{
					return GetStringValue("Url");
				}
				else
				{
					return _url;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_url = value;
					RaisePropertyChanged("Url");
				}
				else
				{
					SetStringValue("Url", value);
				}
			}
		}

		[Realms.WovenPropertyAttribute()]
		[Realms.PreserveAttribute()]
		public string LocalUrl
		{
			get
			{
				if (IsManaged)
				{
					return GetStringValue("LocalUrl");
				}
				else
				{
					return _localUrl;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_localUrl = value;
					RaisePropertyChanged("LocalUrl");
				}
				else
				{
					SetStringValue("LocalUrl", value);
				}
			}
		}

		[Realms.WovenPropertyAttribute()]
		[Realms.PreserveAttribute()]
		public string Reference_MaintenanceListId
		{
			get
			{
				if (IsManaged)
				{
					return GetStringValue("Reference_MaintenanceListId");
				}
				else
				{
					return _reference_MaintenanceListId;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_reference_MaintenanceListId = value;
					RaisePropertyChanged("Reference_MaintenanceListId");
				}
				else
				{
					SetStringValue("Reference_MaintenanceListId", value);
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
		/// Parameterless constructor used by RealmHelper.CreateInstance.
		/// </summary>
		[Realms.PreserveAttribute()]
		public Reference()
		{
		}

		/// <summary>
		/// Supplies type information from Realm's TypeInfoHelper instead of the plain runtime type,
		/// for consumers of IReflectableType.
		/// </summary>
		public System.Reflection.TypeInfo GetTypeInfo()
		{
			return Realms.TypeInfoHelper.GetInfo<Reference>();
		}

		/// <summary>
		/// Per-type helper that Realm finds through the WovenAttribute on the class.
		/// </summary>
		private class RealmHelper : Realms.Weaving.IRealmObjectHelper
		{
			public Realms.RealmObject CreateInstance()
			{
				return new Reference();
			}

			[Realms.PreserveAttribute()]
			public void CopyToRealm(Realms.RealmObject instance, bool update, bool skipDefaults)
			{
				// By now the instance is managed, so each setter below writes to the Realm while
				// the backing fields still hold the values set earlier. Id is not copied here;
				// Realm gets it through TryGetPrimaryKeyValue.
				var managedInstance = (Reference)instance;
				// Date fields are copied unconditionally because value types cannot be null, so
				// skipDefaults has no effect on them.
				managedInstance.CreatedOn = managedInstance._createdOn;
				managedInstance.ModifiedOn = managedInstance._modifiedOn;
				// With skipDefaults true, a null field is skipped and the stored value stays. For
				// example, _createdBy null with skipDefaults true leaves CreatedBy untouched; with
				// skipDefaults false it writes null.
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
				// A non-null Clause is added to the same Realm first, passing update on, so the
				// link points at a managed object; with update true a Clause whose key already
				// exists is updated in place.
				if (managedInstance._clause != null)
				{
					managedInstance.Realm.Add(managedInstance._clause, update);
				}
				// Assigned even when null and regardless of skipDefaults, so copying an object
				// whose _clause is null clears any existing link.
				managedInstance.Clause = managedInstance._clause;
				if (!skipDefaults || managedInstance._title != null)
				{
					managedInstance.Title = managedInstance._title;
				}
				if (!skipDefaults || managedInstance._url != null)
				{
					managedInstance.Url = managedInstance._url;
				}
				if (!skipDefaults || managedInstance._localUrl != null)
				{
					managedInstance.LocalUrl = managedInstance._localUrl;
				}
				if (!skipDefaults || managedInstance._reference_MaintenanceListId != null)
				{
					managedInstance.Reference_MaintenanceListId = managedInstance._reference_MaintenanceListId;
				}
				if (!skipDefaults || managedInstance._maintenanceListInstance_Id != null)
				{
					managedInstance.MaintenanceListInstance_Id = managedInstance._maintenanceListInstance_Id;
				}
			}

			[Realms.PreserveAttribute()]
			public bool TryGetPrimaryKeyValue(Realms.RealmObject instance, out object value)
			{
				var managedInstance = (Reference)instance;
				// Returns Id as the key, which may be null, and always reports success because the
				// class always declares a primary key.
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
