/*
 * Event payload holding one read-only text, set at construction.
 */
namespace UserManagement.Models
{
    public class LogStateChange
    {
        public LogStateChange(string s)
        {
            Text = s;
        }

        public string Text { get; }
    }
}
