/*
 * View model for one sampling row, where setting Status picks the status colour and notifies
 * binding of both StatusString and StatusColor.
 */
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Extensions;
using MvvmHelpers;
using System;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Models.Assessments
{
	public class SamplingModel : BaseViewModel
	{
		private int _status;
		public int Status
		{
			get { return _status; }
			set
			{
				_status = value;

				// Only Pending and Completed set a colour; any other value keeps the previous
				// colour, which is the default Color before the first assignment.
				if (_status == (int)AssessmentSamplingStatus.Pending)
				{
					_statusColor = Color.DarkOrange;
				}
				else if (_status == (int)AssessmentSamplingStatus.Completed)
				{
					_statusColor = Color.Green;
				}

				this.OnPropertyChanged("StatusString");
				this.OnPropertyChanged("StatusColor");
			}
        }

		public string StatusString => _status.GetAssessmentSamplingStatus();

		private Color _statusColor;
		public Color StatusColor => _statusColor;


		public string Id { get; set; }
		public string AssessmentPlan_Id { get; set; }
		public string AssessmentCriteria_Id { get; set; }
		public string Title { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
    }
}
