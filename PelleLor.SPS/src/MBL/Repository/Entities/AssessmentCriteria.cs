/*
 * Defines a stored record tying an assessment plan and a location to one criterion, with a title,
 * an optional order, a document-review flag and an integer status. Each stored property reads and
 * writes a private backing field while the object is unmanaged, raising a change notification, and
 * switches to Realm's typed accessors once IsManaged is true. The nested helper creates blank
 * instances, pushes the backing-field values through the setters into storage, and reports Id as
 * the primary key. Properties marked Ignored (the parent location, the samplings and the
 * percentage) live only in memory and are never stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Realms;

using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using System.Reflection;

namespace PelleLor.SPS.MBL.Repository.Entities
{
    /// <summary>
    /// Keeps all members through linker trimming, so the accessors and the nested helper still
    /// exist at run time even though nothing references them directly.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class AssessmentCriteria: RealmObject, IAssessmentEntity
    {
        /// <summary>
        /// These fields hold the values only while the object is unmanaged. CopyToRealm reads them
        /// once to seed storage, and after that the properties no longer touch them.
        /// </summary>
        private string _Id;
        private DateTimeOffset _CreatedOn;
        private DateTimeOffset _ModifiedOn;
        private string _CreatedBy;
        private string _ModifiedBy;
        private string _AssessmentPlan_Id;
        private string _AssessmentLocation_Id;
        private string _Criteria_Id;
        private string _Criteria_Title;
        /// <summary>
        /// Nullable so that an order that was never set stays distinct from an order of 0, both in
        /// memory and in the stored column.
        /// </summary>
        private int? _Criteria_Order;
        private bool _Criteria_IsDocumentReview;

        /// <summary>
        /// Identification Number
        /// </summary>
        [Realms.PrimaryKey]
        [Preserve]
        public string Id
        {
            // Unmanaged reads return the field, and managed reads go to the stored column named
            // Id.
            get { return IsManaged ? GetStringValue("Id") : _Id; }
            set
            {
                // Unmanaged writes update the field and notify listeners. Managed writes use the
                // unique-value setter, because Id carries the PrimaryKey attribute.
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
            // A DateTimeOffset cannot be null, so an unset value reads as default(DateTimeOffset)
            // in both modes.
            get { return IsManaged ? GetDateTimeOffsetValue("CreatedOn") : _CreatedOn; }
            set 
            {
                // Only the unmanaged branch raises PropertyChanged. The managed branch writes
                // straight to storage.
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
            // Null is accepted in both modes. CopyToRealm may leave a null value out when it is
            // told to skip defaults.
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
        /// Assessment Location/Vessel Identification Number
        /// </summary>
        [Preserve]
        public string AssessmentLocation_Id
        {
            // Only this id is stored. The AssessmentLocation object property below is Ignored, so
            // a record read back has it null until some code assigns it.
            get { return IsManaged ? GetStringValue("AssessmentLocation_Id") : _AssessmentLocation_Id; }
            set
            {
                if (!IsManaged)
                {
                    _AssessmentLocation_Id = value;
                    RaisePropertyChanged("AssessmentLocation_Id");
                }
                else { SetStringValue("AssessmentLocation_Id", value); }
            }
        }

        /// <summary>
        /// Criteria Identification Number
        /// </summary>
        [Preserve]
        public string Criteria_Id
        {
            get { return IsManaged ? GetStringValue("Criteria_Id") : _Criteria_Id; }
            set
            {
                if (!IsManaged)
                {
                    _Criteria_Id = value;
                    RaisePropertyChanged("Criteria_Id");
                }
                else { SetStringValue("Criteria_Id", value); }
            }
        }

        /// <summary>
        /// AssessmentLocation
        /// </summary>
        [Ignored]
        public AssessmentLocation AssessmentLocation { get; set; }

        /// <summary>
        /// Criteria Title
        /// </summary>
        [Preserve]
        public string Criteria_Title
        {
            // Holds a copy of the title next to Criteria_Id, so the title can be shown without
            // looking up the criterion.
            get { return IsManaged ? GetStringValue("Criteria_Title") : _Criteria_Title; }
            set
            {
                if (!IsManaged)
                {
                    _Criteria_Title = value;
                    RaisePropertyChanged("Criteria_Title");
                }
                else { SetStringValue("Criteria_Title", value); }
            }
        }

        /// <summary>
        /// Criteria Order
        /// </summary>
        [Preserve]
        public int? Criteria_Order
        {
            // Managed reads turn the stored nullable RealmInteger<int> into int?, so a stored null
            // comes back as null rather than 0.
            get { return IsManaged ? (int?)GetNullableRealmIntegerValue<int>("Criteria_Order") : _Criteria_Order; }
            set 
            {
                if (!IsManaged)
                {
                    _Criteria_Order = value;
                    RaisePropertyChanged("Criteria_Order");
                }
                else
                {
                    // The cast keeps null as null. For example, setting 3 stores 3, and setting
                    // null stores an empty value rather than 0.
                    SetNullableRealmIntegerValue<int>("Criteria_Order", (RealmInteger<int>?)value);
                }
            }
        }

        /// <summary>
        /// IsDocumentReview
        /// </summary>
        [Preserve]
        public bool Criteria_IsDocumentReview
        {
            // False is both the stored default and the unmanaged default, so CopyToRealm treats
            // false as a value it may skip.
            get { return IsManaged ? GetBooleanValue("Criteria_IsDocumentReview") : _Criteria_IsDocumentReview; }
            set 
            {
                if (!IsManaged)
                {
                    _Criteria_IsDocumentReview = value;
                    RaisePropertyChanged("Criteria_IsDocumentReview");
                }
                else { SetBooleanValue("Criteria_IsDocumentReview", value); }
            }
        }

        /// <summary>
        /// Status
        /// </summary>
        [Preserve]
        public int Status
        {
            // Managed reads unwrap the RealmInteger<int> to a plain int. Unmanaged reads return
            // _Status, which starts at the New member of AssessmentCriteriaStatus.
            get { return IsManaged ? (int)GetRealmIntegerValue<int>("Status") : _Status; }
            set
            {
                if (!IsManaged)
                {
                    _Status = value;
                    RaisePropertyChanged("Status");
                }
                else { SetRealmIntegerValue<int>("Status", (RealmInteger<int>)value); }
            }
        }

        /// <summary>
        /// Assessment SAmpling
        /// </summary>
        [Ignored]
        public IList<AssessmentSampling> AssessmentSampling { get; set; }
        /// <summary>
        /// Set to the New enum member cast to int, so each unmanaged record starts as New. The
        /// initializer runs at construction even though the field is declared after the properties.
        /// </summary>
        private int _Status = (int)AssessmentCriteriaStatus.New;

		/// <summary>
		/// Gets or sets an attachment percentage.
		/// </summary>
		[Ignored]
		public decimal Percentage { get; set; }

        /// <summary>
        /// Default Constructor.
        /// </summary>
        [Preserve]
        public AssessmentCriteria() : base() { }

        /// <summary>
        /// This is used internally by Realm to provide the correct realm object from the type
        /// without using reflection which doesn't work when Mono Linker strips it on iOS.
        /// This implementation is different from TypeInfoHelper.GetInfo() so that one can
        /// just copy this verbatim without being dependent on any behavior from TypeInfoHelper.
        /// </summary>
        public TypeInfo GetTypeInfo()
        {
            // Passes this concrete type as the generic argument, so the result describes
            // AssessmentCriteria and not the RealmObject base.
            return TypeInfoHelper.GetInfo<AssessmentCriteria>();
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
                // Returns an unmanaged instance: Status is New, the other fields hold their type
                // defaults, and the Ignored properties are null or zero.
                return new AssessmentCriteria();
            }

            /// <summary>
            /// Copies each backing field through its property setter. The values reach storage only
            /// when the instance is already managed; otherwise each setter writes the field back to
            /// itself and raises a notification. CreatedOn, ModifiedOn and Criteria_Order are
            /// always written, and the other columns are skipped only when skipDefaults is true and
            /// the field holds its type default. Id is not written here.
            /// </summary>
            [Preserve]
            public void CopyToRealm(RealmObject instance, bool update, bool skipDefaults)
            {
                var managedCasted = (AssessmentCriteria)instance;
                managedCasted.CreatedOn = managedCasted._CreatedOn;
                managedCasted.ModifiedOn = managedCasted._ModifiedOn;
                // Example: with skipDefaults true and _CreatedBy null, this call does not write
                // CreatedBy at all. With skipDefaults false, null is written.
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
                if (!skipDefaults || managedCasted._AssessmentLocation_Id != null)
                {
                    managedCasted.AssessmentLocation_Id = managedCasted._AssessmentLocation_Id;
                }
                if (!skipDefaults || managedCasted._Criteria_Id != null)
                {
                    managedCasted.Criteria_Id = managedCasted._Criteria_Id;
                }
                if (!skipDefaults || managedCasted._Criteria_Title != null)
                {
                    managedCasted.Criteria_Title = managedCasted._Criteria_Title;
                }

                // There is no default check here, so a null order is written even when
                // skipDefaults is true.
                managedCasted.Criteria_Order = managedCasted._Criteria_Order;
                // For the flag, false counts as the default. It is written when skipDefaults is
                // false, or when the flag is true.
                if (!skipDefaults || managedCasted._Criteria_IsDocumentReview)
                {
                    managedCasted.Criteria_IsDocumentReview = managedCasted._Criteria_IsDocumentReview;
                }
                // The check compares against 0, not against the New status that _Status starts
                // with. So a record still at New is written unless New equals 0 and skipDefaults
                // is true.
                if (!skipDefaults || managedCasted._Status != 0)
                {
                    managedCasted.Status = managedCasted._Status;
                }
            }

            /// <summary>
            /// Always returns true and hands back Id through the property, so an unmanaged instance
            /// yields _Id, which may be null.
            /// </summary>
            [Preserve]
            public bool TryGetPrimaryKeyValue(Realms.RealmObject instance, out object value)
            {
                var managedCasted = (AssessmentCriteria)instance;
                value = managedCasted.Id;
                return true;
            }

            /// <summary>
            /// A public parameterless constructor, marked Preserve so it is kept through trimming.
            /// </summary>
            [Preserve]
            public RealmHelper() { }
        }
    }
}
