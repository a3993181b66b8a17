/*
 * Converts, rounds and formats DateTime values, and reads values from XML nodes. The day-number
 * and week-number conversions share one technique: they walk a table of cumulative day counts at
 * each month's end to find the month, then subtract the previous entry to get the day. The XML
 * getters either return a caller-supplied default or throw when a node or attribute is absent. The
 * shared ShowMessages flag controls console output in GetNode and GetNodeValue. CreateDocument
 * builds a document holding a declaration and one root element, and can save and reload it.
 */
using System;
using System.Xml;

//------------------------------------------------------------------------------

namespace ElreNia
{
	//------------------------------------------------------------------------------

	public static class Time
	{
		//------------------------------------------------------------------------------

		public static DateTime ToLocalWinterTime(DateTime time)
		{
			// Converting first and then subtracting one hour when the local time is in daylight
			// saving gives local standard time all year round.
			DateTime tijd = time.ToLocalTime();
			if (tijd.IsDaylightSavingTime())
			{
				tijd -= new TimeSpan(1, 0, 0);
			}
			return tijd;
		}

		//------------------------------------------------------------------------------

		public static DateTime weeknr2date(int week, int year)
		{
			// Week 1 starts on day 1, week 2 on day 8, and the day is clamped to 1..365. Entry m
			// of the table is the cumulative day count at the end of month m, and 400 stops the
			// walk at December. For week 10, day 64 passes 31 and 59 but not 90, giving March
			// 64-59=5. Week 53 gives December 31.
			int dag = (week - 1) * 7 + 1;
			if (dag < 1)   dag = 1;
			if (dag > 365) dag = 365;

			int[] maxDagInMaand = { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 400 };

			int maand = 1;
			while (maxDagInMaand[maand] < dag)
			{
				maand += 1;
			}
			int dagVanMaand = dag - maxDagInMaand[maand - 1];

			DateTime DT = new DateTime(year, maand, dagVanMaand, 0, 0, 0);
			return DT;
		}

		//------------------------------------------------------------------------------

		public static DateTime dagnr2date(int dagnr, int year)
		{
			int[] maxDagInMaand = { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 400 };
			int months,r;
			// In a year divisible by 4, every entry from February on is raised by one, so day 60
			// stops at the new 60 and gives February 60-31=29. Day numbers below 1 or past the
			// year's end throw.
			Math.DivRem(year, 4, out r);	//Is it a leap-year?
			if (r == 0)				//Yes
			{
				for (months = 2; months < 13; months++) maxDagInMaand[months]++;
			}
			int maand = 1;
			while (maxDagInMaand[maand] < dagnr)
			{
				maand += 1;
			}
			int dagVanMaand = dagnr - maxDagInMaand[maand - 1];

			DateTime DT = new DateTime(year, maand, dagVanMaand, 0, 0, 0);
			return DT;
		}

		//------------------------------------------------------------------------------

		public	enum eRoundingDirection { Up, Down, Nearest };

		/// <summary>
		/// The step must be non-zero, because the integer division by minutes throws when it is 0.
		/// </summary>
		public static DateTime RoundTo(DateTime dt, int minutes, eRoundingDirection direction)
		{
			TimeSpan ts;
			switch (direction)
			{
				case eRoundingDirection.Up:
					ts = dt.Subtract(DateTime.MinValue).Add(new TimeSpan(0, 0, minutes, 0, -1));
					break;
				case eRoundingDirection.Down:
					ts = dt.Subtract(DateTime.MinValue);
					break;
				default:
					// The integer half-step is rounded down for odd steps. With a step of 15 it is
					// 7 minutes, so 10:08 becomes 10:15 and stays 10:15.
					ts = dt.Subtract(DateTime.MinValue).Add(new TimeSpan(0, minutes/2, 0));
					break;
			}
			// The offset is counted in whole minutes from DateTime.MinValue, so seconds are
			// dropped. Adding a step less one millisecond (Up) or half a step (Nearest) before
			// truncating gives the rounding. For example, 10:07 rounded Nearest to 15 becomes
			// 10:14, which truncates to 10:00. A time already on the boundary stays there with Up.
			return DateTime.MinValue.Add(new TimeSpan(0, ((int)ts.TotalMinutes / minutes) * minutes, 0));
		}

