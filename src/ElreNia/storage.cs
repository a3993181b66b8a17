using System;
using System.IO;
namespace ElreNia
{
    /// <summary>
    /// Class for storing time dependent values in matrices along with the corresponding dates.
    /// </summary> 
    public class Storage
    {
        string name;
        string fileName;
        int year;
        DateTime refTime;
        int interval;    //interval in seconds
        int count;
        double maxMissing;
        Matrix data;
        /// <summary>
        /// Constructor of Storage class, given interval and name of the Storage object.
        /// </summary> 
        /// <param name="interval">integer, in seconds</param>
        /// <param name="name">name of variable</param>
        /// <param name="maxMissing">maximum percentage of missing data allowed</param>
        public Storage(int interval, string name, int year, double maxMissing)
        {
            this.interval = interval;
            this.name = name;
            this.year = year;
            // The percentage is stored as a fraction; 100 allows every value to be missing.
            this.maxMissing = maxMissing / 100.0;
            //calculate the exact number of periods
            if (DateTime.IsLeapYear(year))
                count = 31622400 / interval;
            else
                count = 31536000 / interval;
            refTime = new DateTime(year, 1, 1);
            this.fileName = getFileName(this.name, year);
            load();
        }

        /// <summary>
        /// Adds a certain value to the storage matrix 
        /// </summary> 
        /// <param name="time">The time corresponding to the value</param>
        /// <param name="value">The value to add</param>
        public void add(DateTime time, double value)
        {
            int index = getIndex(refTime, time);
            // Column 0 holds the running mean and column 1 the sample count. For example, a mean
            // of 2 over 1 sample plus a new value 4 gives a mean of 3 over 2 samples.
            data[index, 0] = (data[index, 0] * data[index, 1] + value) / (data[index, 1] + 1);
            data[index, 1]++;
        }

        /// <summary>
        /// interpolate/blockmean the values in time between start- and enddate.
        /// corresponding to the given interval.
        /// </summary> 

        public Matrix get(DateTime starttime, DateTime endtime, int interv)
        {
            int startIndex = getIndex(refTime, starttime);
            int endIndex = getIndex(refTime, endtime);

            //This method will not allow for a single call between years, 
            //so you cannot load two year worth of data from two objects in order to switch years

            //If the endindex is greater than the total number of lines in the data that
            //we have, then [try to] load the next year 
            Matrix rows = data; // other years are joined in a new matrix, so data keeps this year's rows
            if (endIndex >= count)
            {
                // The next year is appended at the end, so indexes past this year continue into
                // it.
                rows = load(year + 1);
                rows.insRows(data, 0);
            }

            //If the start index is less than 0, represents negative index [to represent
            //time before the start of the current year, and so load from one year before
            if (startIndex < 0)
            {
                Matrix previous = load(year - 1);
                // After the previous year is prepended, both indexes are shifted by the previous
                // year's row count.
                startIndex = startIndex + previous.RowCount;
                endIndex = endIndex + previous.RowCount;
                previous.insRows(rows, previous.RowCount);
                rows = previous;
            }

            Matrix res = rows.GetRows(startIndex, endIndex);

            // A missing first sample is filled with the first sample present, so the interpolation
            // has a left end.
            if (res[0, 1] <= 0)
            {
                for (int k = 0; k < res.RowCount; k++)
                {
                    if (res[k, 1] > 0)
                    {
                        res[0, 0] = res[k, 0];
                        res[0, 1] = res[k, 1];
                        break;
                    }
                }

                if (res[0, 1] <= 0)
                {
                    error("Cannot find replacement for missing value at startdate");
                    return null;
                }
            }

            int last = res.RowCount - 1;
            if (res[last, 1] <= 0)
            {
                // Searches backwards for the last sample present, to give the interpolation a
                // right end.
                for (int k = last; k > last - res.RowCount; k--)
                {
                    if (res[k, 1] > 0)
                    {
                        res[last, 0] = res[k, 0];
                        res[last, 1] = res[k, 1];
                        break;
                    }
                }
                if (res[last, 1] <= 0)
                {
                    error("Cannot find replacement for missing value at enddate");
                    return null;
                }
            }

            int sum = 0;
            for (int k = 0; k < res.RowCount; k++ )
            {
                if (res[k, 1] > 0)
                    sum++;
            }

            //check for low amount of missing data
            if (Convert.ToDouble(sum) / res.RowCount < 1.0 - maxMissing)
            {
                error(string.Format("more than {0}/% missing data", maxMissing*100.0));
                return null;
            }

            Matrix xm = new Matrix(sum);
            Matrix ym = new Matrix(sum);

            int present = 0;
            for ( int k = 0; k < res.RowCount; k++)
            {
                if (res[k, 1] > 0)
                {
                    // X positions are absolute row indexes, matching the xa grids below.
                    xm[present] = startIndex + k;
                    ym[present] = res[k, 0];
                    present++;
                }
            }

            if (interv <= interval) //data needed at a higher frequency than the storage interval, so do interp1
            {
                int n = interval / interv;
                // n points per stored interval, with no extra points after the final row. For
                // example, 3 rows at 600 s with interv = 300 gives 3·2 − 2 + 1 = 5 points.
                Matrix xa = new Matrix(res.RowCount * n - n + 1);
                for (int k = 0; k < xa.Length; k++)
                {
                    xa[k] = startIndex + k * Convert.ToDouble(interv) / interval;
                }
                return Matrix.Interp1(xm, ym, xa);
            }
            else
            {
                Matrix xa = new Matrix(res.RowCount);
                for (int k = 0; k < xa.Length; k++)
                {
                    xa[k] = startIndex + k;
                }
                // Interpolates at each stored row, then averages blocks of interv/interval rows;
                // for example, 3600 s over 600 s gives 6 rows per mean.
                return Matrix.Interp1(xm, ym, xa).blockmean(interv / interval);
            }
        }

