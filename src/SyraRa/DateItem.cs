/*
 * Keeps one row of a date table as a list of column items, all stored under xpath + "/date" + Row
 * and named value0, value1 and so on. The first item is a date defaulting to "01-01", and the
 * others take the row's format. The constructor only stores settings and Values starts empty, so
 * ReadXml or CopyFrom must fill it before ShowControl or WriteXml forward anything to the items.
 * ReadControl rebuilds the list from grid row Row. Without a grid, ShowControl does nothing and
 * ReadControl returns true.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;


namespace SyraRa
{
    public class DateItem
    {
        XmlNode root;
        string xpath;
        public int Row;                // table row (dateID - 1) 
        int reqColumns;                // required number of columns 
        public List<ColItem> Values = new List<ColItem>();
        Format format;
        object defaultValue;
        DataGridView grid;

        public DateItem(XmlNode root, string xpath, object defaultValue, DataGridView control, int row,
            Format format, int reqColumns)
        {
            this.root = root;
            this.xpath = xpath;
            this.defaultValue = defaultValue;
            this.grid      = control;
            this.Row       = row;
            this.format    = format;
            this.reqColumns = reqColumns;
        }

        public void ReadXml()
        {
            // the first column must be DD-MM 
            ColItem item = new ColItem(root, xpath+"/date"+Row, "value0", "01-01", grid, Row, 0, Format.Date);
            item.ReadXml();
            Values.Add(item);

            // first date value 
            item = new ColItem(root, xpath+"/date"+Row, "value1", defaultValue, grid, Row, 1, format);
            item.ReadXml();
            Values.Add(item);

            // Columns from 2 on are read only while the XML holds a parameter named valueN, so
            // reading stops at the first missing number.
            int col = 2;
            while (true)
            {
                XmlNode node = root.SelectSingleNode(xpath+"/date" + Row + "/parameter[name='value" + col + "']");
                if (node == null)
                    break;
                item = new ColItem(root, xpath+"/date"+ Row, "value" + col, defaultValue, grid, Row, col, format);
                item.ReadXml();
                Values.Add(item);
                col++;
            }
            // Pads with default-valued items up to column reqColumns inclusive, so the row ends
            // with reqColumns + 1 items. For example, with reqColumns 3 and only value0 and value1
            // in the XML, this adds columns 2 and 3.
            if (reqColumns > 0 && Values.Count <= reqColumns)
                for (col = Values.Count; col <= reqColumns; col++ )
                {
                    item = new ColItem(root, xpath+"/date"+Row, "value" + col, defaultValue, grid, Row, col, format);
                    item.ReadXml();
                    Values.Add(item);
                }
        }

        public void WriteXml()
        {
            for (int i = 0; i < Values.Count; i++)
                Values[i].WriteXml();
        }

        public void ShowControl()
        {

            if (grid == null) return;

                for (int i = 0; i < Values.Count; i++)
                    Values[i].ShowControl();
        }

        public bool ReadControl()
        {
            if (grid == null) return true;

                List<ColItem> vector = new List<ColItem>(1);

                // delete all nodes 
                XmlNode node = root.SelectSingleNode(xpath);
                // The node at xpath loses its contents before any cell is checked, so a false
                // return below still leaves it emptied.
                if (node != null)
                    node.RemoveAll();

                int count = 0; // there might not be as many source items as columns in dest 
                for (int col = 0; col < grid.Columns.Count; col++)
                {
                    object value = grid[col, Row].Value;

                    // When reqColumns is set, any empty cell aborts. Otherwise empty cells are
                    // skipped.
                    if (reqColumns > 0 && (value == null || (value as string).Length == 0))
                        return false; // abort 
                    if (value != null && (value as string).Length > 0)
                    {
                        ColItem item;
                        // Item names use count rather than the grid column, so skipped cells close
                        // up. For example, cells "01-03", empty and "5" become value0 and value1.
                        if (col == 0)
                            item = new ColItem(root, xpath+"/date"+Row, "value" + count, defaultValue, grid, Row, col, Format.Date);
                        else
                            item = new ColItem(root, xpath+"/date"+Row, "value" + count, defaultValue, grid, Row, col, format);
                        if (!item.ReadControl())
                            return false; // abort 
                        item.Col = count;    // this col number might have changed 
                        vector.Add(item);
                        count++;
                    }
                }
                // Values is replaced only after every cell has passed, so an abort keeps the
                // previous list.
                Values = vector;
                return true;
        }

        public void CopyFrom(DateItem source)
        {
            Values.Clear();
            for (int i = 0; i < source.Values.Count; i++)
            {
                ColItem item = source.Values[i];
                // Each copy keeps the source item's Col and reads this row's XML first, then takes
                // the source item's data through CopyFrom.
                ColItem result = new ColItem(root, xpath+"/date" + Row, "value" + item.Col, defaultValue, grid, Row, item.Col, format);
                result.ReadXml();
                result.CopyFrom(item);
                Values.Add(result);
            }
        }

        /// <summary>
        /// Any failure from the list, such as an index past the last column, is turned into an
        /// Exception whose message names the xpath.
        /// </summary>
        public ColItem this[int i]
        {
            get
            {
                try
                {
                    return Values[i];
                }
                catch
                {
                    throw new Exception(String.Format("Column index parameter '{0}' out of range", xpath));
                }
            }
        }

    }
}
