/*
 * A Row is a handle made of a Sheet and a data-row index. Each Parse method looks up a cell by
 * column name through Sheet.GetCell and converts its text. A missing column or an unset cell gives
 * null, which each method turns into a fallback value: an empty array, the default number, false,
 * or an empty string.
 */
using System;
using System.Globalization;
using UnityEngine;
using Google.GData.Client;
using Google.GData.Spreadsheets;

namespace ZenroVex.Gdd
{
    public class Row
    {
        protected Sheet sheet;
        /// <summary>
        /// The index counts data rows in the sheet's cells array, where the header row is already
        /// excluded.
        /// </summary>
        protected int row;

        void Warning(string error)
        {
            Debug.LogWarningFormat("[{0}] {1}", sheet.Title, error);
        }

        void Warning(string error, string cell)
        {
            Debug.LogWarningFormat("[{0}] {1}: {2}", sheet.Title, error, cell);
        }

        protected Row(Row other)
        {
            this.sheet = other.sheet;
            this.row = other.row;
        }

        public Row(Sheet sheet, int row)
        {
            this.sheet = sheet;
            this.row = row;
        }

        public T[] ParseSequence<T>(string column, Func<string, T> convert)
        {
            return ParseSequence(column, convert, new char[]{','});
        }

        /// <summary>
        /// All spaces are removed before splitting, so "1, 2,3" becomes "1,2,3" and yields three
        /// elements. An empty separators array gives the whole cell as a single element, and an
        /// empty cell passes one "" to convert.
        /// </summary>
        public T[] ParseSequence<T>(string column, Func<string, T> convert, char[] separators)
        {
            var cell = sheet.GetCell(row, column);
            if (cell == null)
                return new T[0];

            cell = cell.Replace(" ", "");
            string[] sequence = (separators.Length > 0) ? cell.Split(separators) : new string[] {cell};

            T[] ret = new T[sequence.Length];
            for (int i = 0; i < sequence.Length; i++)
            {
                ret[i] = convert(sequence[i]);
            }
            return ret;
        }

        public int ParseInt(string column, int defaultValue = 0)
        {
            var cell = sheet.GetCell(row, column);
            var result = defaultValue;
            // The default is used only when the cell is null: TryParse writes 0 to result when the
            // text does not parse.
            if (cell != null)
                int.TryParse(cell, out result);
            return result;
        }

        public float ParseFloat(string column, float defaultValue = 0)
        {
            var cell = sheet.GetCell(row, column);
            var result = defaultValue;
            // As with ParseInt, text that cannot be parsed gives 0 rather than defaultValue.
            if (cell != null)
                float.TryParse(cell, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
            return result;
        }

        public bool ParseBool(string column)
        {
            var cell = sheet.GetCell(row, column);
            if (cell != null)
            {
                // The match ignores case and surrounding whitespace, so " YES " counts as true,
                // and any other text gives false.
                var str = cell.ToLower().Trim();
                return str == "true" || str == "yes" || str == "y" || str == "1";
            }
            
            return false;
        }

        public string ParseString(string column)
        {
            var cell = sheet.GetCell(row, column);
            if (cell == null)
                return "";
            
            return cell;
        }
    }
}
