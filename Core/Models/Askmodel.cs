/*
 * Plain data classes for dialog exchanges. Each request type carries a title and a message, and
 * each matching Ends type carries the answer: a bool for confirm, warning and error dialogs, and a
 * string for label and select dialogs.
 */
using System.Collections.Generic;

namespace Core.Models
{
    public class AskConfirmMessageModels
    {
        public string Tittle { get; set; }
        public string Message {get;set;}
    }

    public class AskConfirmMessageEndsModels
    {
        public bool finish { get;set;}
    }
    public class AskLabelMessageModels
    {
        public string Tittle { get; set; }
        public string Message { get; set; }
    }
    public class AskLabelMessageEndsModels
    {
        public string finish { get; set; }
    }
    public class AskSelectMessageModels
    {
        public string Tittle { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Options offered to the user; the chosen one comes back as a string in
        /// AskSelectEndsModels.finish.
        /// </summary>
        public List<string> ListChoose { get; set; }
    }
    public class AskSelectEndsModels
    {
        public string finish { get; set; }
    }
    public class AskWarningMessageModels
    {
        public string Tittle { get; set; }
        public string Message { get; set; }
    }
    public class AskWarningMessageEndsModels
    {
        public bool finish { get; set; }
    }
    public class ErrorMessageModels
    {
        public string Tittle { get; set; }
        public string Message { get; set; }
    }
    public class ErrorMessagEndsModels
    {
        public bool finish { get; set; }
    }
}
