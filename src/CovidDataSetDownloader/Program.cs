/*
 * Downloads Hong Kong daily new-case counts and cumulative totals over the same date range, joins
 * them by calendar date, and writes one row per matched day to a CSV file in the working
 * directory. Main fetches both lists first, then builds each row through GetFinal, flags rows with
 * negative counts on the console, and writes every row, flagged or not.
 */
using CsvHelper;
using Flurl.Http;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace CovidDataSetDownloader
{
    class Program
    {
        private static async Task<List<DailyResponse>> GetDailyData()
        {
            var now = DateTime.Now;
            var client = new FlurlClient();
            // Runs from a fixed start date to today's local date; month and day are zero-padded,
            // so March 5 is sent as 03-05.
            var r = await client.Request($"{apiBase}/v5/analytics/newcases/country?countryCode=HK&startDate=2020-01-23&endDate={now.Year}-{now.Month.ToString().PadLeft(2,'0')}-{now.Day.ToString().PadLeft(2, '0')}").GetJsonAsync<List<DailyResponse>>();
            return r;
        }

        private static async Task<List<CumulativeResponse>> GetCumulativeData()
        {
            var now = DateTime.Now;
            var client = new FlurlClient();
            // Uses the same country and range as the daily request, so both lists cover the same
            // days.
            var r = await client.Request($"{apiBase}/v5/analytics/trend/country?countryCode=HK&startDate=2020-01-23&endDate={now.Year}-{now.Month.ToString().PadLeft(2, '0')}-{now.Day.ToString().PadLeft(2, '0')}").GetJsonAsync<List<CumulativeResponse>>();
            return r;
        }

        /// <summary>
        /// Shifting Monday to Wednesday three days ahead lands on Thursday to Saturday of the same
        /// ISO week, so FirstFourDayWeek then yields the ISO number; for example, Monday 2007-12-31
        /// alone gives 53, but shifted to 2008-01-03 it gives 1.
        /// </summary>
        public static int GetIso8601WeekOfYear(DateTime time)
        {
            var day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(time);
            if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
            {
                time = time.AddDays(3);
            }

            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(time, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        private static FinalData GetFinal(DailyResponse res,CumulativeResponse cres)
        {
            // Daily figures and the date come from res, totals from cres; timestamp uses the local
            // offset unless the parsed time's Kind is Utc.
            return new FinalData()
            {
                timestamp = new DateTimeOffset(res.last_updated).ToUnixTimeSeconds(),
                ds = $"{res.last_updated.Year}-{res.last_updated.Month}-{res.last_updated.Day}",
                year = res.last_updated.Year,
                month = res.last_updated.Month,
                day = res.last_updated.Day,
                dayOfYear = res.last_updated.DayOfYear,
                dayOfWeek = (int)res.last_updated.DayOfWeek,
                weekOfYear = GetIso8601WeekOfYear(res.last_updated),
                quarter = (res.last_updated.Month + 2) / 3,
                death = res.new_deaths,
                confirm = res.new_infections,
                recover = res.new_recovered,
                death_total = cres.total_deaths,
                confirm_total = cres.total_confirmed,
                recover_total = cres.total_recovered,
                active_case = res.new_infections - res.new_deaths - res.new_recovered,
                closed_case = res.new_deaths + res.new_recovered,
                active_case_total = cres.total_confirmed - cres.total_deaths - cres.total_recovered,
                closed_case_total = cres.total_recovered + cres.total_deaths
            };
        }

        /// <summary>
        /// Read on every access, so setting CORONATRACKER_API redirects both requests.
        /// </summary>
        static string apiBase => Environment.GetEnvironmentVariable("CORONATRACKER_API") ?? "https://api.coronatracker.com";

        static string finalCsv => Path.Combine(Environment.CurrentDirectory, "allData_cleaned.csv");

        static async Task Main(string[] args)
        {
            Console.WriteLine($"----Download data from coroatracker-- 2020-01-23 to {DateTime.Now}");
            Console.Title = $"Covid Downloader By Alex Sample( auto pre-process & feature engineering)";
            var dailyData = await GetDailyData();
            var cumulativeData = await GetCumulativeData();
            List<FinalData> finalDatas = new List<FinalData>();

            for (int i = 0; i < dailyData.Count; i++)
            {
                var currentItem= dailyData[i];
                // Pairs entries by calendar date, ignoring time of day; Find returns the first
                // match, or null when none exists.
                var cumulativeItem = cumulativeData.Find(c => c.last_updated.Date == currentItem.last_updated.Date);
                // Days with no cumulative entry are left out of the CSV.
                if (cumulativeItem == null) continue;
                var finalItem = GetFinal(currentItem, cumulativeItem);
                finalDatas.Add(finalItem);
            }

            Console.WriteLine("done downloading data");

            foreach (var finalData in finalDatas)
            {
                // A negative count marks the day as an outlier; it is only reported, and the row
                // is still written.
                if (finalData.active_case < 0 || finalData.active_case_total < 0 || finalData.recover<0)
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine($"--outlier detected:{finalData.month}-{finalData.day}");
                }
                // Resets the colour after each row so only flagged lines print in red.
                Console.ForegroundColor = ConsoleColor.White;
            }

            // Overwrites any existing file; disposing both writers flushes the records to disk.
            using (var writer = new StreamWriter(finalCsv))
            using (var csv = new CsvWriter(writer, CultureInfo.InvariantCulture))
            {
                csv.WriteRecords(finalDatas);
            }

            Console.WriteLine("Done");
            // Keeps the console open until Enter is pressed.
            Console.ReadLine();
        }
    }
}
