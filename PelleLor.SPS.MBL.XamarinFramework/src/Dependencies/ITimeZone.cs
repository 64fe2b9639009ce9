/*
 * Platform lookup of a TimeZoneInfo from a time zone id.
 */
using System;

namespace PelleLor.SPS.MBL.XamarinFramework.Dependencies
{
    public interface ITimeZone
    {
        TimeZoneInfo GetPlatformTimeZone(string timeZoneId);
    }
}
