using PelleLor.SPS.MBL.XamarinFramework.Extensions;
using MvvmHelpers;
using System;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Models.Assessments
{
	public class CriteriaModel : BaseViewModel
	{
		private int _status;
		public int Status
		{
			get { return _status; }
			set
			{
				_status = value;

				// Statuses other than 1, 2 and 3 leave the previous colours and action unchanged,
				// and they are unset before the first assignment.
				if (_status == 1)
				{
					_statusColor = Color.DarkOrange;
					_action = "Not Assessed";
					_buttonBgColor = Xamarin.Forms.Color.FromHex("#5771B3");
					_buttonTxtColor = Color.White;
				}
				else if (_status == 2)
				{
					_statusColor = Color.Green;
					// Status 2 shows the same action and button as status 1 and differs only in
					// its status colour.
					_action = "Not Assessed";
					_buttonBgColor = Xamarin.Forms.Color.FromHex("#5771B3");
					_buttonTxtColor = Color.White;
				}
				else if (_status == 3)
				{
					_statusColor = Color.Gray;
					_action = "Re-Assess";
					_buttonBgColor = Xamarin.Forms.Color.FromHex("#e5e5e5");
					_buttonTxtColor = Color.Black;
				}

				// Raised by hand because the bound properties are read-only and depend on Status.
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


		public string Id { get; set; }
		public string AssessmentLocation_Id { get; set; }
		public string Criteria_Id { get; set; }
		public string Criteria_Title { get; set; }
		public int? Criteria_Order { get; set; }
		public bool Criteria_IsDocumentReview { get; set; }
		public decimal Percentage { get; set; }
    }
}
