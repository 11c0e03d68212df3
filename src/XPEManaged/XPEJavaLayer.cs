/*
 * Reads XML files with DTDs parsed and gives a Java-side caller three views of them: the files a
 * document depends on, a map from element id to element name, and the text of the element an href
 * points at. Each public query runs the shared Read loop with a per-element callback. The instance
 * is its own XmlResolver, so every DTD or entity file the parser opens is recorded in
 * m_dependencies, which each Read starts afresh. SetFMXPEJavaHandler must be called before any
 * read, because resolving paths goes through the handler.
 */
using java.util;
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace XPEManaged
{
	/// <summary>
	/// Reads XML files with System.Xml, DTDs parsed. As the reader's resolver it asks the handler
	/// where each DTD and entity file is, and records each file it opens.
	/// </summary>
	public class XPEJavaLayer : XmlResolver
	{
		/// <summary>
		/// Creates the single shared instance on first use and returns the same one on later calls.
		/// </summary>
		public static XPEJavaLayer GetInstance()
		{
			if(m_xpeJavaLayer == null)
			{
				m_xpeJavaLayer = new XPEJavaLayer();
			}

			return m_xpeJavaLayer;
		}

		public void SetFMXPEJavaHandler(XPEBridge.IFMXPEJavaHandler handler)
		{
			m_handler = handler;
		}

		public List GetXmlDependencyList(String xmlFilePath, String logFilePath, int depModeFlag)
		{
			List hrefFiles = new ArrayList();

			// The hrefs are added only when Read returns true, so after a logged parse error the
			// list holds just the entity files opened before the error.
			if(Read(xmlFilePath, logFilePath, false, reader =>
			{
				String href = reader.GetAttribute("href");
				// Hrefs that start with '#' point into the same document and are not counted as
				// dependencies.
				if(depModeFlag != 0 && href != null && !href.StartsWith('#'))
				{
					hrefFiles.Add(HrefFile(xmlFilePath, href));
				}
			}))
			{
				foreach(String file in hrefFiles)
				{
					AddOnce(m_dependencies, file);
				}
			}
			// The next Read replaces m_dependencies with a new list, so a list already returned is
			// not changed by later calls.
			return m_dependencies;
		}

		public Map GetXmlDocElementsInfo(String xmlFilePath, String logFilePath, bool validate)
		{
			Map elements = new HashMap();

			Read(xmlFilePath, logFilePath, validate, reader =>
			{
				String id = reader.GetAttribute("id");
				if(id != null)
				{
					// If two elements share an id, the later element's name replaces the earlier
					// one.
					elements[id] = reader.Name;
				}
			});
			return elements;
		}

		public Pair GetHrefElementText(String xmlFilePath, String href)
		{
			// "ch2.xml#sec1" splits into "ch2.xml" and "sec1", while "#sec1" gives an empty file
			// part, so the current file is read.
			String[] fileAndId = href.Split('#', 2);
			Pair element = null;

			Read(fileAndId[0] == "" ? xmlFilePath : HrefFile(xmlFilePath, href), null, false, reader =>
			{
				// With no '#', the first element (the root) matches; only the first match is kept.
				if(element == null && (fileAndId.Length == 1 || reader.GetAttribute("id") == fileAndId[1]))
				{
					element = new Pair(reader.Name, XElement.Load(reader.ReadSubtree()).Value);
				}
			});
			return element;
		}

		public override Uri ResolveUri(Uri baseUri, String relativeUri)
		{
			return new Uri(m_handler.ResolveEntity(null, null, baseUri?.LocalPath, relativeUri));
		}

		public override object GetEntity(Uri absoluteUri, String role, Type ofObjectToReturn)
		{
			// Every file the parser opens through this resolver is recorded as a dependency.
			AddOnce(m_dependencies, absoluteUri.LocalPath);
			return File.OpenRead(absoluteUri.LocalPath);
		}

		/// <summary>
		/// Calls onElement at each element; returns false when a parse error was logged.
		/// </summary>
		private bool Read(String xmlFilePath, String logFilePath, bool validate, Action<XmlReader> onElement)
		{
			XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = this, CloseInput = true, ValidationType = validate ? ValidationType.DTD : ValidationType.None };
			settings.ValidationEventHandler += (sender, e) => File.AppendAllText(logFilePath, e.Message + Environment.NewLine);
			// Creating a new list here makes each read report only the files that this read
			// opened.
			m_dependencies = new ArrayList();
			xmlFilePath = Path.GetFullPath(xmlFilePath);

			try
			{
				using(XmlReader reader = XmlReader.Create(File.OpenRead(xmlFilePath), settings, xmlFilePath))
				{
					while(reader.Read())
					{
						if(reader.NodeType == XmlNodeType.Element)
						{
							onElement(reader);
						}
					}
				}
			}
			catch(XmlException e) when (logFilePath != null)
			{
				File.AppendAllText(logFilePath, e.Message + Environment.NewLine);
				return false;
			}
			return true;
		}

		private String HrefFile(String xmlFilePath, String href)
		{
			// The fragment is dropped and the file part is decoded before it is resolved against
			// the full path of the referring document.
			return m_handler.ResolveEntity(null, null, Path.GetFullPath(xmlFilePath), m_handler.FMDecodeString(href.Split('#')[0]));
		}

		private static void AddOnce(List list, String value)
		{
			if(!list.Contains(value))
			{
				list.Add(value);
			}
		}

		private static XPEJavaLayer m_xpeJavaLayer = null;

		private XPEBridge.IFMXPEJavaHandler m_handler;

		private List m_dependencies;
	}
}
