/*
 * Shows the assessment clauses for one sampling location and lets the user answer each clause with
 * Yes, No or NA, record findings and open its images. The constructor builds an
 * AssessmentClauseViewModel from the plan, process, task, schedule and sampling identifiers, the
 * location title and the page's ClauseListView. It makes that view model the page's binding
 * context and copies its toolbar items onto the page. OnAppearing reloads data only once a clause
 * has been selected. GenerateClauseLst builds one card per clause in code, binding each card's
 * visuals to that clause and sending its taps to view-model commands with the clause as parameter.
 */
using PelleLor.SPS.MBL.ViewModels.Assessment;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace PelleLor.SPS.MBL.Views.AssessmentPlan
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AssessmentClause : ContentPage
	{
        /// <summary>
        /// Kept from the constructor argument; in this class it is only read once, to pass into the
        /// view model.
        /// </summary>
        private string _assessmentSamplingId;
        /// <summary>
        /// Created once in the constructor and shared by OnAppearing and GenerateClauseLst; every
        /// command binding built for the clause cards uses this instance as its source.
        /// </summary>
        private AssessmentClauseViewModel _assessmentClauseViewModel;

        /// <summary>
        /// All six arguments go unchanged to the view model; the page itself keeps only the
        /// sampling id.
        /// </summary>
        public AssessmentClause(string planId, int processId, int taskId, string scheduleId, string assessmentSamplingId, string assessmentLocationTitle)
        {
            // Must run before the view model is created, because ClauseListView is a XAML-named
            // element that is only assigned here; otherwise the view model would receive null
            // instead of the list view.
            InitializeComponent();            
            _assessmentSamplingId = assessmentSamplingId;        
            _assessmentClauseViewModel = new AssessmentClauseViewModel(planId, processId, taskId, scheduleId, _assessmentSamplingId, assessmentLocationTitle, ClauseListView);
            // Bindings declared in XAML resolve against the view model from this point on.
            BindingContext = _assessmentClauseViewModel;
            // The toolbar items are copied once, so items added to the view model's collection
            // later do not appear on the page.
            foreach (var toolbarItem in _assessmentClauseViewModel.ToolbarItems)
            {
                this.ToolbarItems.Add(toolbarItem);
            }
        }
  
        /// <summary>
        /// Runs when the page first appears and again whenever it becomes visible after a page
        /// pushed on top of it is closed.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // On the first appearance no clause has been selected yet, so there is no refresh.
            // After a clause has been opened (SelectedAssessmentClauseId is, for example, "12"),
            // returning to the page refreshes the view model so the clause shows its updated
            // state.
            if (!string.IsNullOrEmpty(_assessmentClauseViewModel.SelectedAssessmentClauseId))
            {
                _assessmentClauseViewModel.Refresh();
            }
        }

        /// <summary>
        /// Copies the tapped label's text to the clipboard and confirms with a short toast. The
        /// sender is cast directly to Label, so a tap from any other element type throws
        /// InvalidCastException; the null check only skips a null sender.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (sender != null)
            {
                Label label = (Label)sender;
                Plugin.Clipboard.CrossClipboard.Current.SetText(label.Text);
                // The toast comes from a platform implementation of IToastService resolved through
                // DependencyService at each tap.
                DependencyService.Get<XamarinFramework.Dependencies.IToastService>().Show("Copied", XamarinFramework.Dependencies.MyToastLength.Short);
            }
        }

        /// <summary>
        /// Appends one bordered card per entry of AssessmentClauses to the given layout. Existing
        /// children are not removed, so a second call with the same layout adds a second full set
        /// of cards. Each card's visuals use the clause itself as BindingContext, so status,
        /// colours, references and findings follow later changes to that clause.
        /// </summary>
        private void GenerateClauseLst(StackLayout stckCls)
        {
            _assessmentClauseViewModel.AssessmentClauses.ForEach(x =>
            {
                // The gray outer layout with 1 unit of bottom padding, wrapped around the white
                // inner layout, shows as a thin gray divider under each card.
                StackLayout ParentSrcStckLayout = new StackLayout()
                {
                    Padding = new Thickness(0, 0, 0, 1),
                    BackgroundColor = Color.Gray
                };

                StackLayout SrcStckLayout = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(10, 10),
                    BackgroundColor = Color.White
                };

                // The status badge takes its colour from the clause's StatusColor, and End
                // alignment puts it on the right-hand side of the card.
                Frame StatusFrame = new Frame()
                {
                    BindingContext = x
                };
                StatusFrame.SetBinding(VisualElement.BackgroundColorProperty, "StatusColor");
                StatusFrame.CornerRadius = 4;
                StatusFrame.Padding = new Thickness(5, 2, 5, 2);
                StatusFrame.HorizontalOptions = LayoutOptions.End;
                StatusFrame.HasShadow = false;

                Label StatusLabel = new Label()
                {
                    BindingContext = x
                };
                // The badge text is bound rather than copied, so a status change on the clause
                // updates both the colour and the wording.
                StatusLabel.SetBinding(Label.TextProperty, "StatusString");
                StatusLabel.TextColor = Color.White;
                StatusLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                StatusLabel.FontAttributes = FontAttributes.Bold;

                StatusFrame.Content = StatusLabel;
                SrcStckLayout.Children.Add(StatusFrame);

                // The title is set once from Clause_Title and not bound, so later changes to that
                // property do not reach the card.
                Label ClsTitle = new Label()
                {
                    Text = x.Clause_Title,
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    FontAttributes = FontAttributes.Bold
                };
                SrcStckLayout.Children.Add(ClsTitle);

                // Column 0 holds the caption, column 1 the colon, and column 2 the value. After
                // the colon takes its natural width, the rest is split 3:5; for example, 320 units
                // give 120 for the caption and 200 for the value.
                Grid SrcGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) }
                        },
                    RowDefinitions = {
                            new RowDefinition { Height = GridLength.Auto},
                            new RowDefinition { Height = GridLength.Auto}
                        }
                };

                Label lblVisualInspection = new Label()
                {
                    Text = "Visual Inspection",
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Start
                };

                Label lblVisualInspectionCol = new Label()
                {
                    Text = ":",
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Start
                };

                Label VisualInspectionVal_Lbl = new Label()
                {
                    BindingContext = x,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Start,
                };
                // Row 0 shows the clause's VisualInspections value, bound so it updates in place.
                VisualInspectionVal_Lbl.SetBinding(Label.TextProperty, "VisualInspections");

                SrcGrid.Children.Add(lblVisualInspection, 0, 0);
                SrcGrid.Children.Add(lblVisualInspectionCol, 1, 0);
                SrcGrid.Children.Add(VisualInspectionVal_Lbl, 2, 0);

                Label lblRefAP = new Label()
                {
                    Text = "Reference",
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Start,
                };

                Label lblRefAPCol = new Label()
                {
                    Text = ":",
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Start
                };

                // Row 1 uses the project's MultiLabel, bound to the clause's References
                // collection, instead of a single text label.
                Controls.MultiLabel RefAPValLbl = new Controls.MultiLabel()
                {
                    BindingContext = x,
                    VerticalOptions = LayoutOptions.Start,
                };
                RefAPValLbl.SetBinding(Controls.MultiLabel.ItemsSourceProperty, "References");

                SrcGrid.Children.Add(lblRefAP, 0, 1);
                SrcGrid.Children.Add(lblRefAPCol, 1, 1);
                SrcGrid.Children.Add(RefAPValLbl, 2, 1);
                SrcStckLayout.Children.Add(SrcGrid);

                Label AuditActions = new Label()
                {
                    Text = "Audit Action",
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0, 10, 0, 0)
                };
                SrcStckLayout.Children.Add(AuditActions);

                // Three equal star columns give Yes, No and NA the same width. Column spacing 0
                // lets their background colours meet with no gap.
                Grid AuditActionGrid = new Grid
                {
                    ColumnSpacing = 0,
                    ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = GridLength.Auto }
                        }
                };

                StackLayout YesStackLayout = new StackLayout
                {
                    BindingContext = x,
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0),
                    Padding = new Thickness(5)
                };

                // Background and text colours of each option are bound to clause properties, so
                // the view model can mark the selected answer by changing colours on the clause.
                YesStackLayout.SetBinding(VisualElement.BackgroundColorProperty, "YesBGColor");

                Image YesIcon = new Image
                {
                    Source = "yesicon.png",
                    WidthRequest = 30,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                Label YesLbl = new Label
                {
                    BindingContext = x,
                    Text = "Yes",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                YesLbl.SetBinding(Label.TextColorProperty, "YesTxtColor");

                // The command binding sets Source to the view model explicitly, because the
                // surrounding layout's BindingContext is the clause. The parameter binding with
                // path "." passes the clause object itself, so YesCommand knows which clause was
                // answered.
                var YesGreCmd = new TapGestureRecognizer();
                YesGreCmd.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Source = _assessmentClauseViewModel, Path = nameof(AssessmentClauseViewModel.YesCommand) });
                YesGreCmd.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Source = x, Path = "." });
                // The recogniser is attached to the whole horizontal layout, so tapping the icon,
                // the label or the padding all trigger the command.
                YesStackLayout.GestureRecognizers.Add(YesGreCmd);

                YesStackLayout.Children.Add(YesIcon);
                YesStackLayout.Children.Add(YesLbl);

                StackLayout NoStackLayout = new StackLayout
                {
                    BindingContext = x,
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0),
                    Padding = new Thickness(5)
                };

                NoStackLayout.SetBinding(VisualElement.BackgroundColorProperty, "NoBGColor");

                Image NoIcon = new Image
                {
                    Source = "noicon.png",
                    WidthRequest = 30,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                Label NoLbl = new Label
                {
                    BindingContext = x,
                    Text = "No",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };

                NoLbl.SetBinding(Label.TextColorProperty, "NoTxtColor");

                // Same pattern as Yes: NoCommand from the view model, with the clause as its
                // parameter.
                var NoRedCmd = new TapGestureRecognizer();
                NoRedCmd.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Source = _assessmentClauseViewModel, Path = nameof(AssessmentClauseViewModel.NoCommand) });
                NoRedCmd.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Source = x, Path = "." });
                NoStackLayout.GestureRecognizers.Add(NoRedCmd);
                NoStackLayout.Children.Add(NoIcon);
                NoStackLayout.Children.Add(NoLbl);

                StackLayout NAStackLayout = new StackLayout()
                {
                    BindingContext = x,
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0),
                    Padding = new Thickness(5)
                };

                NAStackLayout.SetBinding(VisualElement.BackgroundColorProperty, "NABGColor");

                Image NAIcon = new Image
                {
                    Source = "nawhiteicon.png",
                    WidthRequest = 30,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                Label NALbl = new Label()
                {
                    BindingContext = x,
                    Text = "NA",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };

                NALbl.SetBinding(Label.TextColorProperty, "NATxtColor");

                // Same pattern again for NACommand, with the clause passed through the "." binding
                // path.
                var NAYellowCmd = new TapGestureRecognizer();
                NAYellowCmd.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Source = _assessmentClauseViewModel, Path = nameof(AssessmentClauseViewModel.NACommand) });
                NAYellowCmd.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Source = x, Path = "." });
                NAStackLayout.GestureRecognizers.Add(NAYellowCmd);
                NAStackLayout.Children.Add(NAIcon);
                NAStackLayout.Children.Add(NALbl);

                // Only columns 0 to 2 are filled here, in the order Yes, No, NA.
                AuditActionGrid.Children.Add(YesStackLayout, 0, 0);
                AuditActionGrid.Children.Add(NoStackLayout, 1, 0);
                AuditActionGrid.Children.Add(NAStackLayout, 2, 0);
                SrcStckLayout.Children.Add(AuditActionGrid);

                Label FindingsTitleLbl = new Label()
                {
                    Text = "Findings",
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0, 10, 0, 0)
                };

                Label FindingsValLbl = new Label
                {
                    BindingContext = x,
                    TextColor = Color.Black,
                }; 
                // Text and visibility both read the clause's Findings. Visibility is whatever
                // HasErrorConverter returns for that value, so the text line can be hidden while
                // the "Findings" caption above it stays visible.
                FindingsValLbl.SetBinding(Label.TextProperty, "Findings");
                FindingsValLbl.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = x, Path = "Findings", Converter = new XamarinFramework.Validations.HasErrorConverter() });

                SrcStckLayout.Children.Add(FindingsTitleLbl);               
                SrcStckLayout.Children.Add(FindingsValLbl);

                StackLayout findingBtnStackLayout = new Xamarin.Forms.StackLayout() { Spacing = 2 };

                // The button's caption comes from the clause's FindingBtnText, so each clause can
                // show its own wording.
                var btnFindings = new Controls.CustomButton { BindingContext = x, CornerRadius = 4 };
                btnFindings.HorizontalOptions = LayoutOptions.Start;
                btnFindings.TextColor = Color.White;
                // Reads the colour from application-level resources; the ResourceDictionary
                // indexer throws if no "BlueColor" key is defined there.
                btnFindings.BackgroundColor = (Color)Application.Current.Resources["BlueColor"];
                btnFindings.SetBinding(Button.TextProperty, "FindingBtnText");

                // As with the answer options, the command comes from the view model and the clause
                // is passed as the parameter.
                btnFindings.SetBinding(Button.CommandProperty, new Binding { Source = _assessmentClauseViewModel, Path = nameof(AssessmentClauseViewModel.FindingsCommand) });
                btnFindings.SetBinding(Button.CommandParameterProperty, new Binding { Source = x, Path = "." });
                Xamarin.Forms.StackLayout stackViewImage = new Xamarin.Forms.StackLayout() { Orientation = StackOrientation.Horizontal };

                Controls.CustomButton btViewImages = new Controls.CustomButton { BindingContext = x, Text = "View Images", BackgroundColor = Color.DarkCyan, TextColor = Color.White, HorizontalOptions = LayoutOptions.StartAndExpand, CornerRadius = 4 };
                // ViewImageCommand receives the clause through the "." parameter binding, so
                // images are opened for the tapped card's clause.
                btViewImages.SetBinding(Button.CommandProperty, new Binding { Source = _assessmentClauseViewModel, Path = nameof(AssessmentClauseViewModel.ViewImageCommand) });
                btViewImages.SetBinding(Button.CommandParameterProperty, new Binding { Source = x, Path = "." });
                // The clause is its BindingContext and it is placed to the right of the View
                // Images button.
                var clausewiseprocessdetailsCount_Lbl = new Label
                {
                    BindingContext = x,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                stackViewImage.Children.Add(btViewImages);
                stackViewImage.Children.Add(clausewiseprocessdetailsCount_Lbl);

                // The findings button sits above the row that holds the image button, with 2 units
                // of spacing between them.
                findingBtnStackLayout.Children.Add(btnFindings);
                findingBtnStackLayout.Children.Add(stackViewImage);

                SrcStckLayout.Children.Add(findingBtnStackLayout);

                ParentSrcStckLayout.Children.Add(SrcStckLayout);
                // The finished card is added at the end of the layout, so cards appear in the
                // order of AssessmentClauses.
                stckCls.Children.Add(ParentSrcStckLayout);
            });
        }
    }
}
