/*
 * View model for one assessment criterion row. Setting Status recomputes the status colour, action
 * text and button colours, then raises a change notification for each value that binding reads.
 * The derived properties are get-only and read private fields, so setting Status is the only way
 * to change them.
 */
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Extensions;
using MvvmHelpers;
using System;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Models.Assessments
{
	public class CriteriaModel : BaseViewModel
	{
		private int _status;
		/// <summary>
		/// Assigning the same value again still raises all five notifications.
		/// </summary>
		public int Status
		{
			get { return _status; }
			set
			{
				_status = value;

				// Statuses other than New, Completed and Not Assessed leave the previous colours and action unchanged,
				// and they are unset before the first assignment.
				if (_status == (int)AssessmentCriteriaStatus.New)
				{
					_statusColor = Color.DarkOrange;
					_action = "Not Assessed";
					_buttonBgColor = Xamarin.Forms.Color.FromHex("#5771B3");
					_buttonTxtColor = Color.White;
				}
				else if (_status == (int)AssessmentCriteriaStatus.Completed)
				{
					_statusColor = Color.Green;
					// Completed shows the same action and button as New and differs only in
					// its status colour.
					_action = "Not Assessed";
					_buttonBgColor = Xamarin.Forms.Color.FromHex("#5771B3");
					_buttonTxtColor = Color.White;
				}
				else if (_status == (int)AssessmentCriteriaStatus.NotAssessed)
				{
					_statusColor = Color.Gray;
					_action = "Re-Assess";
					_buttonBgColor = Xamarin.Forms.Color.FromHex("#e5e5e5");
					_buttonTxtColor = Color.Black;
				}

				// StatusString is recomputed from _status on each read, so a notification is
				// enough to refresh it.
				this.OnPropertyChanged("StatusString");
				this.OnPropertyChanged("StatusColor");
				this.OnPropertyChanged("Action");
				this.OnPropertyChanged("ButtonBackgroundColor");
				this.OnPropertyChanged("ButtonTextColor");
			}
        }
		public string StatusString => _status.GetAssessmentCriteriaStatus();

        private Color _statusColor;
		public Color StatusColor => _statusColor;


		private string _action;
		public string Action => _action;

		private Color _buttonBgColor;
		public Color ButtonBackgroundColor => _buttonBgColor;

		private Color _buttonTxtColor;
		public Color ButtonTextColor => _buttonTxtColor;


		/// <summary>
		/// These plain data properties raise no notifications, so assigning them after binding does
		/// not refresh the view.
		/// </summary>
		public string Id { get; set; }
		public string AssessmentLocation_Id { get; set; }
		public string Criteria_Id { get; set; }
		public string Criteria_Title { get; set; }
		public int? Criteria_Order { get; set; }
		public bool Criteria_IsDocumentReview { get; set; }
		public decimal Percentage { get; set; }
    }
}
