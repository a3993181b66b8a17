using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using ElreNia;

namespace SyraRa
{
    public class DateParameter : BasicParameter
    {
        object defaultValue;
        Button button;

        /// <summary>
        /// Static, so all date parameters share one editor grid; it is set through SetGrid and not
        /// through the constructor.
        /// </summary>
        static DataGridView grid;   // data grid for date and data values 
        int reqColumns;      // required number of columns 
        string[] headers;
        public List<DateItem> Dates = new List<DateItem>();

        XmlNode parNode;

        public DateParameter(string xpath, string name, object defaultValue, int reqColumns, Format format,
            Button control, String guiName, string[] headers)
            : base(xpath, name, format)
        {
            this.defaultValue = defaultValue;
            this.reqColumns   = reqColumns;
            this.format       = format;
            this.button  = control;
            this.control = control;
            this.guiName = guiName;
            this.headers = headers;
        }

        public DateParameter(string xpath, string name, object defaultValue )
            : base(xpath, name)
        {
            this.defaultValue = defaultValue;
            this.reqColumns   = 0;
            this.format       = Format.None;
            this.control      = null;
            this.button       = null;
            this.guiName      = name;
            this.headers      = null;
        }

        public void CopyFrom(DateParameter source)
        {
            this.CopyFrom(source, Int32.MaxValue);
        }

        /// @brief copies the editor data in to the DateItem and control data structures 
        public void CopyFrom(DateParameter source, int maxCols)
        {
            Dates.Clear();
            for (int row = 0; row < source.Dates.Count; row++)
            {
                // Rows are built with "-" as the default value; maxCols limits how many columns
                // are copied per row.
                Dates.Add(new DateItem(root, xpath+"/"+name, "-", grid, row, source.format, source.reqColumns));
                for (int col = 0; col < source.Dates[row].Values.Count; col++)
                {
                    if (col == maxCols) break;
                    Dates[row].Values.Add(
                        new ColItem(root, xpath+"/"+name+"/date"+row, "value" + col, "-", grid, row, col, col == 0 ? Format.Date : source.format));
                        // at this point, ColItem.Par created during WriteXml does not exist yet 
                    if (Dates[row].Values[col].Par == null)
                        Dates[row].Values[col].Par = new XmlParameter(root, xpath+"/"+name+"/date"+row, "value"+col, "");
                    Dates[row][col].Par.AsString = source.Dates[row][col].Par.AsString;
                }
            }
        }

        public override void ReadXml()
        {
            Dates.Clear();

            parNode = root.SelectSingleNode(xpath+"/"+name);
            // A missing table still yields one row with default values, so Dates is never empty
            // after ReadXml.
            if ( parNode == null )
            {
                DateItem item = new DateItem(root, xpath+"/"+name, defaultValue, grid, 0, format, reqColumns);
                item.ReadXml();
                Dates.Add(item);
            }
            else
            {
                int count = 0;
                do
                {
                    DateItem item = new DateItem(root, xpath+"/"+name, defaultValue, grid, count, format, reqColumns);
                    item.ReadXml();
                    Dates.Add(item);
                    count++;
                }
                while (root.SelectSingleNode(xpath+"/" + name + "/date" + count) != null);
            }
        }

        public override void WriteXml()
        {
            for (int i = 0; i < Dates.Count; i++)
                Dates[i].WriteXml();
        }

        public override void ShowControl()
        {
            if (grid == null) 
                return;

            // Without required columns the grid gets a fixed layout of the date column plus six
            // value columns.
            if (reqColumns > 0)
                grid.ColumnCount = reqColumns + 1;
            else
                grid.ColumnCount = 7;

            // clear the whole editor 
            for (int row = 0; row < grid.RowCount; row++)
                for (int col = 0; col < grid.Rows[row].Cells.Count; col++)
                    grid[col, row].Value = null;
            for (int col = 1; col < grid.ColumnCount; col++)
            {
                // Headers are reused from the last entry when there are more value columns than
                // headers.
                grid.Columns[col].HeaderText = headers[Math.Min(col - 1, headers.Length - 1)];
                grid.Columns[col].Width = 90;
            }

            for (int i = 0; i < Dates.Count; i++)
                Dates[i].ShowControl();
            // The grid keeps one more row than Dates; DeleteDate relies on this spare row being
            // the last.
            grid.RowCount = Dates.Count + 1; // add 1 row for the next new date to be filled in manually by the user 

            (grid.Parent as Form).Text  = guiName;
            (grid.Parent as Form).Height = Math.Min(500, (grid.RowTemplate.Height * (Dates.Count+2)) + 105);
            (grid.Parent as Form).Width = Math.Max(210, grid.Columns[0].Width + (grid.ColumnCount - 1) * grid.Columns[1].Width + 25);
            // Restores the cell selection recorded by the last ReadControl; both indexes start at
            // zero. A row beyond the shrunken grid moves to its last row.
            grid.Rows[Math.Min(selectedRow, grid.RowCount - 1)].Cells[selectedCol].Selected = true;
        }

