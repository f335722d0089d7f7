/*
 * Records one error with a code, type and description, and stamps EventDate with the local time as
 * text when it is built; No and ImageSource are left for callers.
 */
using MyApp.Helpers;
using System;

namespace MyApp.Models
{
    public class RealTimeError
    {
        public RealTimeError()
        {
            // The pattern is fixed-width with 24-hour hours, so string order matches time order
            // for stamps from one time zone; milliseconds follow a colon, as in 14:05:09:007.
            EventDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff");
        }

        public RealTimeError(int code, RealTimeErrorType type, string description)
        {
            Code = code;
            Type = type;
            Description = description;
            EventDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff");
        }

        public virtual string EventDate { get; set; }
        public int No { get; set; }
        public int Code { get; set; }
        public RealTimeErrorType Type { get; set; }
        public virtual string ImageSource { get; set; }
        public virtual string Description { get; set; }
    }
}
