/*
 * Defines a stored record placing an assessment plan at a location, with a schedule id, a
 * representative, an integer status, a title and a pier number. Each stored property keeps its
 * value in a private field until the object is managed, notifying listeners on change, and
 * afterwards reads and writes through Realm's typed accessors instead. The nested helper copies
 * those field values through the setters into storage, leaving out defaulted values when asked,
 * and reports Id as the primary key. The schedule object and the criteria list are Ignored, so
 * they are not restored when a record is read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Realms;

using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using System.Reflection;

namespace PelleLor.SPS.MBL.Repository.Entities
{
    /// <summary>
    /// Keeps all members through linker trimming, so the accessors and the nested helper still
    /// exist at run time without direct references.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class AssessmentLocation: RealmObject, IAssessmentEntity
    {
        /// <summary>
        /// These fields back the properties only while the object is unmanaged. CopyToRealm reads
        /// them to seed storage, and managed getters ignore them from then on.
        /// </summary>
        private string _Id;
        private DateTimeOffset _CreatedOn;
        private DateTimeOffset _ModifiedOn;
        private string _CreatedBy;
        private string _ModifiedBy;
        private string _AssessmentPlan_Id;
        private string _Location_Id;
        private string _AssessmentSchedule_Id;
        private string _WPCRepresentative;
        /// <summary>
        /// There is no initializer, so a new location starts with status 0. AssessmentCriteria, by
        /// contrast, starts at its New enum member.
        /// </summary>
        private int _Status;
        private string _Location_Title;
        private string _Location_PierNo;

        /// <summary>
        /// Identification Number
        /// </summary>
        [Realms.PrimaryKey]
        [Preserve]
        public string Id
        {
            // Reads come from the field before the object is managed, and from the stored Id
            // column afterwards.
            get { return IsManaged ? GetStringValue("Id") : _Id; }
            set
            {
                // Unmanaged writes notify listeners. Managed writes go through the unique-value
                // setter, since Id is the primary key.
                if (!IsManaged)
                {
                    _Id = value;
                    RaisePropertyChanged("Id");
                }
                else { SetStringValueUnique("Id", value); } 
            }
        }

        /// <summary>
        /// Created On
        /// </summary>
        [Preserve]
        public DateTimeOffset CreatedOn
        {
            // An unset value reads as default(DateTimeOffset) in both modes, because the type has
            // no null.
            get { return IsManaged ? GetDateTimeOffsetValue("CreatedOn") : _CreatedOn; }
            set 
            {
                // Only this branch raises PropertyChanged. Managed writes go straight to storage
                // without calling RaisePropertyChanged here.
                if (!IsManaged)
                {
                    _CreatedOn = value;
                    RaisePropertyChanged("CreatedOn");
                }
                else { SetDateTimeOffsetValue("CreatedOn", value); }
            }
        }

        /// <summary>
        /// Modified On
        /// </summary>
        [Preserve]
        public DateTimeOffset ModifiedOn
        {
            get { return IsManaged ? GetDateTimeOffsetValue("ModifiedOn") : _ModifiedOn; }
            set 
            {
                if (!IsManaged)
                {
                    _ModifiedOn = value;
                    RaisePropertyChanged("ModifiedOn");
                }
                else { SetDateTimeOffsetValue("ModifiedOn", value); }
            }
        }

        /// <summary>
        /// Created By
        /// </summary>
        [Preserve]
        public string CreatedBy
        {
            // Null is accepted in both modes. CopyToRealm may leave a null value out when defaults
            // are skipped.
            get { return IsManaged ? GetStringValue("CreatedBy") : _CreatedBy; }
            set 
            {
                if (!IsManaged)
                {
                    _CreatedBy = value;
                    RaisePropertyChanged("CreatedBy");
                }
                else { SetStringValue("CreatedBy", value); }
            }
        }

        /// <summary>
        /// Modified By
        /// </summary>
        [Preserve]
        public string ModifiedBy
        {
            get { return IsManaged ? GetStringValue("ModifiedBy") : _ModifiedBy; }
            set 
            {
                if (!IsManaged)
                {
                    _ModifiedBy = value;
                    RaisePropertyChanged("ModifiedBy");
                }
                else { SetStringValue("ModifiedBy", value); }
            }
        }


        /// <summary>
        /// Assessment Plan Identification Number
        /// </summary>
        [Preserve]
        public string AssessmentPlan_Id
        {
            // Links to a plan only by matching this text id. No stored relationship is declared on
            // this type.
            get { return IsManaged ? GetStringValue("AssessmentPlan_Id") : _AssessmentPlan_Id; }
            set
            {
                if (!IsManaged)
                {
                    _AssessmentPlan_Id = value;
                    RaisePropertyChanged("AssessmentPlan_Id");
                }
                else { SetStringValue("AssessmentPlan_Id", value); }
            }
        }

        /// <summary>
        /// Location Identification Number
        /// </summary>
        [Preserve]
        public string Location_Id
        {
            // Stored as text and copied alongside Location_Title and Location_PierNo, so the title
            // and pier can be read without another lookup.
            get { return IsManaged ? GetStringValue("Location_Id") : _Location_Id; }
            set
            {
                if (!IsManaged)
                {
                    _Location_Id = value;
                    RaisePropertyChanged("Location_Id");
                }
                else { SetStringValue("Location_Id", value); }
            }
        }

        /// <summary>
        /// Assessment Schedule ID
        /// </summary>
        [Preserve]
        public string AssessmentSchedule_Id
        {
            // Only this id is stored. The AssessmentSchedule property below is Ignored, so a
            // record read back has it null until some code assigns it.
            get { return IsManaged ? GetStringValue("AssessmentSchedule_Id") : _AssessmentSchedule_Id; }
            set
            {
                if (!IsManaged)
                {
                    _AssessmentSchedule_Id = value;
                    RaisePropertyChanged("AssessmentSchedule_Id");
                }
                else { SetStringValue("AssessmentSchedule_Id", value); }
            }
        }

        /// <summary>
        /// Assessment Schedule
        /// </summary>
        [Ignored]
        public AssessmentSchedule AssessmentSchedule { get; set; }

        /// <summary>
        /// WPCRepresentative
        /// </summary>
        [Preserve]
        public string WPCRepresentative
        {
            // Null is accepted in both modes and is skipped by CopyToRealm when defaults are
            // skipped.
            get { return IsManaged ? GetStringValue("WPCRepresentative") : _WPCRepresentative; }
            set
            {
                if (!IsManaged)
                {
                    _WPCRepresentative = value;
                    RaisePropertyChanged("WPCRepresentative");
                }
                else { SetStringValue("WPCRepresentative", value); }
            }
        }

        /// <summary>
        /// Status
        /// </summary>
        [Preserve]
        public int Status
        {
            // Managed reads unwrap the RealmInteger<int> to a plain int, and unmanaged reads
            // return _Status, which starts at 0.
            get { return IsManaged ? (int)GetRealmIntegerValue<int>("Status") : _Status; }
            set
            {
                // Unmanaged writes store the int and notify listeners. Managed writes wrap it in
                // RealmInteger<int> before storing.
                if (!IsManaged)
                {
                    _Status = value;
                    RaisePropertyChanged("Status");
                }
                else { SetRealmIntegerValue<int>("Status", (RealmInteger<int>)value); }
            }
        }

        /// <summary>
        /// Location Title
        /// </summary>
        [Preserve]
        public string Location_Title
        {
            // Holds a copy of the location title next to Location_Id.
            get { return IsManaged ? GetStringValue("Location_Title") : _Location_Title; }
            set
            {
                if (!IsManaged)
                {
                    _Location_Title = value;
                    RaisePropertyChanged("Location_Title");
                }
                else { SetStringValue("Location_Title", value); }
            }
        }

        /// <summary>
        /// Location PierNo
        /// </summary>
        [Preserve]
        public string Location_PierNo
        {
            // Stored as a string, so the pier number keeps any non-numeric characters or leading
            // zeros it is given.
            get { return IsManaged ? GetStringValue("Location_PierNo") : _Location_PierNo; }
            set
            {
                if (!IsManaged)
                {
                    _Location_PierNo = value;
                    RaisePropertyChanged("Location_PierNo");
                }
                else { SetStringValue("Location_PierNo", value); }
            }
        }

        /// <summary>
        /// Assesment Criteria
        /// </summary>
        [Ignored]
        public IList<AssessmentCriteria> AssessmentCriteria { get; set; }

        /// <summary>
        /// Default Constructor.
        /// </summary>
        [Preserve]
        public AssessmentLocation() : base() { }

        /// <summary>
        /// This is used internally by Realm to provide the correct realm object from the type
        /// without using reflection which doesn't work when Mono Linker strips it on iOS.
        /// This implementation is different from TypeInfoHelper.GetInfo() so that one can
        /// just copy this verbatim without being dependent on any behavior from TypeInfoHelper.
        /// </summary>
        public TypeInfo GetTypeInfo()
        {
            // Passes this concrete type as the generic argument, so the result describes
            // AssessmentLocation and not the base class.
            return TypeInfoHelper.GetInfo<AssessmentLocation>();
        }

        /// <summary>
        /// This class is used internally by Realm to create instances of model objects
        /// and copy the values from one to another. Don't use it directly.
        /// </summary>
        private class RealmHelper : global::Realms.Weaving.IRealmObjectHelper
        {
            /// <summary>
            /// This is a parameterless method that creates an instance of your model that Realm can use in its internal workings.
            /// </summary>
            public RealmObject CreateInstance()
            {
                // Returns an unmanaged instance with Status 0, null strings and null Ignored
                // properties.
                return new AssessmentLocation();
            }

            /// <summary>
            /// Writes each backing field through its setter, which stores it only when the instance
            /// is already managed; an unmanaged instance just gets its fields written back and
            /// notifications raised. CreatedOn and ModifiedOn are always written, and each other
            /// column is skipped only when skipDefaults is true and the field holds its default
            /// (null or 0). Id is not copied here.
            /// </summary>
            [Preserve]
            public void CopyToRealm(RealmObject instance, bool update, bool skipDefaults)
            {
                var managedCasted = (AssessmentLocation)instance;
                // Both timestamps are written unconditionally, since a DateTimeOffset has no null
                // to test. A value that was never set is written as default(DateTimeOffset).
                managedCasted.CreatedOn = managedCasted._CreatedOn;
                managedCasted.ModifiedOn = managedCasted._ModifiedOn;
                // Example: with skipDefaults true and _CreatedBy null, CreatedBy is not written.
                // With skipDefaults false, null is written.
                if (!skipDefaults || managedCasted._CreatedBy != null)
                {
                    managedCasted.CreatedBy = managedCasted._CreatedBy;
                }
                if (!skipDefaults || managedCasted._ModifiedBy != null)
                {
                    managedCasted.ModifiedBy = managedCasted._ModifiedBy;
                }
                if (!skipDefaults || managedCasted._AssessmentPlan_Id != null)
                {
                    managedCasted.AssessmentPlan_Id = managedCasted._AssessmentPlan_Id;
                }
                if (!skipDefaults || managedCasted._Location_Id != null)
                {
                    managedCasted.Location_Id = managedCasted._Location_Id;
                }
                if (!skipDefaults || managedCasted._AssessmentSchedule_Id != null)
                {
                    managedCasted.AssessmentSchedule_Id = managedCasted._AssessmentSchedule_Id;
                }
                if (!skipDefaults || managedCasted._WPCRepresentative != null)
                {
                    managedCasted.WPCRepresentative = managedCasted._WPCRepresentative;
                }

                // Since a fresh location starts at 0, a status left unchanged is not written when
                // skipDefaults is true. Any nonzero status, such as 2, is always written.
                if (!skipDefaults || managedCasted._Status != 0)
                {
                    managedCasted.Status = managedCasted._Status;
                }
                if (!skipDefaults || managedCasted._Location_Title != null)
                {
                    managedCasted.Location_Title = managedCasted._Location_Title;
                }
                // This is the last column copied. The Ignored schedule and criteria list are never
                // passed to storage by this method.
                if (!skipDefaults || managedCasted._Location_PierNo != null)
                {
                    managedCasted.Location_PierNo = managedCasted._Location_PierNo;
                }
            }

            /// <summary>
            /// Always returns true and hands back Id through the property, so an unmanaged instance
            /// yields _Id, which may be null.
            /// </summary>
            [Preserve]
            public bool TryGetPrimaryKeyValue(Realms.RealmObject instance, out object value)
            {
                var managedCasted = (AssessmentLocation)instance;
                value = managedCasted.Id;
                return true;
            }

            /// <summary>
            /// A public parameterless constructor, marked Preserve so it survives trimming.
            /// </summary>
            [Preserve]
            public RealmHelper() { }
        }
    }
}
