using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the channel to the application server at net.tcp://host:port/KNmRcertWCF. The binding
    /// carries a session, as the contract requires. The factory is aborted once its channel is closed
    /// or aborted.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + host + ":" + port + "/KNmRcertWCF"));
            Channel = factory.CreateChannel();
            ((ICommunicationObject)Channel).Closed += delegate { factory.Abort(); };
        }
    }
}
