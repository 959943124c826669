/*
 * Computes how long it is from a given moment until the next occurrence of a given time of day.
 */
using System;

namespace Garrino.DALVOBEX.Aggregator.Utilites
{
    
    public static class DateTimeUtils
    {
        /// <summary>
        /// One tick short of a day (864000000000 ticks), that is 23:59:59.9999999.
        /// </summary>
        public const long EndOfTheDayTicks = 863999999999L;

        public static TimeSpan GetTimeSpanToTimeOfDay(DateTime sourceDate, TimeSpan timeOfDay)
        {
            var todayAtTimeOfDay = new DateTime(sourceDate.Year, sourceDate.Month, sourceDate.Day, 0, 0, 0);
            todayAtTimeOfDay = todayAtTimeOfDay.AddTicks(timeOfDay.Ticks);

            // A target at or before sourceDate moves to tomorrow: from 10:30 to 09:00 gives 22:30,
            // and equal times give a full day.
            if (todayAtTimeOfDay <= sourceDate)
            {
                todayAtTimeOfDay = todayAtTimeOfDay.AddDays(1);
            }
            return todayAtTimeOfDay - sourceDate;
        }
    }
}
