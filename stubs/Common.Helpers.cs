// Stand-ins for the maker's Common.Localizer, Common.Web and Common.Core helpers. The product's texts
// are English, the only language shipped, so Translate returns the text unchanged. Analytics is a
// plain stand-in for the analytics service: it writes the event to the trace and sends nothing.
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Special;

namespace Common.Localizer.Helpers
{
    public static class TranslatorExtension
    {
        public static string Translate(this string text) => text;
    }
}

namespace Common.Web.Helpers
{
    public static class Analytics
    {
        public static Task SendAsync(AnalyticsEventsEnum analyticsEvent, object value, string label)
        {
            Trace.WriteLine($"Analytics: {analyticsEvent} {value} {label}");
            return Task.CompletedTask;
        }
    }
}

namespace Common.Core.Helpers
{
    public static class DateTimeHelper
    {
        public static DateTime GetDateTimeFromUnixSeconds(long seconds)
        {
            return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
        }

        public static long GetUnixTimeSeconds(DateTime dateTime)
        {
            return new DateTimeOffset(dateTime).ToUnixTimeSeconds();
        }
    }
}
