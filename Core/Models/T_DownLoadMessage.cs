/*
 * Hub messages for the download modal: progress updates going in, and the user's download or
 * cancel answer coming back.
 */
using System;

namespace Core.Models
{
    public class DownLoadMessage
    {
        public double Progress { get; set; }
        public string ProgressMessage { get; set; }
        public string ProgressTittle { get; set; }
        public int Speed { get; set; }
        public int Size { get; set; }
    }

    public class DownLoadMessageEndsModels
    {
        public bool finish { get; set; }
    }
}
