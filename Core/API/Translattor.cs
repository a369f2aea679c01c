using Newtonsoft.Json.Linq;
using System.IO;

namespace Core.Api
{
    /// <summary>
    /// Texts of the interface, one embedded JSON file per language (Ressource/Lang/fr.json, en.json,
    /// es.json); a key such as "Login/Error" is the path of the text in that file.
    /// </summary>
    public class Translattor
    {
        private JObject _texts;

        public Translattor()
        {
            SwitchLng("fr");
        }

        /// <summary>
        /// Loads the texts of the language whose code is given, in any case; an unknown code keeps
        /// the current language.
        /// </summary>
        public void SwitchLng(string lng)
        {
            using var stream = typeof(Translattor).Assembly.GetManifestResourceStream($"Core.Ressource.Lang.{lng?.ToLowerInvariant()}.json");
            if (stream == null)
            {
                return;
            }
            using var reader = new StreamReader(stream);
            _texts = JObject.Parse(reader.ReadToEnd());
        }

        /// <summary>
        /// Returns the text of the key, or the key itself when the language has no such text.
        /// </summary>
        public string GetTranslatte(string key)
        {
            return _texts.SelectToken(key.Replace('/', '.'))?.ToString() ?? key;
        }
    }
}
