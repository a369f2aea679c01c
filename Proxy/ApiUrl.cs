/*
 * Supplies the request base addresses; URL rereads an environment variable on every access and
 * falls back to a fixed address when it is unset.
 */
namespace Proxy
{
    public static class ApiUrl 
    {
        public static string URL {get {return System.Environment.GetEnvironmentVariable("JALMETO_API_URL") ?? "https://api.service.example/";}}
        public static string AdminUrl {get {return "https://api.service.example/admin/";}}
    }
}