		//------------------------------------------------------------------------------

		public static int IsSummerTime(DateTime time)
		{
			// Returns 1 when the time is in daylight saving and 0 otherwise.
			return Convert.ToInt32(time.IsDaylightSavingTime());
		}

		//------------------------------------------------------------------------------

		public static string toMatlabDate(DateTime date)
		{
			// The whole-day count and the fraction of the day from the time are printed with nine
			// decimals, right-aligned in a width of 15.
			return string.Format("{0,15:F9}",date.Year * 365 + (date.Year - 1) / 4 + date.DayOfYear - 14 + (date.TimeOfDay.TotalHours / 24));
		}
	}

	//------------------------------------------------------------------------------

	public static class Xml
	{
		//------------------------------------------------------------------------------

		public static bool ShowMessages = false;

		//------------------------------------------------------------------------------

		public static XmlNode GetNode(XmlNode root, string xpath)
		{
			// Here the node is required, so a missing node throws instead of returning null.
			return GetNode(root, xpath, true);
		}

		//------------------------------------------------------------------------------

		public static XmlNode GetNode(XmlNode root, string xpath, bool mustExist)
		{
			XmlNode nd = root.SelectSingleNode(xpath);
			if (nd == null)
			{
				// BaseURI names the source file only for documents loaded from a file, and may be
				// empty otherwise.
				string txt = string.Format("<{0}> not found in {1}.", xpath, root.BaseURI);
				if (mustExist)
				{
					throw new Exception(txt + ": execution stopped");
				}
				else if (ShowMessages)
				{
					Console.WriteLine(txt);
				}
			}
			return nd;
		}

		//------------------------------------------------------------------------------

		public static String GetNodeValue(XmlNode node)
		{
			return GetNodeValue(node, null);
		}

		//------------------------------------------------------------------------------

		public static String GetNodeValue(XmlNode node, string defaultValue)
		{
			if (node == null)
			{
				// A null default means the value is required. Any non-null default, including an
				// empty string, is returned instead.
				if (defaultValue == null)
				{
					throw new Exception("XmlNode not found");
				}
				else if (ShowMessages)
				{
					System.Console.WriteLine("Defaultvalue used ({0})", defaultValue);
				}

				return defaultValue;
			}
			// InnerText joins the text of all descendants, not only direct text.
			return node.InnerText;
		}

		//------------------------------------------------------------------------------

		public static string GetAttrValue(XmlNode node, string attrName)
		{
			return GetAttrValue(node, attrName, null);
		}

		//------------------------------------------------------------------------------

		public static string GetAttrValue(XmlNode node, string attrName, string defaultValue)
		{
			XmlAttribute atr;

			if (node == null)
			{
				if (defaultValue == null)
				{
					throw new Exception("XmlNode not found");
				}

				return defaultValue;
			}
			atr = node.Attributes[attrName];
			if (atr == null)
			{
				if (defaultValue == null)
				{
					throw new Exception("XmlAttribute <" + attrName + "> of <" + node.Name + "> not found");
				}
				return defaultValue;
			}
			return atr.Value;
		}

		//------------------------------------------------------------------------------

		public static XmlDocument CreateDocument(string rootName, string fileName)
		{
			XmlDocument doc = CreateDocument(rootName);
			// Reloading from the saved file sets the document's BaseURI to that file, so GetNode
			// messages can name it.
			doc.Save(fileName);
			doc.Load(fileName);
			return doc;
		}

		//------------------------------------------------------------------------------

		public static XmlDocument CreateDocument(string rootName)
		{
			// Create a new document. 
			XmlDocument doc = new XmlDocument();

			// Create the xml declaration. 
			doc.AppendChild(doc.CreateNode(XmlNodeType.XmlDeclaration, "", ""));

			// Create the main xml_docement
			XmlElement root = doc.CreateElement(rootName);
			// The root is added after the declaration because the declaration must be the
			// document's first child.
			doc.AppendChild(root);
			return doc;
		}

	}

	//------------------------------------------------------------------------------
} //namespace ElreNia