        private void error(string msg)
        {
            Console.WriteLine("Storage '{0}' {1}: {2}", name, year, msg);
        }

        private string getFileName(string name, int year)
        {
            return string.Format("storage{0}_{1}.txt", year, name);
        }

        private void load()
        {
            if(data == null)
                data = new Matrix(string.Format("Storage data of '{0}' {1}", name, year));
            if (File.Exists(fileName))
            {
                data.Load(fileName);
                if (data.RowCount != count)
                    throw new Exception(String.Format("Storage object tries to load '{0}' which has a different interval", fileName));
            }
            else
            {
                data.Resize(count, 2);
                Console.WriteLine("{0} with {1} lines created", fileName, count);
            }
        }

        private Matrix load(int yr)
        {
            Matrix input = new Matrix(string.Format("Storage data of '{0}' {1}", name, yr));
            int localCount;
            if (DateTime.IsLeapYear(yr))
                localCount = 31622400 / interval;
            else
                localCount = 31536000 / interval;
            string filename = getFileName(name, yr);
            if (File.Exists(filename))
            {
                input.Load(filename);
                if (input.RowCount != localCount)
                    throw new Exception(String.Format("Storage object tries to load '{0}' which has a different interval", filename));
            }
            else
            {
                input.Resize(localCount, 2);
            }
            return input;
        }

        public void save()
        {
            data.Save(fileName, Matrix.SaveFormat.General);
        }

        private int getIndex(
            DateTime refTime, 
            DateTime time)
        {
            // Floors toward the start of the interval; times before refTime give negative indexes.
            return Convert.ToInt32(Math.Floor(time.Subtract(refTime).TotalSeconds / interval));

        }
    }
   public class StorageTest
     {
       public static void test()
       {
           // maxMissing = 100 lets the read succeed even though most rows are empty.
           Storage dat = new Storage(600, "test", 2007, 100);
           dat.add(new DateTime(2007, 1, 1, 0, 0, 0), 0);
           dat.add(new DateTime(2007, 1, 1, 0, 10, 0), 1);
           dat.add(new DateTime(2007, 1, 1, 0, 20, 0), 2);
           dat.add(new DateTime(2007, 1, 1, 0, 30, 0), 3);
           dat.add(new DateTime(2007, 1, 1, 0, 40, 0), 4);
           dat.add(new DateTime(2007, 1, 1, 0, 50, 0), 5);
           dat.add(new DateTime(2007, 1, 1, 1, 00, 0), 6);
           dat.save();

           /////////////////////////////// 
           DateTime current = new DateTime(2007,1,1,0,43,0);
           DateTime startdate = new DateTime(current.Year, current.Month, current.Day,current.Hour,
                 0, 0, 0);
           DateTime enddate = new DateTime(current.Year, current.Month, current.Day,current.Hour+2, 
               0, 0, 0);
           // get the data in Mpc for the current hour from the '.met'-file
           Matrix input_data = dat.get(startdate, enddate, 3600);

           input_data.Display();
           Console.WriteLine("Finished");
           Console.ReadLine();
       }
     }
}
