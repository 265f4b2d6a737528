/*
 * Turns a stored timestamp into a "count|key" pair for a localized "time ago" label.
 */
using System;

namespace HistoryModule
{
	public static class DateUtils
	{
		public static string GetTimeAgo(long thatTick)
		{
			// ToFileTimeUtc counts 100-nanosecond ticks, so the stored value must use the same
			// scale. Dividing by 10,000,000 gives seconds.
			long nowTick = DateTime.Now.ToFileTimeUtc();

			long seconds = ((nowTick - thatTick) / 10000000);
			long minutes = seconds / 60;
			int hours = (int)minutes / 60;
			int days = hours / 24;
			// Months are taken as 30 days and years as 12 of those, so 400 days reads as 1 year.
			int months = days / 30;
			int years = months / 12;

			// The largest unit is checked first, and a count of 1 uses the singular key. For
			// example, 90,000 seconds give 25 hours, then 1 day, and so "1|day_ago".
			if (years > 1)
			{
				return  years + "|years_ago";
			}
			else if (years > 0)
			{
				return years + "|year_ago";
			}
			else if (months > 1)
			{
				return months + "|months_ago";
			}
			else if (months > 0)
			{
				return months + "|month_ago";
			}
			else if (days > 1) 
			{
				return days + "|days_ago";
			}
			else if (days > 0)
			{
				return days + "|day_ago";
			}
			else if (hours > 1)
			{
				return hours + "|hours_ago";
			}
			else if (hours > 0)
			{
				return hours + "|hour_ago";
			}
			else if (minutes > 1)
			{
				return minutes + "|minutes_ago";
			}
			else if (minutes > 0)
			{
				return minutes + "|minute_ago";
			}
			else if (seconds > 1)
			{
				return seconds + "|seconds_ago";
			}
			else if (seconds > 0)
			{
				return seconds + "|second_ago";
			}
			// Returned for less than a second, or for a timestamp ahead of now, since every count
			// is then 0 or negative.
			return "~";
		}
	}

}
