/*
 * One CSV row per day: calendar features, that day's new counts, the running totals, and active
 * and closed balances derived from both.
 */
namespace CovidDataSetDownloader
{
    public class FinalData
    {
        public long timestamp { get; set; }
        /// <summary>
        /// Written without zero padding, so March 5 2020 becomes 2020-3-5.
        /// </summary>
        public string ds { get; set; }//day
        public int year { get; set; }
        public int month { get; set; }
        public int day { get; set; }
        public int dayOfYear { get; set; }
        /// <summary>
        /// Cast from DayOfWeek, so Sunday is 0 and Saturday is 6.
        /// </summary>
        public int dayOfWeek { get; set; }
        public int weekOfYear { get; set; }
        /// <summary>
        /// Ranges 1 to 4; GetFinal computes (month+2)/3, so May gives 7/3 = 2.
        /// </summary>
        public int quarter { get; set; }
        public int death { get; set; }
        public int confirm { get; set; }
        public int recover { get; set; }
        public int death_total { get; set; }
        public int confirm_total { get; set; }
        public int recover_total { get; set; }
        public int active_case { get; set; }//confirm-death-recover
        public int closed_case { get; set; }//death+recover
        public int active_case_total { get; set; }//confirm_total-death_total-recover_total
        public int closed_case_total { get; set; }//death_total+recevoer_total
    }
}
