#:project ../src/XPEManaged.csproj
// Does the native host's part: calls XPEManagedLayer's three jobs on the file the arguments name.
using XPEManaged;

XPEManagedLayer layer = XPEManagedLayer.GetInstance();
foreach (object path in layer.GetXmlDependencyList(args[0], args[1], short.Parse(args[2])))
{
    Console.WriteLine($"dependency: {path}");
}
foreach (System.Collections.DictionaryEntry entry in layer.GetXmlElementInfo(args[0], args[1], bool.Parse(args[3])))
{
    Console.WriteLine($"element: {entry.Key} = {entry.Value}");
}
if (args.Length > 4)
{
    Pair element = layer.GetHrefElementText(args[0], args[4]);
    Console.WriteLine(element == null ? "no element" : $"{element.First}: {element.Second}");
}
