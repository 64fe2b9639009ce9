/*
 * Carries one assessment location row for display and multi-selection. Its ids, audit fields and
 * status are plain properties. The status text and colour are derived from Status each time they
 * are read, and Text and Value map the title and id onto ISelectMultiple.
 */
using PelleLor.SPS.MBL.XamarinFramework.Entities.Extra.Interfaces;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Extensions;
using MvvmHelpers;
using System;

namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    public class LocationViewModel : BaseViewModel, ISelectMultiple
    {
        public string Id { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string AssessmentPlan_Id { get; set; }
        public string AssessmentSchedule_Id { get; set; }
        public string Location_Id { get; set; }
        public string WPCRepresentative { get; set; }
        public int Status { get; set; }
        public string Location_Title { get; set; }
        /// <summary>
        /// Recomputed through StatusExtension on every read, so it follows Status without keeping a
        /// stored copy.
        /// </summary>
        public string StatusString
        {
            get
            {
                return StatusExtension.GetAssessmentLocationStatus(Status);
            }
        }
        private Xamarin.Forms.Color _statusColor { get; set; }
        public Xamarin.Forms.Color StatusColor
        {
            // Pending gives dark orange and Completed gives green. Any other status keeps the last
            // colour cached in the field, which starts as the default Color.
            get
            {
                if (Status == (int)AssessmentLocationStatus.Pending)
                {
                    _statusColor = Xamarin.Forms.Color.DarkOrange;
                }
                else if (Status == (int)AssessmentLocationStatus.Completed)
                {
                    _statusColor = Xamarin.Forms.Color.Green;
                }
                return _statusColor;
            }
        }
        /// <summary>
        /// Selected, Text and Value serve ISelectMultiple. Text and Value read and write
        /// Location_Title and Id directly, so a change through either name shows through the other.
        /// </summary>
        public bool Selected { get; set; }
        public string Text { get { return Location_Title; } set { Location_Title = value; } }
        public string Value { get { return Id; } set { Id = value; } }
        public LocationViewModel()
        {

        }
    }
}
