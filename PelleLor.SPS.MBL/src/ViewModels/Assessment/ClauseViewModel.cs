/*
 * Holds one assessment clause row for binding: its ids, order, inspection text, references, audit
 * answers, findings and status. Several setters derive display values as they store their input.
 * AuditActionYes, AuditActionNo and AuditActionNotAvailable set their button colours.
 * ClauseImageCount sets the count text, Findings sets the button caption, and Status sets the
 * status text and colour. The derived properties raise the change notifications, and most source
 * setters raise none of their own. The parent view model is passed in and stored but not read
 * here.
 */
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Extensions;
using MvvmHelpers;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    public class ClauseViewModel : BaseViewModel
    {
        private AssessmentClauseViewModel _parentViewModel;
        public string Id { get; set; }
        public string Clause_Title { get; set; }
        public int? Clause_Order { get; set; }
        public string VisualInspections { get; set; }
        /// <summary>
        /// Replacing the collection raises no notification, though adding or removing items
        /// notifies through the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<ClauseReferenceViewModel> References { get; set; }
        private string _reference { get; set; }
        public string Reference
        {
            get
            {
                return _reference;
            }
            set
            {
                _reference = value;
                OnPropertyChanged();
            }
        }
        private int _clauseImageCount { get; set; }
        /// <summary>
        /// Setting the count rebuilds ClauseImageCountStr, so 3 gives "3 images(s) uploaded". Only
        /// the string raises a notification; the count itself raises none.
        /// </summary>
        public int ClauseImageCount
        {
            get
            {
                return _clauseImageCount;
            }

            set
            {
                _clauseImageCount = value;
                ClauseImageCountStr = string.Format("{0} images(s) uploaded", _clauseImageCount);
            }
        }
        private string _clauseImageCountStr { get; set; }
        public string ClauseImageCountStr
        {
            get
            {
                return _clauseImageCountStr;
            }

            set
            {
                _clauseImageCountStr = value;
                OnPropertyChanged();
            }
        }
        private float _auditActionYes { get; set; }
        /// <summary>
        /// Only an exact value of 1 selects the highlighted Yes colours with white text. Any other
        /// value, such as 0 or 0.5, sets the shared neutral background with black text. The colour
        /// setters raise the notifications, not this property.
        /// </summary>
        public float AuditActionYes
        {
            get
            {
                return _auditActionYes;
            }

            set
            {
                _auditActionYes = value;
                if (_auditActionYes == 1)
                {
                    YesBGColor = Color.FromHex("#449d44");
                    YesTxtColor = Color.White;
                }
                else
                {
                    YesBGColor = Color.FromHex("#e5e5e5");
                    YesTxtColor = Color.Black;
                }
            }
        }
        private float _auditActionNo { get; set; }
        /// <summary>
        /// Same rule as AuditActionYes, applied to the No pair: exactly 1 highlights, and anything
        /// else resets to the neutral background with black text.
        /// </summary>
        public float AuditActionNo
        {
            get
            {
                return _auditActionNo;
            }

            set
            {
                _auditActionNo = value;
                if (_auditActionNo == 1)
                {
                    NoBGColor = Color.FromHex("#ff851b");
                    NoTxtColor = Color.White;
                }
                else
                {
                    NoBGColor = Color.FromHex("#e5e5e5");
                    NoTxtColor = Color.Black;
                }
            }
        }
        private float _auditActionNotAvailable { get; set; }
        /// <summary>
        /// The check reads back through the getter, which returns the value just stored, so it
        /// behaves like the Yes and No setters.
        /// </summary>
        public float AuditActionNotAvailable
        {
            get
            {
                return _auditActionNotAvailable;
            }
            set
            {
                _auditActionNotAvailable = value;
                if (AuditActionNotAvailable == 1)
                {
                    NABGColor = Color.FromHex("#4f4d4d");
                    NATxtColor = Color.White;
                }
                else
                {
                    NABGColor = Color.FromHex("#e5e5e5");
                    NATxtColor = Color.Black;
                }
            }
        }
        private Color _yesBGColor { get; set; }
        public Color YesBGColor
        {
            get
            {
                return _yesBGColor;
            }

            set
            {
                _yesBGColor = value;
                OnPropertyChanged();
            }
        }
        private Color _noBGColor { get; set; }
        public Color NoBGColor
        {
            get
            {
                return _noBGColor;
            }

            set
            {
                _noBGColor = value;
                OnPropertyChanged();
            }
        }
        private Color _naBGColor { get; set; }
        public Color NABGColor
        {
            get
            {
                return _naBGColor;
            }

            set
            {
                _naBGColor = value;
                OnPropertyChanged();
            }
        }

        private Color _yesTxtColor { get; set; }
        public Color YesTxtColor
        {
            get
            {
                return _yesTxtColor;
            }

            set
            {
                _yesTxtColor = value;
                OnPropertyChanged();
            }
        }
        private Color _noTxtColor { get; set; }
        public Color NoTxtColor
        {
            get
            {
                return _noTxtColor;
            }

            set
            {
                _noTxtColor = value;
                OnPropertyChanged();
            }
        }
        private Color _naTxtColor { get; set; }
        public Color NATxtColor
        {
            get
            {
                return _naTxtColor;
            }

            set
            {
                _naTxtColor = value;
                OnPropertyChanged();
            }
        }
        private ImageSource _naIcon { get; set; }
        public ImageSource NAIcon
        {
            get
            {
                return _naIcon;
            }

            set
            {
                _naIcon = value;
                OnPropertyChanged();
            }
        }
        private string _findings { get; set; }
        /// <summary>
        /// Notifies first, then picks the button caption: null or empty gives "Add Findings", and
        /// any other text gives "Edit Findings". ToggleCellUpdate is flipped on every set, so its
        /// listeners see a change even when the caption stays the same.
        /// </summary>
        public string Findings
        {
            get
            {
                return _findings;
            }

            set
            {
                _findings = value;
                OnPropertyChanged();
                if (string.IsNullOrEmpty(_findings))
                {
                    FindingBtnText = "Add Findings";
                }
                else
                {
                    FindingBtnText = "Edit Findings";
                }
                ToggleCellUpdate = !ToggleCellUpdate;
            }
        }
        private string _findingBtnText { get; set; }
        public string FindingBtnText
        {
            get
            {
                return _findingBtnText;
            }

            set
            {
                _findingBtnText = value;
                OnPropertyChanged();
            }
        }
        private bool _mandatoryFinding { get; set; } = false;
        public bool MandatoryFinding
        {
            get
            {
                return _mandatoryFinding;
            }

            set
            {
                _mandatoryFinding = value;
                OnPropertyChanged();
            }
        }
        private int _status { get; set; }
        /// <summary>
        /// StatusString is derived through StatusExtension before the colour is chosen. Both
        /// derived setters notify, while Status itself raises no notification.
        /// </summary>
        public int Status
        {
            get
            {
                return _status;
            }

            set
            {
                _status = value;

                StatusString = StatusExtension.GetAssessmentClauseStatus(_status);

                var statusColor = Color.White;
                // Pending is orange and Completed is green; every other code, including 0, falls
                // back to white.
                if (_status == (int)AssessmentClauseStatus.Pending)
                {
                    statusColor = Color.FromHex("#FE812A");
                }
                else if (_status == (int)AssessmentClauseStatus.Completed)
                {
                    statusColor = Color.FromHex("#3BAF4A");
                }
                StatusColor = statusColor;
            }
        }
        private string _statusString { get; set; }
        public string StatusString
        {
            get
            {
                return _statusString;
            }

            set
            {
                _statusString = value;
                OnPropertyChanged();
            }
        }
        private Color _statusColor { get; set; }
        public Color StatusColor
        {
            get
            {
                return _statusColor;
            }

            set
            {
                _statusColor = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Only stores the parent, so every colour, text and status value keeps its default until
        /// its source property is assigned.
        /// </summary>
        public ClauseViewModel(AssessmentClauseViewModel parentViewModel)
        {
            _parentViewModel = parentViewModel;
        }
        private bool _toggleCellUpdate { get; set; }
        /// <summary>
        /// Its true or false value carries no meaning of its own; what matters is that each flip
        /// from Findings raises a notification.
        /// </summary>
        public bool ToggleCellUpdate
        {
            get
            {
                return _toggleCellUpdate;
            }

            set
            {
                _toggleCellUpdate = value;
                OnPropertyChanged();
            }
        }
    }
}
