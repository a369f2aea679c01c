/*
 * Holds just the three ...Bind strings that StarboundConfigPlayer declares under the same names.
 */
namespace StarBound.Models
{
    public class DefaultConfiguration
    {
        public string gameServerBind { get; set; }

        public string queryServerBind { get; set; }

        public string rconServerBind { get; set; }
    }
}
