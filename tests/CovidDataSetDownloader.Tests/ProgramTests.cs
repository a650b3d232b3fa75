/*
 * Runs the downloader's entry point against faked HTTP replies and checks its outputs.
 * Process-wide state (working directory, API base variable, console streams) is set first. Two
 * JSON replies are queued, one per series, and the program's CSV file and console text are then
 * compared with fixed expectations.
 */
using System;
using System.IO;
using System.Linq;
using Flurl.Http.Testing;
using Xunit;

namespace CovidDataSetDownloader.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void Main_JoinsBothSeriesIntoCsvAndReportsOutliers()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var output = new StringWriter();
            Environment.CurrentDirectory = dir;
            Environment.SetEnvironmentVariable("CORONATRACKER_API", "http://localhost:5080");
            Console.SetIn(new StringReader(""));
            Console.SetOut(output);
            using var httpTest = new HttpTest();
            // Flurl's HttpTest hands out queued responses in request order, so this array answers
            // the first call. The 2025-01-01 row has no trend counterpart and is absent from the
            // expected CSV.
            httpTest.RespondWithJson(new[]
            {
                new { country = "Hong Kong", country_code = "HK", last_updated = "2020-12-31T00:00:00.000Z", new_deaths = 1, new_infections = 10, new_recovered = 4 },
                new { country = "Hong Kong", country_code = "HK", last_updated = "2021-01-04T00:00:00.000Z", new_deaths = 0, new_infections = 2, new_recovered = -3 },
                new { country = "Hong Kong", country_code = "HK", last_updated = "2024-12-30T00:00:00.000Z", new_deaths = 2, new_infections = 7, new_recovered = 1 },
                new { country = "Hong Kong", country_code = "HK", last_updated = "2025-01-01T00:00:00.000Z", new_deaths = 0, new_infections = 1, new_recovered = 0 },
            });
            // Trend rows arrive newest first, yet the expected CSV is in date order.
            httpTest.RespondWithJson(new[]
            {
                new { country_code = "HK", country = "Hong Kong", total_confirmed = 500, total_deaths = 20, total_recovered = 400, last_updated = "2024-12-30T00:00:00.000Z" },
                new { country_code = "HK", country = "Hong Kong", total_confirmed = 102, total_deaths = 10, total_recovered = 57, last_updated = "2021-01-04T00:00:00.000Z" },
                new { country_code = "HK", country = "Hong Kong", total_confirmed = 100, total_deaths = 10, total_recovered = 60, last_updated = "2020-12-31T00:00:00.000Z" },
            });

            typeof(FinalData).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });

            var query = $"/country?countryCode=HK&startDate=2020-01-23&endDate={DateTime.Now:yyyy-MM-dd}";
            httpTest.ShouldHaveCalled("http://localhost:5080/v5/analytics/newcases" + query).Times(1);
            httpTest.ShouldHaveCalled("http://localhost:5080/v5/analytics/trend" + query).Times(1);
            // Derived columns traced on the first row: active_case 10-1-4=5, closed_case 1+4=5,
            // active_case_total 100-10-60=30, closed_case_total 10+60=70. On the second row,
            // negative recover gives closed_case 0+(-3)=-3. Dates in ds are not zero-padded.
            Assert.Equal(new[]
            {
                "timestamp,ds,year,month,day,dayOfYear,dayOfWeek,weekOfYear,quarter,death,confirm,recover,death_total,confirm_total,recover_total,active_case,closed_case,active_case_total,closed_case_total",
                "1609372800,2020-12-31,2020,12,31,366,4,53,4,1,10,4,10,100,60,5,5,30,70",
                "1609718400,2021-1-4,2021,1,4,4,1,1,1,0,2,-3,10,102,57,5,-3,35,67",
                "1735516800,2024-12-30,2024,12,30,365,1,1,4,2,7,1,20,500,400,4,3,80,420",
            }, File.ReadAllLines(Path.Combine(dir, "allData_cleaned.csv")));
            // Exactly one console line mentions an outlier, and it names the 2021-01-04 row by
            // month and day.
            Assert.Equal(new[] { "--outlier detected:1-4" },
                output.ToString().Split('\n').Where(l => l.Contains("outlier")).Select(l => l.Trim()));
        }
    }
}
