/*
 * Provides static members that either report a fixed false readiness or throw
 * NotSupportedException naming the IL2CPP-unsupported method they match, so no state is shared and
 * no call does real work.
 */
using System;
using System.Security;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Messaging;
using System.Security.Policy;

namespace Replacements
{
    public class MSCompatUnicodeTable
    {
        /// <summary>
        /// Returns false on every read, and nothing in the class can change it.
        /// </summary>
        public static bool IsReady
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Takes the instance as an explicit argument but ignores it and always throws.
    /// </summary>
    public class SecurityElement { public static string ToString(Object __this) { throw new NotSupportedException("System.String System.Security.SecurityElement::ToString() is not supported by IL2CPP"); } }

    public class RemotingServices
    {
        /// <summary>
        /// Throws before objectUri is assigned, so callers never receive an output value.
        /// </summary>
        public static IMessageSink GetClientChannelSinkChain(string url, object channelData, out string objectUri) { throw new NotSupportedException("System.Runtime.Remoting.Messaging.IMessageSink System.Runtime.Remoting.RemotingServices::GetClientChannelSinkChain(System.String,System.Object,System.String&) is not supported by IL2CPP"); }
        public static object CreateClientProxy(Type objectType, string url, object[] activationAttributes) { throw new NotSupportedException("System.Object System.Runtime.Remoting.RemotingServices::CreateClientProxy(System.Type,System.String,System.Object[]) is not supported by IL2CPP"); }
    }
}
