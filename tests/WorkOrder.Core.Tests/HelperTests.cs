/*
 * Unit tests for the core helpers, each checking exact output strings. They cover email, password,
 * title and phone validation, relative-time text, time-zone offsets, recurrence descriptions,
 * status and priority colours, JWT claim reading, and name joining. Every case uses fixed inputs
 * and, for times, a fixed "now", so results do not depend on the clock.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using WorkOrder.Helpers;
using WorkOrder.Models;
using Xunit;

namespace WorkOrder.Core.Tests
{
    public class ValidationsTests
    {
        [Fact]
        public void Email_rejects_empty_too_long_and_malformed_and_accepts_trimmed()
        {
            // Whitespace-only input counts as empty.
            Assert.False(Validations.TryValidateEmail("   ", out var m));
            Assert.Equal("Email address cannot be empty.", m);
            // 42 characters plus "@mail.com" makes 51, one over the 50 limit.
            Assert.False(Validations.TryValidateEmail(new string('a', 42) + "@mail.com", out m));
            Assert.Equal("Email cannot be more than 50 characters.", m);
            // A domain without a dot is rejected.
            Assert.False(Validations.TryValidateEmail("user@mail", out m));
            Assert.Equal("Please enter a valid email address.", m);
            // Surrounding spaces are trimmed before checking, and success leaves the message
            // empty.
            Assert.True(Validations.TryValidateEmail("  user@mail.com  ", out m));
            Assert.Equal(string.Empty, m);
        }

        [Fact]
        public void Password_needs_8_to_20_characters()
        {
            Assert.False(Validations.TryValidatePassword(" ", out var m));
            Assert.Equal("Password field can't be empty.", m);
            // Length 7 and 21 fail while 8 and 20 pass, so both bounds are inclusive.
            Assert.False(Validations.TryValidatePassword("1234567", out m));
            Assert.False(Validations.TryValidatePassword(new string('x', 21), out m));
            Assert.Equal("Password length should be between 8 to 20 characters.", m);
            Assert.True(Validations.TryValidatePassword("12345678", out _));
            Assert.True(Validations.TryValidatePassword(new string('x', 20), out _));
            // The reset variant has its own empty-field message.
            Assert.False(Validations.TryValidateResetPassword("", out m));
            Assert.Equal("New Password field can't be empty.", m);
        }

        [Fact]
        public void Title_is_required_and_at_most_100_characters()
        {
            Assert.Equal("ⓧ The title is required.", Validations.TryValidateWorkOrderTitle(""));
            // 101 characters fail and exactly 100 pass.
            Assert.Equal("ⓧ Maximum 100 characters are allowed.", Validations.TryValidateWorkOrderTitle(new string('t', 101)));
            Assert.Equal(string.Empty, Validations.TryValidateWorkOrderTitle(new string('t', 100)));
        }

        [Fact]
        public void Phone_is_7_to_13_digits_or_plus()
        {
            const string bad = "Phone number is not valid.";
            // The value is trimmed, and a leading plus is allowed: "+9876543" is 8 characters.
            Assert.Equal(string.Empty, Validations.TryValidatePhoneNumber(" +9876543 "));
            // 6 digits are too short and 14 too long; a hyphen is rejected at any length.
            Assert.Equal(bad, Validations.TryValidatePhoneNumber("123456"));
            Assert.Equal(bad, Validations.TryValidatePhoneNumber("12345678901234"));
            Assert.Equal(bad, Validations.TryValidatePhoneNumber("123-4567"));
        }
    }

    public class DateAndTimeHelperTests
    {
        /// <summary>
        /// A fixed reference time, passed to GetTimeSpan as "now" so results do not depend on the
        /// clock.
        /// </summary>
        static readonly DateTimeOffset Now = new DateTimeOffset(2024, 3, 5, 12, 0, 0, TimeSpan.Zero);

        [Fact]
        public void TimeSpan_uses_the_largest_whole_unit_and_hides_the_future()
        {
            // Only the largest whole unit is shown, rounded down: 400 days give 1 year, 45 days 1
            // month, 150 minutes 2 hours, 90 seconds 1 minute.
            Assert.Equal("1 year ago", Now.AddDays(-400).GetTimeSpan(Now));
            Assert.Equal("1 month ago", Now.AddDays(-45).GetTimeSpan(Now));
            Assert.Equal("3 days ago", Now.AddDays(-3).GetTimeSpan(Now));
            Assert.Equal("2 hours ago", Now.AddMinutes(-150).GetTimeSpan(Now));
            Assert.Equal("1 minute ago", Now.AddSeconds(-90).GetTimeSpan(Now));
            Assert.Equal("5 seconds ago", Now.AddSeconds(-5).GetTimeSpan(Now));
            Assert.Equal("Just now", Now.GetTimeSpan(Now));
            // A time after "now" gives an empty string.
            Assert.Equal(string.Empty, Now.AddDays(2).GetTimeSpan(Now));
        }

        [Fact]
        public void Utc_is_shifted_by_a_signed_offset()
        {
            var utc = new DateTime(2024, 3, 5, 12, 0, 0, DateTimeKind.Utc);
            // "+05:30" adds 5h30 to 12:00, giving 17:30, and "-03:00" subtracts 3h, giving 9:00;
            // text that is not an offset throws FormatException.
            Assert.Equal(new DateTime(2024, 3, 5, 17, 30, 0), DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(utc, "+05:30"));
            Assert.Equal(new DateTime(2024, 3, 5, 9, 0, 0), DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(utc, "-03:00"));
            Assert.Throws<FormatException>(() => DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(utc, "x"));
        }
    }

    public class WorkOrderDetailRecurringHelperTests
    {
        [Fact]
        public void Weekly_lists_days_in_week_order_with_end_date()
        {
            // Frequency 2 selects the weekly wording.
            var model = new WorkOrderEditRecurrenceModel
            {
                Frequency = 2, RepeatEveryNWeek = 2, IsFriday = true, IsSunday = true, IsMonday = true,
                TerminateOn = new DateTime(2025, 7, 3)
            };
            // Days follow week order from Sunday whatever order they were set in, with "and"
            // before the last one. The end date is written month/day/year.
            Assert.Equal("Every 2 weeks on Sunday, Monday and Friday until 07/03/2025", WorkOrderDetailRecurringHelper.GetRecurringString(model));
            model.RepeatEveryNWeek = 1; model.IsSunday = model.IsMonday = false; model.TerminateOn = null;
            // An interval of 1 reads "Every week", and no end date drops the "until" part.
            Assert.Equal("Every week on Friday", WorkOrderDetailRecurringHelper.GetRecurringString(model));
        }

        [Fact]
        public void Monthly_lists_days_and_gives_empty_without_days_or_for_other_frequencies()
        {
            // Frequency 3 selects the monthly wording; the interval is a string and "1" reads
            // "Every month".
            var model = new WorkOrderAddRecurrenceModel { Frequency = 3, RepeatEveryNMonth = "1", RepeatEveryMonthOn = new List<int> { 1, 15, 30 } };
            Assert.Equal("Every month on 1, 15 and 30", WorkOrderDetailRecurringHelper.GetRecurringString(model));
            model.RepeatEveryNMonth = "3";
            Assert.Equal("Every 3 months on 1, 15 and 30", WorkOrderDetailRecurringHelper.GetRecurringString(model));
            model.RepeatEveryMonthOn = new List<int>();
            // Without any days the monthly text is empty, and frequency 1 also yields an empty
            // string.
            Assert.Equal(string.Empty, WorkOrderDetailRecurringHelper.GetRecurringString(model));
            Assert.Equal(string.Empty, WorkOrderDetailRecurringHelper.GetRecurringString(new WorkOrderEditRecurrenceModel { Frequency = 1 }));
        }
    }

    public class PriorityStatusHelperTests
    {
        [Fact]
        public void Maps_api_status_to_display_text_and_display_text_to_colours()
        {
            // GetValue maps known API statuses to display text and passes unknown text through
            // unchanged.
            Assert.Equal("Closed", "Completed".GetValue());
            Assert.Equal("Whatever", "Whatever".GetValue());
            // GetTextColor works on display text: "NotStarted" mapped by GetValue gets red, while
            // the raw "NotStarted" falls back to #000000.
            Assert.Equal("#EC4A5E", "NotStarted".GetValue().GetTextColor());
            Assert.Equal("#0F7FF1", "In Progress".GetTextColor());
            Assert.Equal("#57B15C", "Closed".GetTextColor());
            Assert.Equal("#000000", "NotStarted".GetTextColor());
            Assert.Equal("#FEF4EB", "Medium".GetPriorityTextBackgroundColour());
            // Priorities not listed get #00000000 as background.
            Assert.Equal("#00000000", "Closed".GetPriorityTextBackgroundColour());
        }
    }

    public class JwtCrackerTests
    {
        [Fact]
        public void Reads_claims_of_an_unsigned_token_and_gives_null_for_other_text()
        {
            // The token has no signature, and its claims are still read.
            var jwt = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: new[] { new Claim("company_id", "7") }));
            Assert.Equal("7", JwtCracker.DecodeJwt(jwt).Single(c => c.Type == "company_id").Value);
            // Text that is not a JWT yields null rather than an exception.
            Assert.Null(JwtCracker.DecodeJwt("not a token"));
        }
    }

    public class EntryHelperTests
    {
        [Fact]
        public void Joins_names_of_found_ids_in_selection_order()
        {
            var users = new List<AddWorkOrderAssigneesList>
            {
                new AddWorkOrderAssigneesList { Id = "a", FirstName = "Ann", LastName = "Lee" },
                new AddWorkOrderAssigneesList { Id = "b", FirstName = "Bo", LastName = "Kim" },
            };
            // Names come in the order of the selected ids as "First Last" joined by ", ", and ids
            // with no match are skipped.
            Assert.Equal("Bo Kim, Ann Lee", EntryHelper.WatchersHelper(users, new List<string> { "b", "zz", "a" }));
            // No match gives an empty string.
            Assert.Equal(string.Empty, EntryHelper.WatchersHelper(users, new List<string> { "zz" }));
            var assigned = new List<AssignedUserModel> { new AssignedUserModel { Id = "c", FirstName = "Cy", LastName = "Ng" } };
            Assert.Equal("Cy Ng", EntryHelper.ReportIssueEmailHelper(assigned, new List<string> { "c" }));
        }

        [Fact]
        public void Joins_ints_with_commas()
        {
            Assert.Equal("1, 2, 3", EntryHelper.CommaSeperatedEntryHelper(new List<int> { 1, 2, 3 }));
            Assert.Equal(string.Empty, EntryHelper.CommaSeperatedEntryHelper(new List<int>()));
        }
    }
}
