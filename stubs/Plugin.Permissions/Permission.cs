// Stand-in for the Plugin.Permissions package (not served here): the Permission enum that
// IMediaService.CheckPermission takes.
namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Unknown, Calendar, Camera, Contacts, Location, Microphone, Phone, Photos, Reminders, Sensors, Sms, Storage, Speech }
}
