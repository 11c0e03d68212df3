/*
 * Bridges entity resolution and string decoding from the Java XML layer to native code. Each call
 * turns its managed strings into native byte buffers, passes them with the global XPE Java
 * instance to a native function, copies the UTF-8 reply into a managed string, and frees every
 * buffer. GetInstance creates one shared instance lazily, and the entity and DTD callbacks do
 * nothing.
 */
using System;

namespace XPEBridge
{
    public class FMXPEJavaHandlerImpl : IFMXPEJavaHandler, IDisposable
    {
        /// <summary>
        /// Private, so instances come only from GetInstance.
        /// </summary>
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

        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static FMXPEJavaHandlerImpl GetInstance()
        {
            if (m_fmXPEJavaHandlerImpl == null)
            {
                m_fmXPEJavaHandlerImpl = new FMXPEJavaHandlerImpl();
            }
            return m_fmXPEJavaHandlerImpl;
        }

        public unsafe virtual string ResolveEntity(string name, string publicId, string baseURI, string systemId)
        {
            byte* publicIdPtr = NativeModule.StringToCharStar(publicId);
            byte* baseURIPtr = NativeModule.StringToCharStar(baseURI);
            byte* systemIdPtr = NativeModule.StringToCharStar(systemId);
            byte* resolvedPtr = NativeModule.GetFMAssemblyResolver(NativeModule.F_GetGlobalXPEJavaInstance(), publicIdPtr, baseURIPtr, systemIdPtr);
            // The native reply is UTF-8, so it is widened to UTF-16 first; new string then copies
            // the characters up to the terminating null into a managed string.
            char* resultPtr = NativeModule.UTF8ToUTF16(resolvedPtr);
            string result = new string(resultPtr);
            // Freed only after result is built, because the string must be copied out of this
            // buffer first.
            NativeModule.F_Free(resultPtr);
            NativeModule.F_Free(publicIdPtr);
            NativeModule.F_Free(baseURIPtr);
            NativeModule.F_Free(systemIdPtr);
            NativeModule.F_Free(resolvedPtr);
            return result;
        }

        public virtual string ResolveEntity(string publicId, string systemId)
        {
            // Passes null for the entity name and for the base URI.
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
            byte* pathPtr = NativeModule.StringToCharStar(path);
            byte* decodedPtr = NativeModule.FMDecodeString(NativeModule.F_GetGlobalXPEJavaInstance(), pathPtr);
            char* resultPtr = NativeModule.UTF8ToUTF16(decodedPtr);
            string result = new string(resultPtr);
            NativeModule.F_Free(resultPtr);
            NativeModule.F_Free(pathPtr);
            NativeModule.F_Free(decodedPtr);
            return result;
        }

        private static FMXPEJavaHandlerImpl m_fmXPEJavaHandlerImpl = null;
    }
}
