/*
 * Groups the app's fixed strings into nested classes of const fields: API route paths, key names,
 * date formats, icon file names, dialog texts and workflow labels. Nothing here holds state or
 * runs code; callers read the values directly. Because the fields are const, the compiler copies
 * each value into the calling code at build time, so a changed value only takes effect in code
 * rebuilt against it. Several groups hold composite format strings with {0}-style placeholders for
 * String.Format. The full error messages spell out their endings inline rather than concatenating
 * the TryAgain and ContactAdmin fragments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelleLor.SPS.MBL.XamarinFramework.Constants
{
    public class ConstantHelper
    {
        /// <summary>
        /// Key names for account details. Each value repeats its member name exactly, for example
        /// UserId holds "UserId", so renaming a member leaves the key text unchanged unless the
        /// value is edited too.
        /// </summary>
        public class Account
        {
            public const string AccessToken = "AccessToken";
            public const string ExpiresOn = "ExpiresOn";
            public const string UserId = "UserId";
            public const string ExpiresIn = "ExpiresIn";
            public const string FullName = "FullName";
            public const string RoleId = "RoleId";
            public const string Roles = "Roles";
            public const string Designation = "Designation";
            public const string MobileNo = "MobileNo";
            public const string RefreshToken = "RefreshToken";
            public const string Privileges = "Privileges";
            public const string FirebaseToken = "FirebaseToken";
        }

        // Contains variable keyword. Use with .NET Framework's String.Format() method.
        public class Webpage
        {
            /// <summary>
            /// The three placeholders are filled in order by String.Format: Format(Overview, "p",
            /// "q", "t") gives
            /// "AssessmentPlan/Overview?assessmentPlanId=p&amp;processId=q&amp;taskId=t". The path
            /// is relative, with no scheme or host, and String.Format does no URL escaping of the
            /// arguments.
            /// </summary>
            public const string Overview = "AssessmentPlan/Overview?assessmentPlanId={0}&processId={1}&taskId={2}";
        }

        /// <summary>
        /// Route paths for the web API. All of them are relative, begin with "api/" and have no
        /// leading slash, so ProjectHelper.IsValidUrl returns false for any of them on its own.
        /// </summary>
        public class API
        {
            /// <summary>
            /// Parameter names rather than route paths, written in camelCase unlike the PascalCase
            /// routes around them.
            /// </summary>
            public class Parameters
            {
                public const string ListPlanId = "listPlanId";
                public const string ListExcludedMaintenanceListInstanceId = "listExcludedMaintenanceListInstanceId";
            }

            public class Authenticate
            {
                /// <summary>
                /// Login points at "api/Token" rather than an Account route; the other four share
                /// the "api/Account/" prefix.
                /// </summary>
                public const string Login = "api/Token";
                public const string LogOut = "api/Account/Logout";
                public const string ForgotPassword = "api/Account/ForgotPassword";
                public const string ChangePassword = "api/Account/ChangeUserPassword";
                public const string ResetPassword = "api/Account/ResetPassword";
            }

            public class Workflow
            {
                public const string GetMyPendingTask = "api/Workflow/MyPendingTask";
            }

            public class Synchronization
            {
                /// <summary>
                /// Several member names differ from their route text. This one adds "ForMobile" to
                /// the path, and GetWebLastModifiedDateAndStatusByScheduleId drops "Web".
                /// SyncAssessmentToWeb and SyncPartialAssessmentToWeb map to "SyncAssessment" and
                /// "SyncAssessmentHalfway", so search by value when tracing a call to the server.
                /// </summary>
                public const string GetAssessmentMaintenanceLists = "api/Synchronization/GetAssessmentMaintenanceListsForMobile";
                public const string GetMyPendingAssessments = "api/Synchronization/GetMyPendingAssessments";
                public const string GetMyPendingAssessmentByPlanId = "api/Synchronization/GetMyPendingAssessmentByPlanId";
                public const string GetWebLastModifiedDateAndStatusByScheduleId = "api/Synchronization/GetLastModifiedDateAndStatusByScheduleId";
                public const string SyncAssessmentToWeb = "api/Synchronization/SyncAssessment";
                public const string SyncPartialAssessmentToWeb = "api/Synchronization/SyncAssessmentHalfway";
                public const string SyncAssessmentAndAdminLists = "api/Synchronization/SyncAssessmentAndAdminLists";
                public const string SyncAssessmentAndAdminListsByPlan = "api/Synchronization/SyncAssessmentAndAdminListsByPlan";
            }

            public class WorkPackage
            {
                /// <summary>
                /// GetAll maps to the "List" route, not to a route named GetAll.
                /// </summary>
                public const string GetAll = "api/WorkPackage/List";
            }

            public class Firebase
            {
                public const string Register = "api/Firebase/Register";
            }

            /// <summary>
            /// Each of these is the "api/Maintenance/" prefix followed by one resource name.
            /// EmailNotifier and UserProfile here are route names and are separate from the
            /// EmailNotifier class below.
            /// </summary>
            public class Maintenance
            {
                public const string Location = "api/Maintenance/Location";
                public const string Criteria = "api/Maintenance/Criteria";
                public const string Clause = "api/Maintenance/Clause";
                public const string EmailNotifier = "api/Maintenance/EmailNotifier";
                public const string UserProfile = "api/Maintenance/UserProfile";
                public const string VisualInspection = "api/Maintenance/VisualInspection";
                public const string Reference = "api/Maintenance/Reference";
            }
        }

        public class Local
        {
            public class Database
            {
                /// <summary>
                /// The value is a bare file name with a ".realm" extension, not a path, and does
                /// not match the member name SCS.
                /// </summary>
                public const string SCS = "PelleLor.SPS.realm";
            }
        }

        public class EmailNotifier
        {
            public class Role
            {
                /// <summary>
                /// Role labels compared as plain text. Several contain spaces, such as "PDP PMD"
                /// and "PDP SHE", while SeniorManagement has none, so any match must use the exact
                /// value.
                /// </summary>
                public const string TORTELIO = "TORTELIO";
                public const string TORTELIOObserver = "TORTELIO Observer";
                public const string PDPPMD = "PDP PMD";
                public const string PDPSHE = "PDP SHE";
                public const string WPC = "WPC";
                public const string Contract = "Contract";
                public const string SeniorManagement = "SeniorManagement";
            }
        }

        public class Format
        {
            /// <summary>
            /// Two-digit day, abbreviated month name and four-digit year separated by spaces; when
            /// a .NET DateTime is formatted with it, the month name follows the formatting culture.
            /// </summary>
            public const string Date = "dd MMM yyyy";
            /// <summary>
            /// The same date followed by a 12-hour clock (hh) and an AM/PM designator (tt); without
            /// tt, morning and evening times would print alike.
            /// </summary>
            public const string DateTime = "dd MMM yyyy hh:mm tt";
            /// <summary>
            /// Uses no separators and a 24-hour clock (HH). Two digits each for day, month, year,
            /// hour, minute and second, plus three for milliseconds, give a fixed 15-character
            /// string that fits inside file names. Two values made within the same millisecond give
            /// the same text.
            /// </summary>
            public const string FileDateTimeFormat = "ddMMyyHHmmssfff";
        }

        public class Sort
        {
            /// <summary>
            /// Sort direction tokens in lowercase short form.
            /// </summary>
            public const string Ascending = "asc";
            public const string Descending = "desc";
        }

        public class Icon
        {
            /// <summary>
            /// Bare image file names with no folder. OpenOverview maps to "assessment.png", so the
            /// member name and the file name differ.
            /// </summary>
            public const string OpenBrowser = "open_browser.png";
            public const string OpenOverview = "assessment.png";
            public const string Upload = "upload.png";
        }

        // String format keyword
        public class Keywords
        {
            public const string Keyword1 = "{0}";     // used to replace text based on sequence of the replacement string value
            /// <summary>
            /// Keyword n holds placeholder index n minus one: Keyword2 is "{1}", so String.Format
            /// replaces it with the second argument. Only indexes 0 to 3 are defined.
            /// </summary>
            public const string Keyword2 = "{1}";
            public const string Keyword3 = "{2}";
            public const string Keyword4 = "{3}";
        }

        public class Navigation
        {
            public class ImageLocation
            {
                /// <summary>
                /// Plain labels for the two image sources, camera and gallery.
                /// </summary>
                public const string Camera = "Camera";
                public const string Gallery = "Gallery";
            }
        }

        public class Buttons
        {
            /// <summary>
            /// Ok and Cancel hold the same texts that DialogBox uses as its default button
            /// captions.
            /// </summary>
            public const string Ok = "OK";
            public const string Cancel = "Cancel";
            public const string Retry = "Retry";
        }

        public class DataAnnotation
        {
            public class Regex
            {
                /// <summary>
                /// Matches the whole string, anchored by ^ and $. The local part is letters,
                /// digits, _, + or - in one or more dot-separated runs. It is followed by @, a
                /// first domain label that may contain hyphens, optional further labels of letters
                /// and digits only, and a final label of at least two letters. At least one dot is
                /// required after @. The doubled backslashes are C# string escapes, so the regex
                /// engine sees \+ and \. as literal characters.
                /// </summary>
                public const string EmailRegex = "^[a-zA-Z0-9_\\+-]+(\\.[a-zA-Z0-9_\\+-]+)*@[a-zA-Z0-9-]+(\\.[a-zA-Z0-9]+)*\\.([a-zA-Z]{2,})$";
            }
        }

        
        public class RoleString
        {
            /// <summary>
            /// A single role label, kept apart from the EmailNotifier role names.
            /// </summary>
            public const string Lead = "Lead";
        }

        public class Maintenance
        {
            public class TSSReadingType
            {
                /// <summary>
                /// Unit labels. The member MG holds "mg/L", so the shown text is the value and not
                /// the member name.
                /// </summary>
                public const string MG = "mg/L";
                public const string NTU = "NTU";
            }
        }

        // Prepare this class because if use client app to show the text directly, client only get 1 error message
        public class Messages
        {
            /// <summary>
            /// Dialog titles passed as the title argument of DialogBox methods. SyncToMobile reads
            /// "Keep Web version" and SyncToWeb reads "Keep Mobile version", because each keeps one
            /// side and overwrites the other, as the matching Confirm texts state.
            /// </summary>
            public class Title
            {
                public const string Confirm = "Confirm";
                public const string SyncToMobileConfirm = "Confirm - Keep Web version";
                public const string SyncToWebConfirm = "Confirm - Keep Mobile version";
                public const string Error = "Error";
                public const string NetworkUnavailable = "Internet Unavailable";
                public const string SessionExpired = "Session Expired";
                public const string Success = "Success";
                public const string Failed = "Failed";
                public const string Information = "Information";
                public const string SubmitAssessment = "Submit Assessment";
                public const string SyncToWeb = "Keep Mobile version";
                public const string SyncToMobile = "Keep Web version";
                public const string ChangePassword = "Change Password";
                public const string ForgotPassword = "Forgot Password";
                public const string Permission = "Permission";
                public const string ClearCache = "Clear Cache";
            }

            public class Errors
            {
                /// <summary>
                /// TryAgain starts with a comma and ContactAdmin starts with two line breaks; they
                /// are fragments to be appended to a short message. The full messages below already
                /// contain the same endings as literal text, so editing these two does not change
                /// them.
                /// </summary>
                public const string TryAgain = ", please retry.";
                public const string ContactAdmin = "\n\nIf this error persists, please report to system administrator.";
                /// <summary>
                /// ProjectHelper.CheckNetwork shows this same text and the NetworkUnavailable title
                /// as literals, so an edit here has to be repeated there.
                /// </summary>
                public const string NoInternetConnection = "Opps! No internet connection. Please turn on Mobile Wifi or Mobile Data to proceed.";
                public const string FailedToSignIn = "Failed to sign in, please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToSignOut = "Failed to sign out, please retry.\n\nIf this error persists, please report to system administrator.";
                public const string UsernamePasswordIncorrect = "Username or password incorrect, please retry.";
                /// <summary>
                /// {0} takes the name of what failed to load: String.Format(FailedToRetrieve,
                /// "location") gives "Failed to retrieve location information, please retry."
                /// followed by the administrator line.
                /// </summary>
                public const string FailedToRetrieve = "Failed to retrieve {0} information, please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToUpdateCriteriaStatus = "Failed to update criteria status, please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToOpenPage = "Failed to open the page, please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToOpenBrowser = "Failed to open assessment in browser, please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToUpdateSampling = "Failed to update sampling, please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToAddSampling = "Failed to add sampling, please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToUpdateLocation = "Failed to update location, please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToAddLocation = "Failed to add location, please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToUpdateFindings = "Failed to update findings, please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToAddFindings = "Failed to add findings, please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToSyncToMobile = "Failed to synchronize assessment to Mobile application., please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToSyncToWeb = "Failed to synchronize assessment to Web application., please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToUpload = "Failed to upload 'Pending Upload' assessment(s)., please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToOpenGallery = "Failed to open Gallery, please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToOpenCamera = "Failed to open Camera, please retry.\n\nIf this error persists, please report to system administrator.";
                /// <summary>
                /// This message and the validation messages further down, such as
                /// IncompleteAssessment, NoCompletedLocation, InvalidEmail and InvalidLocation,
                /// have no retry or administrator ending, unlike the failure messages.
                /// </summary>
                public const string ConfirmationPwd = "Your New password and Confirm new password do not match.";
                public const string FailedForgotPassword = "Failed to send reset password link to the email., please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedChangedPassword = "Failed to change password., please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToDeleteImage = "Failed to delete image(s)., please retry.\n\nIf this error persists, please report to system administrator.";
                /// <summary>
                /// The two permission texts name the app and the phone setting to enable after
                /// access has been declined.
                /// </summary>
                public const string CameraPermission = "You have declined permission to access Camera. Please go to phone setting and find 'SHE Performance Sheme' application and check the 'Camera' permission in order for this application to access to the camera.";
                public const string StoragePermission = "You have declined permission to access Storage. Please go to phone setting and find 'SHE Performance Sheme' application and check the 'Storage' permission in order for this application to access to the internal storage.";
                public const string FailedToSubmitToWeb = "Failed to submit assessment to Web application., please retry.\n\nIf this error persists, please report to system administrator.";
                public const string UploadImageFailed = "Failed to upload image(s), please retry.\n\nIf this error persists, please report to system administrator.";
                public const string IncompleteAssessment = "Please complete all assessments before submitting the assessment.";
                public const string NoCompletedLocation = "At least (1) location is required to submit the assessment.";
                public const string SomethingWentWrong = "Opps! Something went wrong. Please restart the application.\n\nIf this error persists, please report to system administrator.";
                public const string InvalidEmail = "Your email address is invalid. Please enter a valid email address.";
                public const string InvalidLocation = "Invalid location. Must choose a valid location from the suggestion list.";
                public const string FailedToGetAssessmentInfo = "Failed to get assessment information., please retry.\n\nIf this error persists, please report to system administrator.";
                public const string FailedToClearCache = "Failed to clear cache., please retry.\n\nIf this error persists, please report to system administrator.";
            }
            /// <summary>
            /// Question texts for confirmation dialogs. SyncToMobile and SyncToWeb each describe
            /// overwriting the side named in the text, which is the opposite of the side named in
            /// the matching Title.
            /// </summary>
            public class Confirm
            {
                public const string SignOut = "Are you sure you want to log out of your account?";
                public const string Proceed = "Are you sure you want to proceed?";
                public const string SyncToMobile = "Are you sure you want to overwrite the Mobile version of this assessment? This action cannot be undone.";
                public const string SyncToWeb = "Are you sure you want to overwrite the Web version of this assessment? This action cannot be undone.";
                public const string NotAssessed = "Are you sure you do not want to assess the whole criteria(s)?";
                public const string Reassessed = "Are you sure you want to reassess the whole criteria(s)?";
                /// <summary>
                /// DeleteItem and UploadItem each take one {0} argument naming the item:
                /// Format(DeleteItem, "image(s)") gives "Are you sure you want to delete selected
                /// image(s)? ...".
                /// </summary>
                public const string DeleteItem = "Are you sure you want to delete selected {0}? This action cannot be undone.";
                public const string UploadPending = "Are you sure you want to upload all assessments with 'Pending Upload' status?";
                public const string Submit = "Are you sure you want to submit this assessment to Web application?";
                public const string UploadItem = "Are you sure you want to upload {0}?";
                /// <summary>
                /// Warns that clearing the cache removes pending tasks from the phone; it pairs
                /// with Title.ClearCache, Success.ClearCache and Errors.FailedToClearCache.
                /// </summary>
                public const string ClearCache = "Clearing cache will remove all the pending tasks in your phone. It is suggested to synchronize all the pending tasks to the Web before proceed. Are you sure you want to clear cache? This action cannot be undone.";
                public const string RedirectToWeb = "Are you sure you want to redirect to the Web version of this asessment?";
            }

            public class Success
            {
                public const string AssessmentSaved = "Assessment details have been successfully updated.";
                public const string Saved = "Record has been successfully saved.";
                public const string SyncToMobile = "The Web version of this assessment has been successfully synced to Mobile application.";
                public const string SyncToWeb = "The Mobile version of this assessment has been successfully synced to Web application.";
                public const string SubmitSuccessful = "Assessment has been successfully submitted to Web application.";
                public const string ChangedPassword = "Password has been changed successfully";
                public const string CheckMailbox = "Reset password link is sent to the email. Please check your email to continue.";
                public const string UploadImageSuccessful = "Image(s) have been uploaded successfully.";
                public const string ClearCache = "Cache successfully cleared.";
            }

            public class Loading
            {
                /// <summary>
                /// Progress texts. DialogBox methods call HideLoading before they show a dialog, so
                /// a loading indicator does not stay on top of an alert.
                /// </summary>
                public const string SynchronizeFromWeb = "Synchronizing assessment(s) from Web application. Please wait a moment...";
                public const string SynchronizeToWeb = "Synchronizing assessment(s) to Web application. Please wait a moment...";
                public const string LoggingIn = "Logging in...";
                public const string LoggingOut = "Logging out...";
                public const string PleaseWait = "Please wait a moment...";
                public const string Processing = "Processing...";
                public const string Saving = "Saving...";
                public const string Submitting = "Submitting...";
                public const string Uploading = "Uploading...";
                public const string GettingAssessmentsAndRelatedImages = "Getting new assessment(s) and related images. Please wait a moment...";
            }

            public class Info
            {
                public const string AssessmentSubmittedInWeb = "This assessment no longer pending your assessment. It may be submitted or cancelled through the Web application. Please pull down to refresh your pending tasks.";
                public const string SubmitAssessmentInternetUnavailable = "Internet connection is unavailable. Please use the 'Upload' function to upload assessments with 'Pending Upload' status to the Web application.";
                public const string NoPendingUpload = "No assessment(s) are pending upload.";
                /// <summary>
                /// Pairs with Title.SessionExpired.
                /// </summary>
                public const string Relogin = "Your session has expired. Please login again.";
                public const string NoImageSelected = "No image selected";
                public const string UnableToNotAssessed = "Unable to set criteria as Not Assessed as you had created sampling under this criteria.";
                public const string AppClosedForChanges = "App will be closed for the changes to take effect.";
            }
        }

        public class Workflow
        {
            public class StepName
            {
                /// <summary>
                /// Step names as display text. They spell the AssessmentPlanStatus members with
                /// spaces, except PendingUpload and Removed, which have no entry here.
                /// </summary>
                public const string Draft = "Draft";
                public const string Completed = "Completed";
                public const string Cancelled = "Cancelled";
                public const string Error = "Error";
                public const string PendingAssessment = "Pending Assessment";
                public const string PendingCompilation = "Pending Compilation";
                public const string PendingAmendment = "Pending Amendment";
                public const string PendingHeadOfPerformance = "Pending Head of Performance";
                public const string PendingSHEDirector = "Pending SHE Director";
                public const string PendingCompilationAmendment = "Pending Compilation Amendment";
            }

            public class Status
            {
                /// <summary>
                /// "Not Assessed" has a space here, while AssessmentCriteriaStatus writes
                /// NotAssessed. Pending has no member in that enum.
                /// </summary>
                public const string New = "New";
                public const string Pending = "Pending";
                public const string Completed = "Completed";
                public const string Cancelled = "Cancelled";
                public const string NotAssessed = "Not Assessed";
            }
        }
    }
}
