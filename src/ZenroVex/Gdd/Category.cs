/*
 * A Category groups a run of rows while acting like its first row, so Parse calls on a category
 * read the first row's cells, and enumerating it yields every row in the group.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Google.GData.Client;
using Google.GData.Spreadsheets;

namespace ZenroVex.Gdd
{
    public class Category : Row, IEnumerable<Row>
    {
        List<Row> rows = new List<Row>();

        /// <summary>
        /// The base constructor takes the sheet and row index from rows[0], so an empty list would
        /// throw. AddRange copies the rows, which lets the caller clear and reuse its own list
        /// afterwards.
        /// </summary>
        public Category(List<Row> rows) : base(rows[0])
        {
            this.rows.AddRange(rows);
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
    }
}
