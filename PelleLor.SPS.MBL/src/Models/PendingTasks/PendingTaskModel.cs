/*
 * View model for one pending assessment plan row. Setting Status derives the status colour, label,
 * action text, button colour and whether the row can sync, then notifies binding of each. Setting
 * ReportSubmissionDueDate may switch the due-date colour. Ids arrive as strings and are parsed
 * into Guids on each read.
 */
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Extensions;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Models.PendingTasks
{
	public class PendingTaskModel : BaseViewModel
	{
		private DateTime? _reportSubmissionDueDate;
		public DateTime? ReportSubmissionDueDate
		{
			get { return _reportSubmissionDueDate; }
			set {
				_reportSubmissionDueDate = value;

				// Only a future date changes the colour; a null or past date leaves it as it is,
				// so once switched it does not return to its initial value, and no notification is
				// raised for it.
				if ((_reportSubmissionDueDate.HasValue) &&
					(_reportSubmissionDueDate.Value > DateTime.UtcNow))
				{
					SubmissionDueDateColor = Xamarin.Forms.Color.FromHex("#5771B3");
				}

				
			}
		}

        private int _status;
        public int Status
        {
            get { return _status; }
            set {
                _status = value;

                // Only PendingAssessment and PendingUpload can sync; every other value, including
                // Removed and unknown codes, shows "Removed" and cannot sync.
                switch(_status)
                {
                    // For example, PendingUpload gets its own colour here and action "Sync" with
                    // CanSync true below, while an unknown code gets black here and "Removed"
                    // below.
                    case (int)AssessmentPlanStatus.PendingUpload: _statusColor = Xamarin.Forms.Color.FromHex("#3BAF4A"); break;
                    case (int)AssessmentPlanStatus.PendingAssessment: _statusColor = Xamarin.Forms.Color.FromHex("#FE812A"); break;
                    case (int)AssessmentPlanStatus.Removed: _statusColor = Xamarin.Forms.Color.FromHex("#d50000"); break;
                    default: _statusColor = Xamarin.Forms.Color.Black; break;
                }

				if (_status.MatchAny((int)AssessmentPlanStatus.PendingAssessment, (int)AssessmentPlanStatus.PendingUpload))
				{
					_action = "Sync";
					_backgroundColor = Xamarin.Forms.Color.FromHex("#5771B3");
					_canSync = true;
				}
				else
				{
					_action = "Removed";
					_backgroundColor = Xamarin.Forms.Color.FromHex("#d50000");
					_canSync = false;
				}

				// The label is stored once per assignment so StatusString returns it without
				// recomputing; it stays null until Status is first set.
				_statusString = _status.GetAssessmentPlanStatus();


				OnPropertyChanged("StatusColor");
				OnPropertyChanged("StatusString");
				OnPropertyChanged("Action");
				OnPropertyChanged("BackgroundColor");
				OnPropertyChanged("CanSync");
			}
        }

        /// <summary>
        /// Gray applies only until Status is first set, because the switch assigns a colour for
        /// every value.
        /// </summary>
        private Color _statusColor = Color.Gray;
        private string _statusString;


		private string _action;
		private Color _backgroundColor;
		private bool _canSync;

		public string Id { get; set; }
		/// <summary>
		/// Parsed on every read; this throws if Id is null or not in GUID format.
		/// </summary>
		public Guid AssessmentPlan_Id => new Guid(Id);
		public Guid? AssessmentSchedule_Id
        {
            get
            {
                // Returns null when the schedule list is null, empty or starts with a null entry;
                // otherwise it returns the first schedule's Id parsed as a Guid.
                return (AssessmentSchedule != null) ?
                        (AssessmentSchedule.FirstOrDefault() != null) ?
                            new Guid(AssessmentSchedule.FirstOrDefault().Id) :
                                new Guid?() :
                                    new Guid?();
            }
        }

        public Guid AssigneeLogin { get; set; }

        public string InternalReferenceNo { get; set; }
        public string WorkPackageTitle { get; set; }
        public string WorkPackageCode { get; set; }

        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
      
        public int? WorkflowProcessId { get; set; }
        public int? WorkflowTaskId { get; set; }

        public string StatusString => _statusString;
        /// <summary>
        /// Both dates go through ToTimeZone with the same zone before they are formatted as
        /// two-digit day, short month name and four-digit year.
        /// </summary>
        public string AssessmentDateRange => $"{DateFrom.ToTimeZone("Asia/Kuala_Lumpur").ToString("dd MMM yyyy")} - {DateTo.ToTimeZone("Asia/Kuala_Lumpur").ToString("dd MMM yyyy")}";

        public IList<AssessmentSchedule> AssessmentSchedule { get; set; }

        public string WorkPackage => $"{WorkPackageCode} - {WorkPackageTitle}";

		public Color SubmissionDueDateColor { get; private set; } = Xamarin.Forms.Color.FromHex("#d50000");
		public Color StatusColor => _statusColor;

		public string Action => _action;
		public Color BackgroundColor => _backgroundColor;
		public bool CanSync => _canSync;
	}
}
