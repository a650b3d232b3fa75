// Stand-in for the coronatracker.com analytics API, for running the program here:
// it serves the two calls that CovidDataSetDownloader makes, from the daily rows of data.csv.
using System.Globalization;

// Serves two analytics routes from the date-sorted rows of data.csv: newcases returns each
// matching day as stored, and trend returns each day's sums of daily counts up to that date.
var rows = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "data.csv")).Skip(1)
    .Select(line => line.Split(','))
    .Select(f => new Row(DateTime.Parse(f[0], CultureInfo.InvariantCulture), f[1], f[2], int.Parse(f[3]), int.Parse(f[4]), int.Parse(f[5])))
    .OrderBy(r => r.date).ToList();

IEnumerable<Row> Days(string countryCode, DateTime startDate, DateTime endDate) =>
    rows.Where(r => r.country_code == countryCode && r.date >= startDate && r.date <= endDate);
string Iso(DateTime date) => date.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);

var app = WebApplication.Create(args);

app.MapGet("/v5/analytics/newcases/country", (string countryCode, DateTime startDate, DateTime endDate) =>
    Days(countryCode, startDate, endDate).Select(r => new
    {
        r.country, r.country_code, last_updated = Iso(r.date),
        r.new_deaths, r.new_infections, r.new_recovered
    }));

app.MapGet("/v5/analytics/trend/country", (string countryCode, DateTime startDate, DateTime endDate) =>
    Days(countryCode, startDate, endDate).Select(r =>
    {
        var upTo = rows.Where(p => p.country_code == r.country_code && p.date <= r.date).ToList();
        return new
        {
            r.country_code, r.country,
            total_confirmed = upTo.Sum(p => p.new_infections),
            total_deaths = upTo.Sum(p => p.new_deaths),
            total_recovered = upTo.Sum(p => p.new_recovered),
            last_updated = Iso(r.date)
        };
    }));

app.Run();

record Row(DateTime date, string country_code, string country, int new_infections, int new_deaths, int new_recovered);
