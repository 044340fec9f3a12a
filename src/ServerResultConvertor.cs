/*
 * Deserializes a JSON string into ServerResult<H> with Newtonsoft.Json.
 */
using Newtonsoft.Json;


internal class ServerResultConvertor
{
    public static ServerResult<H> ConvertToServerResult<H>(string json) {
        return JsonConvert.DeserializeObject<ServerResult<H>>(json);
    }
}
