/*
 * Holds one entry of the cumulative trend response: a country's running confirmed, death and
 * recovered totals as of last_updated.
 */
using System;

namespace CovidDataSetDownloader
{
    public class CumulativeResponse
    {
        public string country_code { get; set; }
        public string country { get; set; }
        public int total_confirmed { get; set; }
        public int total_deaths { get; set; }
        public int total_recovered { get; set; }
        public DateTime last_updated { get; set; }
    }
}
