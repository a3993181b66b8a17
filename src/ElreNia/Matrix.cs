using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace ElreNia
{
    /// <summary>
    /// A named matrix of doubles, with the operations that Storage and XmlTable1Parameter use.
    /// A matrix with one column is a vector and can be indexed by element.
    /// </summary>
    public class Matrix
    {
        public enum SaveFormat { General };

        string name;
        double[,] data = new double[0, 0];

        public Matrix(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// A column vector of n zeros.
        /// </summary>
        public Matrix(int n)
        {
            this.name = "";
            this.data = new double[n, 1];
        }

        public int RowCount
        {
            get { return data.GetLength(0); }
        }

        public int Length
        {
            get { return data.Length; }
        }

        public double this[int row, int col]
        {
            get { return data[row, col]; }
            set { data[row, col] = value; }
        }

        /// <summary>
        /// Element i of a vector.
        /// </summary>
        public double this[int i]
        {
            get { return data[i, 0]; }
            set { data[i, 0] = value; }
        }

        /// <summary>
        /// Keeps the values that still fit; new cells are 0.
        /// </summary>
        public void Resize(int rows, int cols)
        {
            double[,] result = new double[rows, cols];
            for (int r = 0; r < Math.Min(rows, RowCount); r++)
                for (int c = 0; c < Math.Min(cols, data.GetLength(1)); c++)
                    result[r, c] = data[r, c];
            data = result;
        }

        /// <summary>
        /// Inserts the rows of m before the given row.
        /// </summary>
        public void insRows(Matrix m, int row)
        {
            int cols = Math.Max(data.GetLength(1), m.data.GetLength(1));
            double[,] result = new double[RowCount + m.RowCount, cols];
            for (int r = 0; r < result.GetLength(0); r++)
            {
                double[,] source = data;
                int sr = r;
                if (r >= row && r < row + m.RowCount)
                {
                    source = m.data;
                    sr = r - row;
                }
                else if (r >= row)
                    sr = r - m.RowCount;
                for (int c = 0; c < source.GetLength(1); c++)
                    result[r, c] = source[sr, c];
            }
            data = result;
        }

        /// <summary>
        /// The rows first to last, both included.
        /// </summary>
        public Matrix GetRows(int first, int last)
        {
            Matrix result = new Matrix(name);
            result.data = new double[last - first + 1, data.GetLength(1)];
            for (int r = first; r <= last; r++)
                for (int c = 0; c < data.GetLength(1); c++)
                    result.data[r - first, c] = data[r, c];
            return result;
        }

        /// <summary>
        /// Linear interpolation of y over ascending x at the points xi; outside x the end values
        /// are held.
        /// </summary>
        public static Matrix Interp1(Matrix x, Matrix y, Matrix xi)
        {
            Matrix result = new Matrix(xi.Length);
            int j = 0;
            for (int k = 0; k < xi.Length; k++)
            {
                double v = xi[k];
                if (v <= x[0])
                    result[k] = y[0];
                else if (v >= x[x.Length - 1])
                    result[k] = y[x.Length - 1];
                else
                {
                    if (v < x[j])
                        j = 0;
                    while (x[j + 1] < v)
                        j++;
                    result[k] = y[j] + (y[j + 1] - y[j]) * (v - x[j]) / (x[j + 1] - x[j]);
                }
            }
            return result;
        }

        /// <summary>
        /// The means of consecutive blocks of n rows; a last block shorter than n is dropped.
        /// </summary>
        public Matrix blockmean(int n)
        {
            Matrix result = new Matrix(name);
            result.data = new double[RowCount / n, data.GetLength(1)];
            for (int r = 0; r < result.RowCount * n; r++)
                for (int c = 0; c < data.GetLength(1); c++)
                    result.data[r / n, c] += data[r, c] / n;
            return result;
        }

        /// <summary>
        /// Linear interpolation in a table with x in column 0 and y in column 1.
        /// </summary>
        public double Table1(double x)
        {
            Matrix xs = new Matrix(RowCount);
            Matrix ys = new Matrix(RowCount);
            for (int r = 0; r < RowCount; r++)
            {
                xs[r] = data[r, 0];
                ys[r] = data[r, 1];
            }
            Matrix xi = new Matrix(1);
            xi[0] = x;
            return Interp1(xs, ys, xi)[0];
        }

        public void Display()
        {
            Console.WriteLine(name);
            for (int r = 0; r < RowCount; r++)
            {
                string line = "";
                for (int c = 0; c < data.GetLength(1); c++)
                    line += string.Format("{0,12:G6}", data[r, c]);
                Console.WriteLine(line);
            }
        }

        public void Save(string fileName, SaveFormat format)
        {
            StreamWriter writer = new StreamWriter(fileName);
            for (int r = 0; r < RowCount; r++)
            {
                string[] items = new string[data.GetLength(1)];
                for (int c = 0; c < items.Length; c++)
                    items[c] = data[r, c].ToString("G", CultureInfo.InvariantCulture);
                writer.WriteLine(string.Join(" ", items));
            }
            writer.Close();
        }

        public void Load(string fileName)
        {
            List<string[]> rows = new List<string[]>();
            foreach (string line in File.ReadAllLines(fileName))
            {
                string[] items = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (items.Length > 0)
                    rows.Add(items);
            }
            data = new double[rows.Count, rows.Count > 0 ? rows[0].Length : 0];
            for (int r = 0; r < rows.Count; r++)
                for (int c = 0; c < data.GetLength(1); c++)
                    data[r, c] = double.Parse(rows[r][c], CultureInfo.InvariantCulture);
        }
    }
}
