using System;
using System.Globalization;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Services;

namespace Sydalin.DAM.Core.Models.Nodes
{
    /// <summary>
    /// A year, month or day of a date filter. Its Id is yyyy, yyyyMM or yyyyMMdd, so that sorting by
    /// Id sorts by date.
    /// </summary>
    public class CalendarNodeModel : CatalogNodeModel
    {
        private static readonly string[] IdFormats = { "yyyy", "yyyyMM", "yyyyMMdd" };
        private static readonly string[] NameFormats = { "yyyy", "MMMM", "%d" };

        internal CalendarNodeModel(NodeManager manager, DateTime date, int level)
            : base(manager, date.ToString(NameFormats[level], CultureInfo.InvariantCulture), GetId(date, level))
        {
        }

        public override NodeTypeEnum NodeType => NodeTypeEnum.Calendar;

        internal static long GetId(DateTime date, int level) => long.Parse(date.ToString(IdFormats[level], CultureInfo.InvariantCulture));
    }
}