        // fields for remembering grid selection 
        int selectedRow;
        int selectedCol;

        public override bool ReadControl()
        {
            if (grid == null)
                return true;

                // Assumes at least one cell is selected; the position is restored by ShowControl.
                selectedRow = grid.SelectedCells[0].RowIndex;
                selectedCol = grid.SelectedCells[0].ColumnIndex;

                List<DateItem> vector = new List<DateItem>(1);

                int count = 0; // there might not be as many source items as rows in dest 
                for (int row = 0; row < grid.Rows.Count; row++)
                {
                    if (grid[0, row].Value != null && grid[0, row].Value.ToString().Length > 0)
                    {
                        DateItem item = new DateItem(root, xpath+"/"+name, defaultValue, grid, row, format, reqColumns);
                        item.ReadXml();
                        if (!item.ReadControl())
                            return false; // abort 
                        // A row holding only a date, with no values, is dropped.
                        if (item.Values.Count > 1) // only add values with at least one value 
                        {
                            // Rows are renumbered consecutively, so blank grid rows leave no gaps
                            // in the date numbering.
                            item.Row = count;   // this row number might have changed 
                            for (int i = 0; i < item.Values.Count; i++)
                            {
                                item.Values[i].Row = count;    // this row number might have changed 
                                item.Values[i].Par = new XmlParameter(root, xpath+"/"+name+"/date"+count, "value"+i, item.Values[i].Par.AsString);
                            }
                            vector.Add(item);
                            count++;
                        }
                    }
                }
                Dates = vector;
            return true;
        }

        public override void WriteParfile(System.IO.StreamWriter parfile)
        {
            for (int i = 0; i < Dates.Count; i++)
            {
                // The first line starts with the parameter name; later lines start with a quote
                // mark and a space.
                if (i == 0)
                    parfile.Write("{0}: ", name);
                else
                    parfile.Write("\" ");

                // With several dates each line holds a start and end date, and the last row wraps
                // to the first date. For example, rows 01-01 and 01-06 give "01/01 01/06" and
                // "01/06 01/01".
                if (Dates.Count > 1)
                {
                    string startdate = Dates[i].Values[0].Par.AsString;
                    string enddate;
                    if (i == Dates.Count - 1) // last 
                        enddate = Dates[0].Values[0].Par.AsString;
                    else
                        enddate = Dates[i + 1].Values[0].Par.AsString;

                    // convert to right format 
                    startdate = startdate.Replace("-", "/");
                    enddate = enddate.Replace("-", "/");

                    parfile.Write("{0} {1}", startdate, enddate);
                }
                parfile.Write(" ");

                // Values are each followed by '#', including the last one.
                for (int j = 1; j < Dates[i].Values.Count; j++)
                    parfile.Write("{0}#", Dates[i].Values[j].Par.AsString);
                parfile.WriteLine();
            }
        }

        /// insert a row in the table, and copy data from the previous 
        public void InsertDate(int index)
        {
            DateItem item = new DateItem(root, xpath + "/" + name, defaultValue, grid, index, format, reqColumns);
            // Index 0 copies from the current first row, since there is no previous row.
            item.CopyFrom(Dates[Math.Max(0, index - 1)]);
            Dates.Insert(index, item);

            // adjust all the indexes below 
            for (int row = index + 1; row < Dates.Count; row++)
            {
                // Later rows shift down by one so that Row keeps matching the list position and
                // the grid row.
                Dates[row].Row++;
                for ( int col=0; col < Dates[row].Values.Count; col++)
                    Dates[row].Values[col].Row++;
            }
        }

        /// delete a row from the table
        public void DeleteDate(int index)
        {
            if (index == 0 && Dates.Count == 1)
                return; // keep at least 1 row of dates 
            // The extra empty entry row at the bottom of the grid cannot be deleted.
            if (index == grid.RowCount - 1)
                return; // leave the ' ' item as last 
            if (index >= Dates.Count )
                return;

            Dates.RemoveAt(index);

            // adjust all the indexes below 
            for (int row = index; row < Dates.Count; row++)
            {
                Dates[row].Row--;
                for (int col = 0; col < Dates[row].Values.Count; col++)
                    Dates[row].Values[col].Row--;
            }

        }

        public DateItem this[int i]
        {
            get
            {
                return Dates[i];
            }
        }



        // a DateParameter has multiple controls, so the setting of the control 
        // must be done in a different way than a single control 
        // Otherwise one will be overwritten by the other 
        public static void SetGrid(DataGridView _grid)
        {
            grid = _grid;
        }

        public string InnerText
        {
            get
            {
                if (parNode == null)
                    return null;
                return parNode.InnerText;
            }
        }

    }
}
