/*
 * Holds one entry of the daily new-cases response: a country's new deaths, infections and
 * recoveries for the day in last_updated.
 */
using System;

namespace CovidDataSetDownloader
{
    public class DailyResponse
    {
        public string country { get; set; }
        public string country_code { get; set; }
        public DateTime last_updated { get; set; }
        public int new_deaths { get; set; }
        public int new_infections { get; set; }
        public int new_recovered { get; set; }
    }
}
