/*
 * Checks XPEManagedLayer against files in a fresh temporary folder: each test calls Doc to write a
 * DTD, an entity file, a second XML file and a main document with the given body, then queries the
 * layer and sometimes reads the log back.
 */
using System.IO;
using System.Linq;
using XPEManaged;
using Xunit;

public class XPEManagedLayerTests
{
    /// <summary>
    /// Ends with a slash because every path below is built by plain concatenation.
    /// </summary>
    private readonly string m_folder = Directory.CreateTempSubdirectory().FullName + "/";
    private readonly XPEManagedLayer m_layer = XPEManagedLayer.GetInstance();

    private string Doc(string body)
    {
        // Gives p an ID attribute and declares external entity e, so &e; reads e.txt.
        File.WriteAllText(m_folder + "doc.dtd", "<!ELEMENT doc (p*)><!ELEMENT p (#PCDATA)><!ATTLIST p id ID #IMPLIED href CDATA #IMPLIED><!ENTITY e SYSTEM 'e.txt'>");
        File.WriteAllText(m_folder + "e.txt", "entity text");
        // Hrefs write the space as %20, but the expected paths keep a plain space.
        File.WriteAllText(m_folder + "other one.xml", "<r><s id='b'>x<t>y</t></s></r>");
        File.WriteAllText(m_folder + "doc.xml", "<!DOCTYPE doc SYSTEM 'doc.dtd'><doc>" + body);
        return m_folder + "doc.xml";
    }

    [Fact]
    public void DependencyListHasDtdAndEntityOnceThenHrefFilesWithNonZeroFlag()
    {
        string doc = Doc("<p id='a' href='other%20one.xml#b'>&e;</p><p href='#a'>&e;</p><p href='other%20one.xml'/></doc>");
        string[] files = { m_folder + "doc.dtd", m_folder + "e.txt", m_folder + "other one.xml" };
        // Flag 0 gives the DTD and the entity file, the entity listed once despite two uses; flag
        // 1 adds the href file once, and '#a' adds nothing.
        Assert.Equal(files.Take(2), m_layer.GetXmlDependencyList(doc, m_folder + "log", 0).Cast<string>());
        Assert.Equal(files, m_layer.GetXmlDependencyList(doc, m_folder + "log", 1).Cast<string>());
    }

    [Fact]
    public void ElementInfoMapsIdsToNamesAndLogsValidationMessages()
    {
        var elements = m_layer.GetXmlElementInfo(Doc("<p id='a'/><q id='c'/></doc>"), m_folder + "log", true);
        Assert.Equal(2, elements.Count);
        Assert.Equal("q", elements["c"]);
        Assert.Contains("'q' element is not declared", File.ReadAllText(m_folder + "log"));
    }

    [Fact]
    public void MalformedFileIsLoggedWithWhatWasFoundReturnedWithoutHrefsOrThrownWithoutLog()
    {
        // The second p never closes, so the file is malformed.
        string doc = Doc("<p id='a' href='other%20one.xml'/><p></doc>");
        // The href file is absent here though flag 1 is set.
        Assert.Equal(new[] { m_folder + "doc.dtd" }, m_layer.GetXmlDependencyList(doc, m_folder + "log", 1).Cast<string>());
        Assert.Equal("p", m_layer.GetXmlElementInfo(doc, m_folder + "log", false)["a"]);
        Assert.Equal(2, File.ReadAllLines(m_folder + "log").Count(line => line.Contains("end tag")));
        Assert.Throws<System.Xml.XmlException>(() => m_layer.GetHrefElementText(doc, "#b"));
    }

    [Fact]
    public void HrefElementTextFindsElementByIdOrRoot()
    {
        string doc = Doc("<p id='a'>&e;</p></doc>");
        // The text joins all descendant text, x then y; with no fragment, the root is chosen.
        Assert.Equal(new Pair("s", "xy"), m_layer.GetHrefElementText(doc, "other%20one.xml#b"));
        Assert.Equal(new Pair("r", "xy"), m_layer.GetHrefElementText(doc, "other%20one.xml"));
        Assert.Equal(new Pair("p", "entity text"), m_layer.GetHrefElementText(doc, "#a"));
        Assert.Null(m_layer.GetHrefElementText(doc, "#unknown"));
    }
}
