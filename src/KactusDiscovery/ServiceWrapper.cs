using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the channel to the application server at net.tcp://valueA:valueB/KNmRcertWCF, where
    /// valueA is the server's host and valueB its port. The binding carries a session, as the
    /// contract requires. The factory is aborted once its channel is closed or aborted.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/KNmRcertWCF"));
            Channel = factory.CreateChannel();
            ((ICommunicationObject)Channel).Closed += delegate { factory.Abort(); };
        }
    }
}
