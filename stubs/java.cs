// Stand-in for the Java class library's types that cross the layers: they hand on to System.Collections.
namespace java.util
{
    public interface List : System.Collections.IList
    {
    }

    public interface Map : System.Collections.IDictionary
    {
    }

    public class ArrayList : System.Collections.ArrayList, List
    {
    }

    public class HashMap : System.Collections.Hashtable, Map
    {
    }
}
