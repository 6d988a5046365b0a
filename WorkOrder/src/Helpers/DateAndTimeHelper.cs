/*
 * Formats dates for display: a relative "N units ago" label from two offsets, fixed-pattern date
 * strings, and a shift of a time by a textual UTC offset. The methods are independent and hold no
 * state.
 */
using System;
using System.Globalization;

namespace WorkOrder.Helpers
{
    public static class DateAndTimeHelper
    {
        /// <summary>
        /// Returns the largest whole unit of currentTime minus createdTime, using 365-day years and
        /// 30-day months; a negative count returns empty. Example: 45 days gives 0.12 years,
        /// truncated to 0, then 1.5 months, so "1 month ago".
        /// </summary>
        public static string GetTimeSpan(this DateTimeOffset createdTime, DateTimeOffset currentTime)
        {
            TimeSpan timeAgo = currentTime.Subtract(createdTime);

            double numOfYears = timeAgo.TotalDays / 365;

            if ((int)numOfYears != 0)
            {
                int year = (int)numOfYears;
                if (numOfYears < 0)
                    return string.Empty;
                else
                    return $"{year} {(year != 1 ? "years ago" : "year ago")}";
            }
            double numOfMonths = timeAgo.TotalDays / 30;

            if ((int)numOfMonths != 0)
            {
                int month = (int)numOfMonths;
                if (numOfMonths < 0)
                    return string.Empty;
                else
                    return $"{month} {(month != 1 ? "months ago" : "month ago")}";
            }

            if ((int)timeAgo.TotalDays != 0)
            {
                int day = (int)timeAgo.TotalDays;
                if (day < 0)
                    return string.Empty;
                else
                    return $"{day} {(day != 1 ? "days ago" : "day ago")}";
            }

            if ((int)timeAgo.TotalHours != 0)
            {
                int hour = (int)timeAgo.TotalHours;
                if (hour < 0)
                    return string.Empty;
                else
                    return $"{hour} {(hour != 1 ? "hours ago" : "hour ago")}";
            }

            if ((int)timeAgo.TotalMinutes != 0)
            {
                int minute = (int)timeAgo.TotalMinutes;
                if (minute < 0)
                    return string.Empty;
                else
                    return $"{minute} {(minute != 1 ? "minutes ago" : "minute ago")}";
            }

            if ((int)timeAgo.TotalSeconds != 0)
            {
                int second = (int)timeAgo.TotalSeconds;
                if (second < 0)
                    return string.Empty;
                else
                    return $"{ second } {(second != 1 ? "seconds ago" : "second ago")}";
            }

            // Only differences under one second in either direction reach here; truncation toward
            // zero makes them 0, so they return "Just now".
            if (((int)timeAgo.TotalSeconds) >= -30)
            {
                if ((int)timeAgo.TotalSeconds < 0)
                    return string.Empty;
                else
                    return "Just now";
            }
            return string.Empty;
        }

        public static string GetDate(this DateTime date)
        {
            // Round-trips the value through the current culture's default string form before its
            // parts are read.
            var newLogTimeSpan = Convert.ToDateTime(date.ToString());
            var day = newLogTimeSpan.Day.ToString();
            // Month name comes from the current culture, so the output language follows device
            // settings.
            var month = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(newLogTimeSpan.Month);
            var year = newLogTimeSpan.Year.ToString();
            return $@"{day} {month} {year}";
        }

        public static string GetDateTime(this DateTime date) => date.ToString("MMMM dd, yyyy hh:mm tt");

        public static string GetDateTimeForDetailView(this DateTime date) => date.ToString("dd MMM yyyy hh:mm tt");

        public static DateTime ConvertUTCDateTimeToPreferredTimeZoneDateTime(DateTime dateTime, string timeSpanOffSetFromUTC)
        {
            // A Local or Unspecified Kind is treated as local time here and converted to UTC
            // before the offset is added.
            DateTime destinationTimeZoneTime = dateTime.ToUniversalTime();
            // Stripping the plus lets TimeSpan.Parse read "+05:30" as 5h30m; a leading minus stays
            // and gives a negative offset. Unparseable text throws FormatException.
            timeSpanOffSetFromUTC = timeSpanOffSetFromUTC.Replace("+", string.Empty);
            var timeSpanForTimeZone = TimeSpan.Parse(timeSpanOffSetFromUTC);
            destinationTimeZoneTime = destinationTimeZoneTime.Add(timeSpanForTimeZone);
            return destinationTimeZoneTime;
        }
    }
}
