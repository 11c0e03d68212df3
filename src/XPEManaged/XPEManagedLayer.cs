/*
 * Exposes XML dependency, element-info and href-text queries by forwarding each one to the object
 * that XPEJavaLayer.GetInstance returns. After every call, whether it returns or throws, native
 * code checks the global Java instance for a pending exception. Creating the single instance
 * registers the bridge handler with that Java layer before any query runs.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace XPEManaged
{
	public class XPEManagedLayer
	{
		/// <summary>
		/// This attribute lets the try/finally in this method handle corrupted-process-state
		/// exceptions raised during the native call, so the finally block still runs.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		public unsafe java.util.List GetXmlDependencyList(String xmlFilePath, String logFilePath, short depModeFlag) 
		{
            try
            {
                return XPEJavaLayer.GetInstance().GetXmlDependencyList(xmlFilePath, logFilePath, depModeFlag);
            }
            finally
            {
                NativeModule.F_CheckJavaException(NativeModule.F_GetGlobalXPEJavaInstance());
            }
		}

        [HandleProcessCorruptedStateExceptions]
        public unsafe java.util.Map GetXmlElementInfo(String xmlFilePath, String logFilePath, [MarshalAs(UnmanagedType.U1)] bool validate) 
		{
            try
            {
                return XPEJavaLayer.GetInstance().GetXmlDocElementsInfo(xmlFilePath, logFilePath, validate);
            }
            finally
            {
                NativeModule.F_CheckJavaException(NativeModule.F_GetGlobalXPEJavaInstance());
            }
		}
		
		public static XPEManagedLayer GetInstance()
		{
			if(m_xpeManagedLayer == null)
			{
				m_xpeManagedLayer = new XPEManagedLayer();
			}

			return m_xpeManagedLayer;
		}

        [HandleProcessCorruptedStateExceptions]
		public unsafe Pair GetHrefElementText(String xmlFilePath, String href)
		{
            try
            {
                return XPEJavaLayer.GetInstance().GetHrefElementText(xmlFilePath, href);
            }
            finally
            {
                NativeModule.F_CheckJavaException(NativeModule.F_GetGlobalXPEJavaInstance());
            }
		}

		/// <summary>
		/// Registers the handler before any query can run, because every query is an instance
		/// method and GetInstance is the only way to get an instance.
		/// </summary>
		private XPEManagedLayer()
		{
			XPEJavaLayer.GetInstance().SetFMXPEJavaHandler(XPEBridge.FMXPEJavaHandlerImpl.GetInstance());
		}

		private static XPEManagedLayer m_xpeManagedLayer = null;
	}
}
