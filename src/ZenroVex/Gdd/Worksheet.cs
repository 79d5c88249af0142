/*
 * A Worksheet is a ScriptableObject holding the ID of a published spreadsheet. API.Sync passes it
 * the worksheet feed, and Parse turns each feed entry into a Sheet keyed by its title before
 * calling the overridable Parse for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenroVex.Gdd;
using Google.GData.Spreadsheets;


namespace ZenroVex.Gdd
{
    public class Worksheet : ScriptableObject
    {
        public string spreadsheetId = "";

        public void Parse(WorksheetFeed feed)
        {
            var sheets = new Dictionary<string, Sheet>();
            foreach (WorksheetEntry entry in feed.Entries)
            {
                // Worksheet titles become dictionary keys, so a repeated title makes Add throw.
                sheets.Add(entry.Title.Text, new Sheet(entry));
            }

            Parse(sheets);
        }

        /// <summary>
        /// The base version does nothing, so subclasses override it to read the sheets they need by
        /// title.
        /// </summary>
        protected virtual void Parse(Dictionary<string, Sheet> sheets)
        {}
    }
}
