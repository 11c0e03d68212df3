namespace XPEBridge
{
    /// <summary>
    /// The native side's callbacks that the Java layer makes while it reads.
    /// </summary>
    public interface IFMXPEJavaHandler
    {
        string ResolveEntity(string name, string publicId, string baseURI, string systemId);

        string FMDecodeString(string path);
    }
}
