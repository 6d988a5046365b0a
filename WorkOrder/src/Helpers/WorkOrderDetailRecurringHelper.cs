/*
 * Builds a readable English sentence for a work order's recurrence from a dynamically typed model.
 * Frequency 2 produces a weekly sentence listing the flagged weekdays, and Frequency 3 produces a
 * monthly sentence listing days of the month. Either may end with an "until" date. Any other
 * frequency, and any exception raised while reading the model, gives an empty string.
 */
namespace WorkOrder.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class WorkOrderDetailRecurringHelper
    {
        /// <summary>
        /// The parameter is dynamic, so every member access is resolved at runtime; a missing
        /// member throws there, and the catch below turns that into an empty result.
        /// </summary>
        public static string GetRecurringString(dynamic workOrderRecurrenceModel)
        {
            string resultString = string.Empty;
            // Both branches return from inside this try, so the final return only runs for an
            // unmatched Frequency or after an exception.
            try
            {
                if (workOrderRecurrenceModel.Frequency == 2)
                {
                    // A null or 1 interval gives "Every week on "; 3 gives "Every 3 weeks on ".
                    if (workOrderRecurrenceModel.RepeatEveryNWeek != null && workOrderRecurrenceModel.RepeatEveryNWeek != 1)
                    {
                        resultString = "Every " + workOrderRecurrenceModel.RepeatEveryNWeek + " weeks on ";
                    }
                    else
                    {
                        resultString = "Every week on ";
                    }

                    // The prefix, the day list and the date suffix are kept in separate builders
                    // and joined only at the final return.
                    StringBuilder recurringDaysString = new StringBuilder(resultString);
                    StringBuilder result = new StringBuilder();
                    StringBuilder stringBuilderForDate = new StringBuilder();
                    if (workOrderRecurrenceModel.IsSunday)
                    {
                        result.Append("Sunday");
                    }

                    if (workOrderRecurrenceModel.IsMonday)
                    {
                        // Days are checked in fixed order from Sunday to Saturday, and a day gets
                        // a ", " separator only when an earlier one is already present; if no flag
                        // is set, the list stays empty.
                        if (string.IsNullOrEmpty(result.ToString()))
                        {
                            result.Append("Monday");
                        }
                        else
                        {
                            result.Append(", Monday");
                        }
                    }

                    if (workOrderRecurrenceModel.IsTuesday)
                    {
                        if (string.IsNullOrEmpty(result.ToString()))
                        {
                            result.Append("Tuesday");
                        }
                        else
                        {
                            result.Append(", Tuesday");
                        }
                    }

                    if (workOrderRecurrenceModel.IsWednesday)
                    {
                        if (string.IsNullOrEmpty(result.ToString()))
                        {
                            result.Append("Wednesday");
                        }
                        else
                        {
                            result.Append(", Wednesday");
                        }
                    }

                    if (workOrderRecurrenceModel.IsThursday)
                    {
                        if (string.IsNullOrEmpty(result.ToString()))
                        {
                            result.Append("Thursday");
                        }
                        else
                        {
                            result.Append(", Thursday");
                        }
                    }

                    if (workOrderRecurrenceModel.IsFriday)
                    {
                        if (string.IsNullOrEmpty(result.ToString()))
                        {
                            result.Append("Friday");
                        }
                        else
                        {
                            result.Append(", Friday");
                        }
                    }

                    if (workOrderRecurrenceModel.IsSaturday)
                    {
                        if (string.IsNullOrEmpty(result.ToString()))
                        {
                            result.Append("Saturday");
                        }
                        else
                        {
                            result.Append(", Saturday");
                        }
                    }

                    // A comma exists only when two or more days were added; the last one becomes "
                    // and", so "Monday, Wednesday, Friday" becomes "Monday, Wednesday and Friday".
                    if (!string.IsNullOrEmpty(result.ToString()) && result.ToString().Contains(","))
                    {
                        int positionFrom = result.ToString().LastIndexOf(",");
                        result.Remove(positionFrom, 1);
                        result.Insert(positionFrom, " and");
                    }

                    if (workOrderRecurrenceModel.TerminateOn != null)
                    {
                        // In a .NET custom format, "/" is replaced by the culture's date
                        // separator, so a culture that uses "-" would give dashes; the Replace
                        // turns them back into slashes.
                        stringBuilderForDate.Append(" until " + workOrderRecurrenceModel.TerminateOn.ToString("MM/dd/yyyy").Replace("-", "/"));
                    }

                    // Yields prefix, days, then suffix, e.g. "Every 2 weeks on Monday and Thursday
                    // until " followed by the date.
                    return recurringDaysString.Append(result.Append(stringBuilderForDate)).ToString();
                }
                else if (workOrderRecurrenceModel.Frequency == 3)
                {
                    // The interval is compared by its string form, so only a value that prints as
                    // "1" gives the singular wording.
                    if (workOrderRecurrenceModel.RepeatEveryNMonth != null && !workOrderRecurrenceModel.RepeatEveryNMonth.ToString().Equals("1"))
                    {
                        resultString = "Every " + workOrderRecurrenceModel.RepeatEveryNMonth + " months on ";
                    }
                    else
                    {
                        resultString = "Every month on ";
                    }

                    StringBuilder monthlyString = new StringBuilder(resultString);
                    StringBuilder moreInfoOnRecurring = new StringBuilder();
                    StringBuilder rangeDetailOnRecurring = new StringBuilder();

                    var daysDate = workOrderRecurrenceModel.RepeatEveryMonthOn;
                    // Each element is converted to int, and every entry gets a trailing ", ", so
                    // [1, 15] builds "1, 15, ".
                    foreach (int date in daysDate)
                    {
                        moreInfoOnRecurring.Append(date.ToString() + ", ");
                    }
                    
                    // With an empty day list, Substring is given -2 and throws, so the catch
                    // returns an empty string; otherwise the last ", " is trimmed, e.g. to "1,
                    // 15".
                    if (moreInfoOnRecurring.ToString().Substring(moreInfoOnRecurring.Length - 2) == ", ")
                    {
                        moreInfoOnRecurring.Remove(moreInfoOnRecurring.Length - 2, 2);
                    }

                    // Same "and" substitution as the weekly list, so "1, 15" becomes "1 and 15",
                    // giving "Every month on 1 and 15".
                    if (moreInfoOnRecurring.ToString().Contains(","))
                    {
                        int positionFrom = moreInfoOnRecurring.ToString().LastIndexOf(",");
                        moreInfoOnRecurring.Remove(positionFrom, 1);
                        moreInfoOnRecurring.Insert(positionFrom, " and");
                    }

                    if (workOrderRecurrenceModel.TerminateOn != null)
                    {
                        rangeDetailOnRecurring.Append(" until " + workOrderRecurrenceModel.TerminateOn.ToString("MM/dd/yyyy").Replace("-", "/"));
                    }

                    return monthlyString.Append(moreInfoOnRecurring.Append(rangeDetailOnRecurring)).ToString();
                }
            }
            catch (Exception)
            {
                // Any failure, including a runtime binding error on the dynamic model, gives an
                // empty string instead of a partial sentence.
                resultString = string.Empty;
            }

            // Reached only for a Frequency other than 2 or 3, still empty, or after the catch.
            return resultString;
        }
    }
}
