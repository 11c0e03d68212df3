using System;

namespace XPEBridge
{
    public class FMXPEJavaHandlerImpl : IFMXPEJavaHandler, IDisposable
    {
        private FMXPEJavaHandlerImpl()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public static FMXPEJavaHandlerImpl GetInstance()
        {
            if (m_fmXPEJavaHandlerImpl == null)
            {
                m_fmXPEJavaHandlerImpl = new FMXPEJavaHandlerImpl();
            }
            return m_fmXPEJavaHandlerImpl;
        }

        /// <summary>
        /// Converts the three strings to native buffers, asks the native resolver, and converts its
        /// reply back from UTF-8; name is not passed on.
        /// </summary>
        public unsafe virtual string ResolveEntity(string name, string publicId, string baseURI, string systemId)
        {
            byte* publicIdPtr = Module1.StringToCharStar(publicId);
            byte* baseURIPtr = Module1.StringToCharStar(baseURI);
            byte* systemIdPtr = Module1.StringToCharStar(systemId);
            byte* resolvedPtr = Module1.GetFMAssemblyResolver(Module1.F_GetGlobalXPEJavaInstance(), publicIdPtr, baseURIPtr, systemIdPtr);
            // The resolver result is UTF-8 and must be widened to UTF-16 before a managed string
            // can be built from it.
            char* resultPtr = Module1.UTF8ToUTF16(resolvedPtr);
            string result = new string(resultPtr);
            // Every native buffer, including the resolver's result, is freed only after the
            // managed copy exists.
            Module1.F_Free(resultPtr);
            Module1.F_Free(publicIdPtr);
            Module1.F_Free(baseURIPtr);
            Module1.F_Free(systemIdPtr);
            Module1.F_Free(resolvedPtr);
            return result;
        }

        public virtual string ResolveEntity(string publicId, string systemId)
        {
            return ResolveEntity(null, publicId, null, systemId);
        }

        public virtual void StartEntity(string name)
        {
        }

        public virtual void EndEntity(string name)
        {
        }

        public virtual void StartDTD(string name, string publicId, string systemId)
        {
        }

        public virtual void EndDTD()
        {
        }

        public unsafe virtual string FMDecodeString(string path)
        {
            byte* pathPtr = Module1.StringToCharStar(path);
            byte* decodedPtr = Module1.FMDecodeString(Module1.F_GetGlobalXPEJavaInstance(), pathPtr);
            char* resultPtr = Module1.UTF8ToUTF16(decodedPtr);
            string result = new string(resultPtr);
            Module1.F_Free(resultPtr);
            Module1.F_Free(pathPtr);
            Module1.F_Free(decodedPtr);
            return result;
        }

        private static FMXPEJavaHandlerImpl m_fmXPEJavaHandlerImpl = null;
    }
}
