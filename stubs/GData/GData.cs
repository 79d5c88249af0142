/*
 * Stand-in for the Google Data client library (Google.GData.Client, Google.GData.Spreadsheets),
 * which no registry serves: a small working replacement that fetches a published sheet's public
 * worksheet feed and cell feeds (through the stand-in web, see UnityEngine/Networking.cs) and
 * parses their Atom XML. A failed fetch throws, as the library does.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine.Networking;

namespace Google.GData.Client
{
    public class AtomTextConstruct
    {
        public string Text { get; set; }
    }

    public class AtomEntry
    {
        public AtomTextConstruct Title { get; } = new AtomTextConstruct();
    }

    internal static class AtomFeed
    {
        internal static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        internal static readonly XNamespace Sheets = "http://schemas.google.com/spreadsheets/2006";

        /// <summary>The feed's entry elements.</summary>
        internal static IEnumerable<XElement> Load(string uri)
        {
            byte[] data = StandInWeb.Fetch(uri).GetAwaiter().GetResult();
            using (var stream = new System.IO.MemoryStream(data))
                return XDocument.Load(stream).Root.Elements(Atom + "entry").ToList();
        }

        internal static string Title(XElement entry) { return (string)entry.Element(Atom + "title"); }
    }
}

namespace Google.GData.Spreadsheets
{
    using Google.GData.Client;

    public class SpreadsheetsService
    {
        /// <summary>
        /// This stub ignores the application name. The library's service keeps it to name the
        /// client in its requests.
        /// </summary>
        public SpreadsheetsService(string applicationName) { }

        public WorksheetFeed Query(WorksheetQuery query) { return new WorksheetFeed(AtomFeed.Load(query.Uri)); }
    }

    public class WorksheetQuery
    {
        public WorksheetQuery(string queryUri) { Uri = queryUri; }
        public string Uri { get; }
    }

    public class WorksheetFeed
    {
        internal WorksheetFeed(IEnumerable<XElement> entries) { Entries = entries.Select(e => new WorksheetEntry(e)).ToList(); }
        public List<WorksheetEntry> Entries { get; }
    }

    public class WorksheetEntry : AtomEntry
    {
        const string CellsFeedRel = "http://schemas.google.com/spreadsheets/2006#cellsfeed";
        readonly string cellsFeed;

        internal WorksheetEntry(XElement entry)
        {
            Title.Text = AtomFeed.Title(entry);
            cellsFeed = entry.Elements(AtomFeed.Atom + "link").Where(l => (string)l.Attribute("rel") == CellsFeedRel).Select(l => (string)l.Attribute("href")).FirstOrDefault();
        }

        public CellFeed QueryCellFeed() { return new CellFeed(AtomFeed.Load(cellsFeed)); }
    }

    public class CellFeed
    {
        internal CellFeed(IEnumerable<XElement> entries) { Entries = entries.Select(e => new CellEntry(e)).ToList(); }
        public List<CellEntry> Entries { get; }
    }

    public class CellEntry : AtomEntry
    {
        internal CellEntry(XElement entry)
        {
            Title.Text = AtomFeed.Title(entry);
            XElement cell = entry.Element(AtomFeed.Sheets + "cell");
            Row = (uint)cell.Attribute("row");
            Column = (uint)cell.Attribute("col");
            Value = cell.Value;
        }

        public uint Row { get; }
        public uint Column { get; }
        public string Value { get; }
    }
}
