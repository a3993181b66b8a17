/*
 * Loads help texts from help.xml, creating it with an empty root if it is missing, and shows them
 * in one shared modal form. The constructor fills the static parameter list and example parameters
 * that Show(BasicParameter) reads, so an instance must be created first. Every construction
 * appends to the same static list again.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using ElreNia;

namespace SyraRa
{
	//------------------------------------------------------------------------------

	public class Help
	{
		private const string fileName = "help.xml";
		private static XmlNode root;

		private static HelpForm form = new HelpForm();
		private static List<XmlParameter> parameters = new List<XmlParameter>();
		private static XmlParameter dateTimeParameter;
		private static XmlParameter dateParameter;

		//------------------------------------------------------------------------------

		public Help()
		{
			XmlDocument doc;
			if (File.Exists(fileName))
			{
				doc = new XmlDocument();
				// With no resolver, loading fetches no external DTDs or entities.
				doc.XmlResolver = null;
				doc.Load(fileName);
			}
			else
			{
				doc = Xml.CreateDocument("root", fileName);
			}
			root = doc.DocumentElement;
			XmlNodeList list = root.SelectNodes("parameter");
			for (int i = 0; i < list.Count; i++)
			{
				// Every parameter element needs a name child, because SelectSingleNode otherwise
				// returns null and reading InnerText throws.
				string parname = list[i].SelectSingleNode("name").InnerText;
				parameters.Add(new XmlParameter(root, "", parname, "geen help beschikbaar"));
			}
			dateTimeParameter = new XmlParameter(fileName, "", "datetimeparameter", "Geen voorbeeld beschikbaar");
			dateParameter = new XmlParameter(fileName, "", "dateparameter", "Geen voorbeeld beschikbaar");
		}

		//------------------------------------------------------------------------------

		public static void Show(string caption, string txt)
		{
			form.Text = caption;
			form.Help = txt;
			form.ShowDialog();
		}

		//------------------------------------------------------------------------------

		public static void Show(BasicParameter par)
		{
			XmlParameter xmlPar = null;
			foreach (XmlParameter p in parameters)
			{
				// The match ignores case, and the first match wins.
				if (string.Compare(p.Name, par.Name, true)==0)
				{
					xmlPar = p;
					break;
				}
			}
			form.Text = par.GuiName;
			string helptext = "Geen help beschikbaar";
			if (xmlPar != null)
			{
				helptext = xmlPar.AsString;
			}
			// Date parameters also get the datetimeparameter example text appended after their
			// help.
			if (par is DateParameter)
			{
				helptext += dateTimeParameter.AsString;
			}
			form.Help = helptext;
			form.ShowDialog();
		}
	}

	//------------------------------------------------------------------------------
}//namespace SyraRa
