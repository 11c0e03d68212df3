using java.lang;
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
            byte* numPtr = Module1.StringToCharStar(publicId);
            byte* numPtr1 = Module1.StringToCharStar(baseURI);
            byte* numPtr2 = Module1.StringToCharStar(systemId);
            byte* numPtr3 = Module1.GetFMAssemblyResolver(Module1.F_GetGlobalXPEJavaInstance(), numPtr, numPtr1, numPtr2);
            // The resolver result is UTF-8 and must be widened to UTF-16 before a managed string
            // can be built from it.
            char* chrPtr = Module1.UTF8ToUTF16(numPtr3);
            string str = new string(chrPtr);
            // Every native buffer, including the resolver's result, is freed only after the
            // managed copy exists.
            Module1.F_Free(chrPtr);
            Module1.F_Free(numPtr);
            Module1.F_Free(numPtr1);
            Module1.F_Free(numPtr2);
            Module1.F_Free(numPtr3);
            return str;
        }

        public virtual string ResolveEntity(string publicId, string systemId)
        {
            return this.ResolveEntity(null, publicId, null, systemId);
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
            byte* numPtr = Module1.StringToCharStar(path);
            byte* numPtr1 = Module1.FMDecodeString(Module1.F_GetGlobalXPEJavaInstance(), numPtr);
            char* chrPtr = Module1.UTF8ToUTF16(numPtr1);
            string str = new string(chrPtr);
            Module1.F_Free(chrPtr);
            Module1.F_Free(numPtr);
            Module1.F_Free(numPtr1);
            return str;
        }

        private static FMXPEJavaHandlerImpl m_fmXPEJavaHandlerImpl = null;
    }
}
