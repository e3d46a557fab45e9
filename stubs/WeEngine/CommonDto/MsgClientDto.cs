// Stand-in for the drill engine's shared library (WeEngine), written from its callers.
namespace WeEngine.CommonDto
{
    /// <summary>
    /// What a message client needs to connect to the MQTT service.
    /// </summary>
    public class MsgClientDto
    {
        public string AppId { get; set; }

        public string Name { get; set; }

        public string SecretKey { get; set; }

        public string ServerIp { get; set; }

        public int ServerPort { get; set; }
    }
}
