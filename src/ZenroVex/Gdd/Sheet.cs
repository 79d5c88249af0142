/*
 * The constructor loads a worksheet's cell feed into a grid. The first row becomes a lookup from
 * normalised column name to column, and the remaining rows become cells. Rows with at least one
 * non-empty value become Row handles. GetCell finds data by row index and normalised name, and
 * GetCategories splits the rows into groups for Category.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Google.GData.Client;
using Google.GData.Spreadsheets;

namespace ZenroVex.Gdd
{
    public class Sheet : IEnumerable<Row>
    {
        string title;
        public string Title { get { return title; } }

        /// <summary>
        /// The keys are lower-case with spaces removed. GetCell normalises names the same way, so
        /// "Game Name" matches "gamename".
        /// </summary>
        Dictionary<string, int> header;
        string[,] cells;
        /// <summary>
        /// validRows is indexed like the first dimension of cells and marks the rows that have any
        /// non-empty value.
        /// </summary>
        bool[] validRows;

        List<Row> rows;

        void Warning(string error)
        {
            Debug.LogWarningFormat("[{0}] {1}", title, error);
        }

        void Warning(string error, string cell)
        {
            Debug.LogWarningFormat("[{0}] {1}: {2}", title, error, cell);
        }

        public Sheet(WorksheetEntry entry)
        {
            title = entry.Title.Text;

            header = new Dictionary<string, int>();

            // The minimum row and column are where the grid starts, so a table that begins further
            // into the sheet is still placed at index 0.
            int minRow = int.MaxValue;
            int minColomn = int.MaxValue;
            int maxRow = 0;
            int maxColomn = 0;

            var cellEntries = entry.QueryCellFeed().Entries;

            // find min and max rows/columns
            foreach (CellEntry cellEntry in cellEntries)
            {
                minRow = Mathf.Min(minRow, (int)cellEntry.Row);
                minColomn = Mathf.Min(minColomn, (int)cellEntry.Column);
                maxRow = Mathf.Max(maxRow, (int)cellEntry.Row);
                maxColomn = Mathf.Max(maxColomn, (int)cellEntry.Column);
            }
            if (minRow > maxRow)
                minRow = minColomn = 0;

            // The header row is left out of the row count. For example, cells spanning rows 1–5
            // and columns 1–3 give a 4 by 3 grid, where sheet row 3, column 2 goes to cells[1, 1].
            cells = new string[(maxRow - minRow), (maxColomn - minColomn + 1)];
            validRows = new bool[maxRow - minRow];

            // fill spreadsheet cells
            foreach (CellEntry cellEntry in cellEntries)
            {
                var r = cellEntry.Row - minRow;
                var c = (int)cellEntry.Column - minColomn;

                // Only the topmost row is treated as the header. Empty or repeated names are
                // logged and skipped, so the first occurrence of a name wins.
                if (r == 0) // header
                {
                    string cellValue = cellEntry.Value.ToLower().Replace(" ", "");
                    if (string.IsNullOrEmpty(cellValue))
                    {
                        Warning("Empty column name", cellEntry.Title.Text);
                    }
                    else if (header.ContainsKey(cellValue))
                    {
                        Warning("Duplicate column name", cellEntry.Title.Text);
                    }
                    else
                    {
                        header.Add(cellValue, c);
                    }
                }
                else
                {
                    // Cells that never appear in the feed stay null in the grid, and Row's parsers
                    // treat null as missing.
                    cells[r - 1, c] = cellEntry.Value;
                    if (!string.IsNullOrEmpty(cellEntry.Value))
                        validRows[r - 1] = true;
                }
            }

            rows = new List<Row>();
            // Rows with no values are skipped, but each Row keeps its grid index, so row numbers
            // can have gaps.
            for (int i = 0; i < validRows.Length; i++)
            {
                if(validRows[i])
                    rows.Add(new Row(this, i));
            }
        }

        public string GetCell(int row, string columnName)
        {
            int column = 0;

            columnName = columnName.ToLower().Replace(" ", "");
            if (!header.TryGetValue(columnName, out column))
            {
                Warning("No column " + columnName);
                return null;
            }

            // The row must be a valid grid index, because only the column name is checked.
            return cells[row, column];
        }

        public IEnumerator<Row> GetEnumerator()
        {
            foreach (var row in rows)
                yield return row;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var row in rows)
                yield return row;
        }

        /// <summary>
        /// A row with a value in the column starts a new group, and the rows below it with that
        /// cell empty join the same group. Rows before the first non-empty value are dropped. For
        /// example, A, blank, B gives the groups [A, blank] and [B].
        /// </summary>
        public IEnumerable<Category> GetCategories(string column)
        {
            var categories = new List<Category>();

            var newCategory = new List<Row>();

            foreach (var row in this)
            {
                if(!string.IsNullOrEmpty(row.ParseString(column)))
                {
                    if (newCategory.Count > 0)
                    {
                        categories.Add(new Category(newCategory));
                        // Clearing the list is fine because the Category constructor has already
                        // copied the rows.
                        newCategory.Clear();
                    }

                    newCategory.Add(row);
                }
                else if (newCategory.Count > 0)
                {
                    newCategory.Add(row);
                }
            }

            if (newCategory.Count > 0)
            {
                categories.Add(new Category(newCategory));
            }

            return categories;
        }
    }
}
